/*
 * Deactivates or destroys its object, per Finish, once the animation stops or, with nonzero
 * PlayTime, once PlayTime seconds pass after enabling.
 */
using UnityEngine;

public class AnimationHelper : MonoBehaviour {

	public enum ANIMATION_FINISH { DEACTIVE, DESTROY }
	private float mTime;
	public float PlayTime;
	public ANIMATION_FINISH Finish;

	/// <summary>
	/// Reset on each enable, so a deactivated object that is reused later times its PlayTime from
	/// zero again.
	/// </summary>
	void OnEnable () {
		mTime = Time.time;
	}
			
	void Update () {
		if(!animation.isPlaying) {
			if (Finish == ANIMATION_FINISH.DEACTIVE) {
				gameObject.SetActiveRecursively(false);
			}
			else {
				Destroy(gameObject);
			}
		}
		else if(PlayTime != 0 && Time.time - mTime > PlayTime) {
			if (Finish == ANIMATION_FINISH.DEACTIVE) {
				gameObject.SetActiveRecursively(false);
			}
			else {
				Destroy(gameObject);
			}
		}
	}
}
