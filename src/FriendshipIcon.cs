/*
 * Shows an icon with a pulsing new mark and a star sprite, then after lifetime seconds refreshes
 * the room face panel and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class FriendshipIcon : MonoBehaviour
{
    public GameObject NewMark;
    public GameObject Star;
    public float lifetime;

    void Start()
    {
        gameObject.transform.localScale = Vector3.one * 1;
        // The new mark grows to 1.2 times its size and back, repeating endlessly with a
        // half-second delay.
        iTween.ScaleBy(NewMark, iTween.Hash("delay", 0.5f, "amount", Vector3.one * 1.2f, "time", 0.6f, "looptype", iTween.LoopType.pingPong, 
                                   "easetype", iTween.EaseType.easeInOutQuad));
        StartCoroutine(ToDestroy());
    }

    public void SetStarCount(int n)
    {
        // n is 1-based: n=1 uses frame 0 of the star's default animation, so n must run from 1 to
        // the frame count.
        var t = Star.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[n - 1];
        Star.GetComponent<exSprite>().SetSprite( t.atlas, t.index);
    }

    void CompletedScaleTo()
    {
    }

    private IEnumerator ToDestroy()
    {
        yield return new WaitForSeconds(lifetime);
        GUIRoomFacePanel.sInstance.Refresh();
        Destroy(gameObject);
    }

}
