/*
 * Plays a celebration and then decides what the player sees next. Start blocks room input, hides
 * the tutorial dialog if there is one, starts spawning hearts, and schedules an iTween shrink
 * whose completion calls ToDestroy. GenerateHeartMax waits one second, turns on the particle
 * effect and spawns Count small hearts. ToDestroy turns input back on, advances the tutorial, may
 * ask for a review or show the share prompt, spawns a coin effect and destroys this object.
 */
using System.Collections;
using UnityEngine;

public class FriendMax : MonoBehaviour
{
    public GameObject SmallHeart;

    public GameObject ParticleEffect;

    void Start()
    {
        ParticleEffect.active = false;
        // The shrink starts after a 5 s delay and lasts 0.8 s, so ToDestroy runs about 5.8 s after
        // Start; room input stays off until then.
        iTween.ScaleTo(gameObject, iTween.Hash("delay", 5.0f, "scale", Vector3.one * 0.01f, "time",  0.8f,
                                        "oncompletetarget", gameObject, "oncomplete", "ToDestroy"));
        StartCoroutine(GenerateHeartMax(20, true));
        if (GUIMainTutoPanel.sInstance != null)
        {
            GUIMainTutoPanel.sInstance.Dialog.SetActiveRecursively(false);
        }

        GUIRoomFacePanel.sInstance.InputActive = false;
    }

    private IEnumerator GenerateHeartMax(int Count, bool IsMoved)
    {
        yield return new WaitForSeconds(1.0f);
        ParticleEffect.active = true;
        for (int i = 0; i < Count; i++)
        {
            GameObject aHeart = (GameObject) Instantiate(SmallHeart, Vector3.forward, Quaternion.identity);
            if (IsMoved)
            {
                // With IsMoved true, each heart spawned at Vector3.forward is flagged to move to
                // the room.
                aHeart.GetComponent<SmallCatHeart>().IsMoveToRoom = IsMoved;
            }
        }
    }


    public void ToDestroy()
    {
        GUIRoomFacePanel.sInstance.InputActive = true;
        // Advances the tutorial only when it is at state 8, moving it to 9 and hiding the tutorial
        // cat.
        if (GUIMainTutoPanel.sInstance != null && GUIMainTutoPanel.sInstance.StateIndex == 8)
        {
            GUIMainTutoPanel.sInstance.StateIndex++;
            GUIMainTutoPanel.sInstance.TutoCat.active = false;
        }

        if (PlayerController.sInstance.PlayedOnce)
        {
            // A collection count of exactly 5 asks for a review and exactly 10 shows the share
            // prompt. Other counts do neither, but the new-collection mark and honor refresh
            // happen for any count once PlayedOnce is set.
            if (PlayerController.sInstance.GetCollectionCount() == 5)
            {
                Native.goReview();
            }
            else if (PlayerController.sInstance.GetCollectionCount() == 10)
            {
                ShowShareMessage();
            }
            GUIRoomFacePanel.sInstance.CollectionNew.active = true;
            GUIRoomFacePanel.sInstance.RefreshWithHonor();
        }
        Instantiate(Resources.Load("Prefab/CoinAddEffect"));
        Destroy(gameObject);
    }

    private void ShowShareMessage()
    {
        // The message is formatted with 5 minus the stored InviteCount, which defaults to 0; for
        // example, 2 invites gives 3.
        GUIDialog dialog = GUIDialog.Show(null, 
                                          string.Format(GameString.GetString("SHARE_DIALOG_MESSAGE"),
                                          5 - PlayerPrefs.GetInt("InviteCount", 0)),
                                                        GUIDialog.GUIDialogButton.Ok);
        // Moves the dialog 50 units along z, sets its border height to 250 and lowers the Ok
        // button by 20.
        dialog.transform.position += Vector3.forward * 50;
        dialog.GetComponent<exSpriteBorder>().height = 250;
        dialog.ButtonOk.transform.localPosition += Vector3.down * 20;
        
        dialog.Callback = delegate (GUIDialog d, GUIDialog.GUIDialogButton b)
        {
            if (b == GUIDialog.GUIDialogButton.Ok)
            {
                // On Ok, builds a new room menu panel from resources, parents it under the panel
                // manager and deactivates it. It then shows only the share sub-panel, which serves
                // as its own foreground and borrows the menu's background.
                GUIRoomMenuPanel p = ((GameObject) Instantiate(Resources.Load("GUI/GUIRoomMenuPanel"))).GetComponent<GUIRoomMenuPanel>();
                p.transform.parent = GUIPanelManager.sInstance.transform;
                p.gameObject.SetActiveRecursively(false);

                var aSharePanel = p.Share.GetComponent<GUIRoomSubMenuSharePanel>();
                aSharePanel.Foreground = aSharePanel.gameObject;
                aSharePanel.Foreground.transform.localPosition = new Vector3(0,0,0);
                aSharePanel.Background = p.Background;
                aSharePanel.Show();
                aSharePanel.IsShowWindow = true;
            }
        };
    }
}
