/*
 * Shares a screenshot to Facebook after the player confirms. Post hides the room menu panel and
 * asks a yes/no question through GUIDialog. On Yes it starts PostImage, which captures the screen
 * as a PNG and passes it, with a message that contains the collection count, to
 * Facebook.instance.postImage. completionHandler then shows a success or failure dialog, parented
 * to sInstance, which Awake sets.
 */
using System.Collections;
using UnityEngine;

public class FaceBookPostManager : MonoBehaviour
{            
    public static FaceBookPostManager sInstance;
    private void Awake()
    {
        sInstance = this;
    }

    public void Post()
    {
        GUIRoomMenuPanel.sInstance.Foreground.active = false;
        GUIRoomMenuPanel.sInstance.Background.active = false;
        GUIRoomMenuPanel.sInstance.Hide();

        var dialog = GUIDialog.Show(null, GameString.GetString("FACEBOOK_POSTIMAGE_ASK"), GUIDialog.GUIDialogButton.YesNo);
        dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
        {
            if (b == GUIDialog.GUIDialogButton.Yes)
            {
                StartCoroutine(PostImage());
            }
        };
    }

    private IEnumerator PostImage()
    {
        // Waits a second so the hidden menu and the dismissed dialog are off screen, then waits
        // for the end of the frame so ReadPixels reads a fully rendered frame.
        yield return new WaitForSeconds(1);
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        byte[] bytes = tex.EncodeToPNG();
        // The texture is needed only for encoding, so it is destroyed as soon as the PNG bytes
        // exist.
        Destroy(tex);
        string postMessage = string.Format(GameString.GetString("FACEBOOK_POSTIMAGE_MESSAGE"), PlayerController.sInstance.GetCollectionCount());
        Facebook.instance.postImage(bytes, postMessage, completionHandler);
    }

    void completionHandler(string error, object result)
    {
        if (error != null)
        {
            GUIDialog.Show(sInstance.transform, GameString.GetString("FACEBOOK_POSTIMAGE_FAILED"), GUIDialog.GUIDialogButton.Ok);
        }
        else
        {
            GUIDialog.Show(sInstance.transform, GameString.GetString("FACEBOOK_POSTIMAGE_COMPLETE"), GUIDialog.GUIDialogButton.Ok);
        }
    }
}
