using UnityEngine;

public class AnimateLocalPosition : MonoBehaviour {
	public Vector3 LocalPosition;

	public Vector3 mInitPosition;

	// Use this for initialization
	void Awake () {
		mInitPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition = mInitPosition + LocalPosition;
	}
}
