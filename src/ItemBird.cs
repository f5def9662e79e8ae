/*
 * A bird item that plays its default animation when started, sits 80 right and 80 up of the cat,
 * and destroys itself when stopped.
 */
using UnityEngine;

public class ItemBird : ItemBase {
    public override Vector3 Offset {
        get {
            return Vector3.up * 80 + Vector3.right * 80;
        }
    }

	public override void PlayStart() {
        Animation.PlayDefault();
    }

    public override void ItemStop() {
        Destroy(gameObject);
    }
}
