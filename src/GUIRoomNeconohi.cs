/*
 * Shows one of three random rewards as a popup and grants it when tapped. Start scales the popup
 * in, stores the pick in random and sets the icon from that frame of Icons. OnButtonDown punches
 * the icon and starts a half-second shrink after a half-second delay. It then applies the reward
 * to PlayerController, refreshes the face panel and saves. When the shrink ends, its oncomplete
 * message calls OnScaleComplete, which calls the login controller and destroys the popup.
 */
using UnityEngine;

public class GUIRoomNeconohi : GUIPanel
{
    public exSpriteAnimClip Icons;
    public exSprite Icon;

    /// <summary>
    /// Chosen once in Start, this value selects both the icon frame and the reward case, so Icons
    /// must hold at least three frames.
    /// </summary>
    private int random = 0;

    public override void OnButtonDown(Transform iTransform)
    {
        iTween.PunchScale(Icon.gameObject, Vector3.one, 1.0f);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 0.5d, "oncomplete", "OnScaleComplete"));
        
        Debug.Log( random );
        GUIDialog dialog = null;
        switch (random)
        {
            case 0:
                PlayerController.sInstance.DoublePoint += 1;
                dialog = GUIDialog.Show(null, GameString.GetString("ITEM_NAME6") + string.Format(GameString.GetString("ITEM_GETED"), "1" + GameString.GetString("TANI1")), GUIDialog.GUIDialogButton.Ok, true);
                //ゲーム開始時の獲得ポイントアップ
                
                break;
            case 1:
                PlayerController.sInstance.SetCoin2(PlayerController.sInstance.GetCoin2() + 10);
                dialog = GUIDialog.Show(null, GameString.GetString("ITEM_NAME5") + string.Format(GameString.GetString("ITEM_GETED"), "10" + GameString.GetString("TANI1")), GUIDialog.GUIDialogButton.Ok, true);
                //麻私コインを 10 個あげたい
                
                break;
            case 2:
                PlayerController.sInstance.ItemCount[4] += 1;
                dialog = GUIDialog.Show(null, GameString.GetString("ITEM_NAME4") + string.Format(GameString.GetString("ITEM_GETED"), string.Empty), GUIDialog.GUIDialogButton.Ok, true);
                //またたびあげたい

                break;
        }
        GUIRoomFacePanel.sInstance.Refresh();

        PlayerController.SaveGame();
    }

    public void OnScaleComplete()
    {
        LoginController.sInsntance.GetDate();
        Destroy(gameObject);
    }

    void Start()
    {
        iTween.ScaleFrom(gameObject, Vector3.zero, 0.5f);
        // The int overload of Random.Range excludes the upper bound, so the pick is 0, 1 or 2, one
        // for each switch case.
        random = Random.Range(0, 3);
        Icon.SetSprite(Icons.frameInfos[random].atlas, Icons.frameInfos[random].index);
    }
}
