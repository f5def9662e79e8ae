/*
 * A silvervine item. PlayStart slides the Cap up 100 units over 0.3 s. When that tween completes,
 * CapOpend hides the cap, plays the animation, shows the particles and bobs Matatabi in a
 * ping-pong loop.
 */
using UnityEngine;
using System.Collections;

public class ItemSilvervine : ItemBase {
	public exSprite Cap;
    public exSprite Matatabi;
    public GameObject Particle;

    public override Vector3 Offset {
        get {
            return Vector3.right * 60 + Vector3.up * 150;
        }
    }

    void Start() {
        Particle.gameObject.active = false;
    }

    public override void PlayStart() {
        iTween.MoveTo(Cap.gameObject, iTween.Hash("y", Cap.transform.localPosition.y + 100, "easetype", iTween.EaseType.linear, "time", 0.3, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "CapOpend"));
    }

    /// <summary>
    /// Once lost, it hides the cap and particles, stops the bobbing and destroys the object a
    /// second later.
    /// </summary>
    public override void ItemLost() {
        base.ItemLost();
        Particle.gameObject.active = false;
        Cap.gameObject.active = false;
        iTween.Stop(Matatabi.gameObject);
        StartCoroutine(DestroyItem());
    }

    IEnumerator DestroyItem() {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }

    void CapOpend() {
        Cap.gameObject.active = false;
        Animation.PlayDefault();
        Particle.gameObject.active = true;
        iTween.MoveTo(Matatabi.gameObject, iTween.Hash("y", 10, "easetype", iTween.EaseType.linear, "time", 0.1, "islocal", true, "looptype", iTween.LoopType.pingPong));
    }

	public override void ItemStop() {
        // Destroys the item only while its Matatabi sprite still exists.
        if (Matatabi != null) {
		    Destroy(gameObject);
        }
	}
}
