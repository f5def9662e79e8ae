/*
 * Offers invitation creation, invite code entry, a Facebook photo post and serial number entry,
 * each routed by button name. OnEnable writes the remaining invite count into the share message
 * and greys out the invitation button once PlayerController reports a successful invitation. After
 * hiding, Menu's object is destroyed if IsShowWindow is set, and Escape acts only in that case.
 */
using System;
using UnityEngine;

public class GUIRoomSubMenuSharePanel : GUIPanel
{
    public exSpriteFont ShareMessagetext;
    public exSprite InvitationButton;

    public exSpriteFont InvitationText;

    [NonSerialized]
    public bool IsShowWindow = false;

    [NonSerialized]
    public  bool IsDestroyMenuWindow = false;
    public GUIRoomMenuPanel Menu;


    public override void OnPreShow()
    {
        base.OnPreShow();
        
    }
    public void OnEnable()
    {
       // Shows 5 minus the stored InviteCount, which defaults to 0: with two invites recorded, the
       // message receives 3.
       ShareMessagetext.text = string.Format(GameString.GetString("SHARE_MESSAGE"), (5 - PlayerPrefs.GetInt("InviteCount", 0)));
        DisableInvitationButton();
    }

    //招待できめすブタンを無効
    public void DisableInvitationButton()
    {
        if (PlayerController.sInstance.InvitationSuccessed)
        {
            // Turning off the collider blocks taps, and alpha 0.5 and text alpha 125 of 255 fade
            // the button. The other branch restores full alpha and the ButtonScaleEffect tag.
            InvitationButton.collider.enabled = false;
            InvitationButton.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);//薄くなる
            InvitationText.topColor = new Color32(64, 34, 15, 125);
            InvitationText.botColor = new Color32(64, 34, 15, 125);

        }
        else
        {
            InvitationButton.collider.enabled = true;
            InvitationButton.color = new Color(1.0f, 1.0f, 1.0f);
            InvitationButton.tag = "ButtonScaleEffect";
            InvitationText.topColor = new Color32(64, 34, 15,255);
            InvitationText.botColor = new Color32(64, 34, 15, 255);
        }
    }
    public override void OnPostHide()
    {
        base.OnPostHide();

        if (IsShowWindow)
        {
            Destroy(Menu.gameObject);
        }
    }
    
    public override void OnButtonPressed(Transform iTransform)
    {
        base.OnButtonPressed(iTransform);

        if (iTransform.name == "Close" || iTransform.name == "CloseShare")
        {
            Hide();
        }
        if (iTransform.name == "Invitation")
        {
            Native.RequestInviteCreate();
        }
        if (iTransform.name == "Input")
        {
            Native.ShowInviteInput();
        }
        if (iTransform.name == "Camera")
        {
            // Without a valid session this only requests login with publish permissions. A tap
            // with a valid session posts, hides this panel and hides the room menu.
            if (!FacebookAndroid.isSessionValid())
            {
                FacebookAndroid.loginWithRequestedPermissions(new[] { "publish_stream", "photo_upload" });
            }
            else
            {
                FaceBookPostManager.sInstance.Post();

                Hide();
              GUIRoomMenuPanel.sInstance.gameObject.active = true;

                GUIRoomMenuPanel.sInstance.Foreground.active=true; 
              GUIRoomMenuPanel.sInstance.Hide();
             }
        }

        if (iTransform.name == "Serial")
        {
            Native.ShowSerialNumberInput();
        }
    }
    public override void OnEscape()
    {
        if (IsShowWindow)
        {
            base.OnEscape();
        }
    }
}
