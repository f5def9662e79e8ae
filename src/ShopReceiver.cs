/*
 * Applies results of purchases, invitations and serial codes to the player's state, then shows a
 * confirmation dialog. buyItem decides what was bought from the text after the last dot of the
 * item id, refreshes any open shop and the face panel, and saves the game. The invitation and
 * serial handlers give matatabi or points and close the share window if the menu exists.
 */
using System;
using UnityEngine;

public class ShopReceiver : MonoBehaviour
{

    public void buyItem(String itemId)
    {
        // Only the last dot-separated segment counts. For example, "x.y.coin100" gives "coin100".
        string[] ids = itemId.Split('.');
        string last = ids[ids.Length-1];

        // The ads remover is applied and announced only once. A repeat purchase does nothing.
        if (last == "adsremover") {
            if (!PlayerController.sInstance.IsAdsremoved) {
                PlayerController.sInstance.IsAdsremoved = true;
                GUIDialog.Show(null, GameString.GetString("BUY_ADSREMOVE"), GUIDialog.GUIDialogButton.Ok, true);
            }
        }
        else if (last.StartsWith("coin")){
            // The number after the prefix is the amount. "coin100" adds 100 coins, and a suffix
            // that is not a number makes int.Parse throw.
            int coin = int.Parse(last.Replace("coin",string.Empty));
            PlayerController.sInstance.SetCoin2(PlayerController.sInstance.GetCoin2() + coin);
            GUIDialog.Show(null, string.Format(GameString.GetString("BUY_COIN"), coin), GUIDialog.GUIDialogButton.Ok, true);
            SoundController.PlaySE(SEClips.COIN);
        }
        else if (last.StartsWith("matatabi")) {
            int count = int.Parse(last.Replace("matatabi", string.Empty));
            PlayerController.sInstance.ItemCount[4] += count;
            GUIDialog.Show(null, string.Format(GameString.GetString("BUY_MATATABI"), count), GUIDialog.GUIDialogButton.Ok, true);
            SoundController.PlaySE(SEClips.COIN);
        }
        else if (last.StartsWith("double")) {
            int d = int.Parse(last.Replace("double", string.Empty));
            PlayerController.sInstance.DoublePoint += d;
            GUIDialog.Show(null, string.Format(GameString.GetString("BUY_DOUBLE"), d), GUIDialog.GUIDialogButton.Ok, true);
            SoundController.PlaySE(SEClips.COIN);
        }

        // コインショップが表示中の場合、再描画
        if (GUIRoomSubMenuShopPanel.sInstance != null)
        {
            GUIRoomSubMenuShopPanel.sInstance.Refresh();
        }
        PlayerController.SaveGame();

        GUIRoomFacePanel.sInstance.Refresh();
    }

    // 招待された人のマタタビ獲得
    public void InvitationSucceed(String value)
    {
        // 解析 CM invited
        Native.TrackPageView("/invited");

        // Matatabi are kept in ItemCount slot 4.
        PlayerController.sInstance.ItemCount[4] += 1;
        GUIDialog.Show(null, GameString.GetString("INVITATION_SUCCESS"), GUIDialog.GUIDialogButton.Ok, true);
        // Stores the success flag in PlayerPrefs as 1 and in memory.
        PlayerPrefs.SetInt(PlayerController.Keys.InvitationSuccess.ToString(), 1);
        PlayerController.sInstance.InvitationSuccessed = true;

        if (GUIRoomMenuPanel.sInstance != null)
        {
            // Closes the share window by filling in the fields its Hide reads before calling it.
            GUIRoomSubMenuSharePanel Share = GUIRoomMenuPanel.sInstance.Share.GetComponent<GUIRoomSubMenuSharePanel>();
            Share.Foreground = Share.gameObject;
            Share.Background = Share.Menu.Background;
            Share.IsShowWindow = true;
            Share.Hide();
        }
    }

    // 招待に成功した人のマタタビ獲得
    public void InvitationOwnerSucceed(String aCountString)
    {
        int count = int.Parse(aCountString);

        // Totals above 5 are ignored.
        if (count > 5)
            return;

        // Grants only the invites not yet rewarded. For example, a stored count of 2 and a
        // reported count of 4 give 2 matatabi, and 4 is then stored.
        PlayerController.sInstance.ItemCount[4] += (count - PlayerPrefs.GetInt("InviteCount"));

        GUIDialog.Show(null, GameString.GetString("INVITATION_OWNER_SUCCESS"), GUIDialog.GUIDialogButton.Ok, true);

        // 解析 CM invite/X
        if (count - PlayerPrefs.GetInt("InviteCount") > 0)
        {
            Native.TrackPageView("/invite/" + count);
        }

        PlayerPrefs.SetInt("InviteCount", count);
        PlayerPrefs.Save();
    }

    public void SerialNumberSucceed(String result)
    {
        // Adds a fixed 30000 points.
        PlayerController.AddPoint(30000);

        GUIDialog.Show(null, GameString.GetString("FAMITU_SERIAL_NUMBER_SUCCEED"), GUIDialog.GUIDialogButton.Ok, true);

        if (GUIRoomFacePanel.sInstance != null)
        {
            GUIRoomFacePanel.sInstance.Refresh();
        }

        if (GUIRoomMenuPanel.sInstance != null)
        {
            GUIRoomSubMenuSharePanel Share = GUIRoomMenuPanel.sInstance.Share.GetComponent<GUIRoomSubMenuSharePanel>();
            Share.Foreground = Share.gameObject;
            Share.Background = Share.Menu.Background;
            Share.IsShowWindow = true;
            Share.Hide();
        }
    }
}
