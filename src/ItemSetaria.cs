/*
 * An item that plays its default animation when started, sits 120 right and 50 up of the cat, and
 * destroys itself when stopped.
 */
using UnityEngine;

public class ItemSetaria : ItemBase {
	public override Vector3 Offset {
		get {
			return Vector3.right * 120 + Vector3.up * 50;
		}
	}

	public override void PlayStart() {
        Animation.PlayDefault();
    }

    public override void ItemLost() {
        base.ItemLost();
    }

    public override void ItemStop() {
        Destroy(gameObject);
    }
}
