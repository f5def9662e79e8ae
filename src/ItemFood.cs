/*
 * A food item. PlayStart shows the Food sprite, plays the animation and tilts the KariKari sprite
 * into place over half a second, then OnRotated bobs it in a fast ping-pong tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemFood : ItemBase {
    public exSprite KariKari;
    public exSprite Food;
    public override Vector3 Offset {
        get {
            return Vector3.right * 60 + Vector3.up * 50;
        }
    }

    void Start() {
        Food.gameObject.active = false;
    }

    public override void PlayStart() {
        Food.gameObject.active = true;
        Animation.PlayDefault();

        iTween.MoveTo(KariKari.gameObject, iTween.Hash("position", new Vector3(45, 118, 0), "time", 0.5, "easetype", iTween.EaseType.linear, "islocal", true));
        iTween.RotateTo(KariKari.gameObject, iTween.Hash("rotation", new Vector3(0, 0, 145), "time", 0.5, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "OnRotated"));
    }

    void OnRotated() {
        if (Food != null) {
            Food.gameObject.active = true;

            iTween.Stop(KariKari.gameObject);

            Animation.PlayDefault();

            Animation.GetComponent<exSprite>().enabled = true;
            Animation.renderer.enabled = true;
        }
        // Runs even if Food is gone. It ping-pongs KariKari from where the first tween left it
        // toward y 123, every 0.1 s.
        iTween.MoveTo(KariKari.gameObject, iTween.Hash("looptype", iTween.LoopType.pingPong, "position", new Vector3(45, 123, 0), "time", 0.1, "easetype", iTween.EaseType.linear, "islocal", true));
    }
    public override void ItemStop() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Hides KariKari and destroys the item one second after it is lost.
    /// </summary>
    public override void ItemLost() {
        KariKari.gameObject.active = false;
        base.ItemLost();

        StartCoroutine(DestroyItem());
    }

    IEnumerator DestroyItem() {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }

    /// <summary>
    /// Copies the Food sprite at its position with the item's scale, plays its ItemFood clip and
    /// reports the use through ItemController.PlayFinished, which may lose the item.
    /// </summary>
    public void CreateFood() {
        GameObject go = (GameObject)Instantiate(Food.gameObject, Food.transform.position, Quaternion.identity);
        go.transform.localScale = transform.localScale;
        go.GetComponent<exSpriteAnimation>().Play("ItemFood");
        ItemController.sInstance.PlayFinished();
    }
}
