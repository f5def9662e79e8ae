/*
 * A button row for one item. The Get button can be pressed only when PlayerController's Point
 * covers Price. The use button shows frame 0, 1 or 2 of its default animation for the normal,
 * setting and disabled states.
 */
using UnityEngine;

public class ItemInfoButton : MonoBehaviour {
    public int Count;
    public int Index;
    public int Price;
    public bool Setting;

    public exSpriteFont CountShow;
    public exSpriteFont NameShow;

    public exSprite UseButton;
    public exSprite GetButton;

    public void UpdateContents() {
        CountShow.text = Count.ToString();
        if (GetButton != null) {
            // The greyed frame 1 shows while the item is unaffordable, frame 0 otherwise; the
            // collider follows affordability too.
            exSpriteAnimClip.FrameInfo frame = GetButton.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[PlayerController.sInstance.Point < Price ? 1 : 0];
            GetButton.SetSprite(frame.atlas, frame.index);
            GetButton.collider.enabled = PlayerController.sInstance.Point >= Price;
        }
    }

    public void ShowUse() {
        iTween.Stop(transform.FindChild("Icon").gameObject);
        transform.FindChild("Icon").localScale = Vector3.one;
        Setting = false;
        ChangeImage(0);
    }

    public void ShowUnuse() {
        // Pulses the icon to 1.2 times its scale in a ping-pong loop and marks Setting; ShowUse
        // stops that tween and sets the icon back to scale 1.
        iTween.ScaleBy(transform.FindChild("Icon").gameObject, iTween.Hash("amount", Vector3.one * 1.2f, "time", 0.4f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad));
        Setting = true;
        ChangeImage(1);
    }

    void ChangeImage(int index) {
        exSprite sprite = UseButton.GetComponent<exSprite>();
        exSpriteAnimation anim = UseButton.GetComponent<exSpriteAnimation>();
        sprite.SetSprite(anim.defaultAnimation.frameInfos[index].atlas, anim.defaultAnimation.frameInfos[index].index);
    }

    public void DisableUse() {
        ChangeImage(2);
        // Also disables the collider; Init restores frame 0 and re-enables it.
        UseButton.collider.enabled = false;
    }

    public void Init() {
        ChangeImage(0);
        UseButton.collider.enabled = true;
    }
}
