/*
 * Lets the player preview, buy and choose rooms. PlayerController's Rooms and RoomUse arrays drive
 * the display: a 1 marks an owned room or the active room. Pressing a room records its index and
 * refreshes the preview. ButtonRoomUse then either switches to that owned room or, after a Yes/No
 * dialog, spends Point to buy it. While the panel is shown it hides ItemController's object; it
 * restores that object in OnPreHide and destroys itself after hiding.
 */
using UnityEngine;

public class GUIRoomRoomPanel : GUIPanel
{
    public exSpriteAnimation ButtonRoomUse;

    public GameObject IconRoomUsing;
    public exSpriteAnimation RoomImage;
    public RoomInfo[] Rooms;
    public GameObject Buy;

    public exSpriteFont Pt;

    public exSpriteFont Name;
    public exSpriteFont[] Message;

    public Transform Fukidashi;

    public exSpriteFont TextPoint;
    //今選択しているルームのimdex
    private int mSelectedRoomIndex = -1;

    public override void OnPreShow()
    {
        base.OnPreShow();

        ItemController.sInstance.gameObject.active = false;
        Buy.SetActiveRecursively(false);


        for (int i = 0; i < Rooms.Length; i++)
        {
            Rooms[i].Index = i;
            if (PlayerController.sInstance.Rooms[i] == 0)
            {
                Rooms[i].ShowGet((Rooms[i].Price <= PlayerController.sInstance.Point));
            }
            else
            {
                Rooms[i].ShowUse();
            }
        }
        // Each entry marked 1 goes through UpdateRoom, which also sets the preview image and the
        // Buy object, so the panel opens showing the active room.
        for (int i = 0; i < PlayerController.sInstance.RoomUse.Length; i++)
        {
            if (PlayerController.sInstance.RoomUse[i] == 1)
            {
                UpdateRoom(Rooms[i]);
            }
        }
        
        TextPoint.text = GameString.GetString("HAVE_POINT") + PlayerController.sInstance.Point.ToString() + "pt";

        GUIRoomFacePanel.sInstance.Refresh();
    }

    public override void OnPreHide()
    {
        base.OnPreHide();
        ItemController.sInstance.gameObject.active = true;
    }

    public override void OnPostHide()
    {
        base.OnPostHide();
        Destroy(gameObject);
    }

    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name.StartsWith("Room"))
        {
            RoomInfo info = iTransform.GetComponent<RoomInfo>();
            mSelectedRoomIndex = info.Index;
            UpdateRoom(info);
        }
        if (iTransform.name == "ButtonRoomUse")
        {
            RoomInfo info = Rooms[mSelectedRoomIndex].GetComponent<RoomInfo>();
            if (info.Buy)
            {
                // The scene name is the index plus one in two digits: index 0 gives Room01 and
                // index 11 gives Room12.
                GameManager.SwitchRoom(string.Format("Room{0:00}", mSelectedRoomIndex + 1));
                // A fresh zeroed array clears the previous active room, so afterwards only the
                // selected entry is 1.
                PlayerController.sInstance.RoomUse = new int[PlayerController.RoomCount];
                PlayerController.sInstance.RoomUse[mSelectedRoomIndex] = 1;
                
                PlayerController.SaveGame();
                Hide();
            }
            else
            {
                info.UpdateContents();
                if (info.Price <= PlayerController.sInstance.Point)
                {
                    GUIDialog dialog = GUIDialog.Show(transform, string.Format( GameString.GetString("ITEM_GET"), info.Price, Name.text ), GUIDialog.GUIDialogButton.YesNo, true);
                    // Runs on the dialog's answer. On Yes it deducts the price, marks the room
                    // owned, updates the point text and face panel, redraws the preview and saves.
                    // mSelectedRoomIndex is read at that moment, not when the dialog opened.
                    dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
                    {
                        if (b == GUIDialog.GUIDialogButton.Yes)
                        {
                            //ポイントを減らす
                            PlayerController.sInstance.Point -= info.Price;
                            PlayerController.sInstance.Rooms[info.Index] = 1;

                            TextPoint.text = GameString.GetString("HAVE_POINT") + PlayerController.sInstance.Point.ToString() + "pt";

                            GUIRoomFacePanel.sInstance.Refresh();

                            UpdateRoom(info);

                            PlayerController.SaveGame();
                            Native.TrackPageView("/room/" + mSelectedRoomIndex);
                        }
                    };
                }
                else
                {
                    GUIDialog.Show(transform, GameString.GetString("NOT_POINT"), GUIDialog.GUIDialogButton.Ok, true);
                }
            }
        }
        if (iTransform.name == "Button")
        {
        }
        if (iTransform.name == "Close")
        {
            Hide();
        }
    }

    /// <summary>
    /// Chooses the room's state by precedence: in use first, then owned, then buyable with
    /// affordability. info.Buy then decides whether the message and room image show or the purchase
    /// object shows instead. For an owned room the image takes frame Index of the default animation
    /// and grows from 0.1 to full scale in 0.3 s.
    /// </summary>
    private void UpdateRoom(RoomInfo info)
    {
        if (PlayerController.sInstance.RoomUse[info.Index] == 1)
        {
            info.ShowUsing();
        }
        else if (PlayerController.sInstance.Rooms[info.Index] == 1)
        {
            info.ShowUse();
        }
        else
        {
            info.ShowGet((info.Price <= PlayerController.sInstance.Point));
        }

        Message[0].gameObject.active = info.Buy;
        Buy.SetActiveRecursively(!info.Buy);
        
        RoomImage.gameObject.SetActiveRecursively(info.Buy);

        if (info.Buy)
        {
            exSpriteAnimClip.FrameInfo frame = RoomImage.defaultAnimation.frameInfos[info.Index];
            RoomImage.GetComponent<exSprite>().SetSprite(frame.atlas, frame.index);
            RoomImage.gameObject.transform.localScale = Vector3.one * 0.1f;
            iTween.ScaleTo(RoomImage.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f));
        }
    }
}
