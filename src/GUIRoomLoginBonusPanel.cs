/*
 * Daily login bonus card showing one stamp per day of a seven-day cycle, with progress stored in
 * PlayerPrefs under DailyBonusCount. With IsBoot set, showing the card adds today's stamp and
 * hiding it grants that day's reward, then saves the count and the game. Without IsBoot the card
 * only displays progress and shows ShopPanel when closed. The object destroys itself after hiding
 * in both cases.
 */
using UnityEngine;

public class GUIRoomLoginBonusPanel : GUIPanel {
    public exSpriteFont DateCount;
    public GameObject[] StampList;
    public GameObject particle;
    //ログインアイテムの復帰の為にPanelの内容を変更する。
    public bool IsBoot;
    public int FlagCount;
    public GUIRoomSubMenuShopPanel ShopPanel;
    /// <summary>
    /// Any press anywhere on the card closes it.
    /// </summary>
    public override void OnButtonDown(Transform iTransform)
    {
        {
            Hide();
        }
    }

    public override void OnPreShow()
    {
        base.OnPreShow();
        foreach (GameObject ob in StampList)
        {
            ob.active = false;
        }
        // The stored count is the number of days already rewarded in the current cycle; after a
        // day-7 reward this panel writes 0 back.
        FlagCount = PlayerPrefs.GetInt("DailyBonusCount", 0);
        DateCount.text = FlagCount.ToString();
        if (IsBoot)
        {
           
            particle.active = true;
            // Boot example: a stored 2 becomes 3. Stamps 0 and 1 appear now, and stamp 2 appears
            // with a punch in OnPostShow. StampList needs at least FlagCount entries.
            FlagCount++;
            for (int i = 0; i < FlagCount - 1; i++)
            {
                StampList[i].active = true;
            }
            DateCount.text = FlagCount.ToString();
            iTween.PunchScale(DateCount.gameObject, Vector3.one, 0.3f);
        }
        else
        {
            particle.active = false;
            for (int i = 0; i < FlagCount; i++)
            {
                StampList[i].active = true;
            }
        }
        
    }
    public override void OnPostShow()
    {
        //ここでスポひょんする
        Debug.Log("PostShow");
        base.OnPostShow();
        if (IsBoot)
        {
            // Reveals today's stamp once the show transition has finished.
            StampList[FlagCount - 1].active = true;
            iTween.PunchScale(StampList[FlagCount-1], Vector3.one * 2f, 1.5f);
        }
    }

    public override void OnPostHide()
    {
        base.OnPostHide();
        if (IsBoot)
        {
            GUIDialog dialog = null;
            // FlagCount is the day number from 1 to 7 and selects the reward. Days 1, 5 and 7 give
            // one of items 1, 2 and 3. Day 2 gives one coin2, days 3 and 6 give 200 and 500
            // points, and day 4 gives one DoublePoint.
            switch (FlagCount)
            {
                
                case 1:
                    PlayerController.sInstance.ItemCount[1] ++;
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount , GameString.GetString("ITEM_BALL"), string.Empty), GUIDialog.GUIDialogButton.Ok, true);
                    break;
                case 2:
                    PlayerController.sInstance.SetCoin2(PlayerController.sInstance.GetCoin2() + 1);
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount, GameString.GetString("ITEM_NAME5"), "1" + GameString.GetString("TANI1")), GUIDialog.GUIDialogButton.Ok, true);
                    break;
                case 3:
                    PlayerController.sInstance.Point += 200;
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount, GameString.GetString("COMMON_POINT"), "200Pt"), GUIDialog.GUIDialogButton.Ok, true);
                    break;
                case 4:
                    
                    PlayerController.sInstance.DoublePoint++;
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount, GameString.GetString("ITEM_NAME6"),"1"+GameString.GetString("TANI1")), GUIDialog.GUIDialogButton.Ok, true);
                    break;
                case 5:
                    PlayerController.sInstance.ItemCount[2]++;
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount, GameString.GetString("ITEM_OMOTYABADO"), string.Empty), GUIDialog.GUIDialogButton.Ok, true);
                    break;
                case 6:
                    PlayerController.sInstance.Point += 500;
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount, GameString.GetString("COMMON_POINT"), "500Pt"), GUIDialog.GUIDialogButton.Ok, true);
                    break;
                case 7:
                    PlayerController.sInstance.ItemCount[3]++;
                    dialog = GUIDialog.Show(null, string.Format(GameString.GetString("LOGIN_ITEM_GET"), FlagCount, GameString.GetString("ITEM_KARIKARI"), string.Empty), GUIDialog.GUIDialogButton.Ok, true);
                    break;
            }
            // Day 7 closes the cycle, so 0 is stored and the next boot counts as day 1.
            if (FlagCount == 7)
            {
                FlagCount = 0;
            }
            // The face panel's point and coin labels are refreshed to show the reward.
            GUIRoomFacePanel.sInstance.Refresh();
            PlayerPrefs.SetInt("DailyBonusCount", FlagCount);
            PlayerPrefs.Save();
            base.OnPostHide();
            PlayerController.SaveGame();
            
        }
        else
        {
            
            // Without IsBoot no reward is granted and the shop panel is brought back.
            ShopPanel.Show();
        }
        Destroy(gameObject);

    }
  
}
