/*
 * Once on Awake, shrinks the camera viewport, centered, so it keeps the Height to Width ratio,
 * then removes this component.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AspectHelper : MonoBehaviour {

	public float Height = 800f;
	public float Width = 480f;
	// Use this for initialization
	void Awake () {
		var lCamera = gameObject.GetComponent<Camera>();
		
		var lAlpha = Height / Width;
		var lBeta = (float)Screen.height / (float)Screen.width;
		
		// Design taller than the screen narrows the width: 800/480 on 1024x768 gives width 0.45 at
		// x 0.275.
		if(lAlpha > lBeta) {
			var lAdjust = lBeta / lAlpha;
			lCamera.rect = new Rect((1f - lAdjust) * 0.5f, 0f, lAdjust, 1f);
		}
		else if(lAlpha < lBeta) {
			float lAdjust = lAlpha / lBeta;
			lCamera.rect = new Rect( 0f, (1f - lAdjust) * 0.5f, 1f, lAdjust);
		}
		
		Destroy(this);
	}
}
