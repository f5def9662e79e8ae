/*
 * Base class for touch- and mouse-driven GUI panels. Each Update turns a single touch or the left
 * mouse button into one phase and position, raycasts on GUILayerMask on press and release, and
 * calls virtual hooks that subclasses override. A press remembers the hit child and gives
 * Button-tagged objects a pressed look. A release restores that look and fires OnButtonPressed
 * only if it lands on the same object. With ScrollDetect on, each move feeds OnScroll, and a
 * release reports the average of recent deltas to OnScrollFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIController : MonoBehaviour
{
	/// <summary>
	/// The object hit on press, kept until release or until a drag clears it; only this object can
	/// become a click.
	/// </summary>
	private Transform mTouchStartObject;

	/// <summary>
	/// Despite its name, this is updated on every move, so it holds the previous frame's position
	/// during a drag rather than the press point.
	/// </summary>
	private Vector2 mTouchStartPosition;
	/// <summary>
	/// Per-frame scroll deltas, at most SCROLL_SAMPLING_RATE of them, averaged on release.
	/// </summary>
	private Queue<Vector2> mTouchPositionList;
	private bool mIsScrolling = false;
	static int SCROLL_SAMPLING_RATE = 20;

	public bool ScrollDetect = false;
	public LayerMask GUILayerMask;
	
	public virtual void Update()
	{
		// Canceled stands for "no input this frame"; the scroll code treats it as a reset.
		TouchPhase aTouchPhase = TouchPhase.Canceled;
        var aTouchPosition = Vector2.zero;

        if (Input.touchCount == 1)
        {
            aTouchPhase = Input.GetTouch(0).phase;
            aTouchPosition = Input.GetTouch(0).position;
        }

        // Mouse state is read after the touch, so a mouse event in the same frame overrides the
        // touch values.
        if (Input.GetMouseButtonDown(0))
        {
            aTouchPhase = TouchPhase.Began;
            aTouchPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            aTouchPhase = TouchPhase.Ended;
            aTouchPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            aTouchPhase = TouchPhase.Moved;
            aTouchPosition = Input.mousePosition;
        }

        // Raycasts happen only on press and release; moves are left to the scroll code.
        if (aTouchPhase == TouchPhase.Ended || aTouchPhase == TouchPhase.Began)
        {
            RaycastHit aRayHit;
            var aRay = Camera.main.ScreenPointToRay(aTouchPosition);
            if (Physics.Raycast(aRay, out aRayHit, float.MaxValue, GUILayerMask))
            {
                if (aTouchPhase == TouchPhase.Began)
                {
                    // Only hits under this controller's own transform start a press, so separate
                    // panels on the same layer do not react to each other's touches.
                    if (aRayHit.transform.IsChildOf(transform))
                    {
                        mTouchStartObject = aRayHit.transform;
                        // Tags beginning with Button get visual feedback: ButtonScaleEffect
                        // shrinks to 95% and ButtonImageEffect shows frame 1 of its default
                        // animation. Release or drag restores scale 1 or frame 0.
                        if (mTouchStartObject.gameObject.tag.StartsWith("Button"))
                        {
                            if (mTouchStartObject.gameObject.tag == "ButtonScaleEffect")
                            {
                                mTouchStartObject.transform.localScale = Vector3.one * 0.95f;
                            }
                            else if (mTouchStartObject.gameObject.tag == "ButtonImageEffect")
                            {
                                var aSprite = mTouchStartObject.GetComponent<exSprite>();
                                var aClip = mTouchStartObject.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[1];
                                aSprite.SetSprite(aClip.atlas, aClip.index);
                            }
                            OnButtonDown(mTouchStartObject);
                         
                            }
                        }
                    
                }
                else if (aTouchPhase == TouchPhase.Ended)
                {
                    if (aTouchPhase == TouchPhase.Ended && mTouchStartObject != null && mTouchStartObject.gameObject.tag.StartsWith("Button"))
                    {
                        if (mTouchStartObject.gameObject.tag == "ButtonScaleEffect")
                        {
                            mTouchStartObject.transform.localScale = Vector3.one;
                        }
                        else if (mTouchStartObject.gameObject.tag == "ButtonImageEffect")
                        {
                            var aSprite = mTouchStartObject.GetComponent<exSprite>();
                            var aClip = mTouchStartObject.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[0];
                            aSprite.SetSprite(aClip.atlas, aClip.index);
                        }
                        OnButtonUp(mTouchStartObject);
                    }

                    // A click counts only when press and release hit the same object and its tag
                    // is not ButtonDisable. Untagged objects still get OnButtonPressed but no
                    // click sound, and an object named SE plays no sound.
                    if (mTouchStartObject != null
                        && mTouchStartObject.gameObject.tag != "ButtonDisable"
                        && mTouchStartObject == aRayHit.transform)
                    {
                        if (mTouchStartObject.gameObject.tag.StartsWith("Button") && mTouchStartObject.gameObject.name != "SE")
                        {
                            SoundController.PlaySE(SEClips.BUTTON_CLICK);
                        }

                        OnButtonPressed(aRayHit.transform);
                    }
                    // Cleared after any release that hits something, whether or not it matched the
                    // press.
                    mTouchStartObject = null;
                }
            }
            else if (aTouchPhase == TouchPhase.Ended && mTouchStartObject != null && mTouchStartObject.gameObject.tag.StartsWith("Button"))
            {
                if (mTouchStartObject.gameObject.tag == "ButtonScaleEffect")
                {
                    mTouchStartObject.transform.localScale = Vector3.one;
                }
                else if (mTouchStartObject.gameObject.tag == "ButtonImageEffect")
                {
                    var aSprite = mTouchStartObject.GetComponent<exSprite>();
                    var aClip = mTouchStartObject.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[0];
                    aSprite.SetSprite(aClip.atlas, aClip.index);
                }

                OnButtonUp(mTouchStartObject);
                mTouchStartObject = null;
            }
        }

        if (ScrollDetect)
        {
            if (mTouchPositionList == null)
            {
                mTouchPositionList = new Queue<Vector2>();
            }
            
            if (aTouchPhase == TouchPhase.Canceled)
		{
				mTouchStartPosition = Vector2.zero;
            }
            else if (aTouchPhase == TouchPhase.Began)
            {
                // A new press records the start and reports a zero finish delta before any move.
                mTouchStartPosition = aTouchPosition;
                OnScrollFinished(Vector2.zero);
            }
            else if (aTouchPhase == TouchPhase.Ended)
            {
                // Averages the queued deltas: (10,0) and (20,0) give (15,0). An empty queue yields
                // zero without dividing.
                var aDeltaPosition = Vector2.zero;
                foreach(Vector2 i in mTouchPositionList)
                {
                    aDeltaPosition += i;
                }
                if (mTouchPositionList.Count > 0)
                {
                    aDeltaPosition /= mTouchPositionList.Count;
                }
                OnScrollFinished(aDeltaPosition);

                mTouchPositionList.Clear();
            }
            else
            {
                // Because the stored position is updated each move, this 30-pixel test compares
                // against the previous frame. Passing it turns the press into a drag: the button
                // look is restored and the start object is cleared, so no click or OnButtonUp
                // follows.
                if ((mTouchStartPosition - aTouchPosition).magnitude > 30)
                {
                    if (mTouchStartObject != null && mTouchStartObject.gameObject.tag.StartsWith("Button"))
                    {
                    if (mTouchStartObject.gameObject.tag == "ButtonScaleEffect")
                    {
                            mTouchStartObject.transform.localScale = Vector3.one;
                    }
                    else if (mTouchStartObject.gameObject.tag == "ButtonImageEffect")
                    {
                            var aSprite = mTouchStartObject.GetComponent<exSprite>();
                            var aClip = mTouchStartObject.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[0];
                            aSprite.SetSprite(aClip.atlas, aClip.index);
                    }
                }
                    mTouchStartObject = null;
                }
                // The delta is previous minus current, so dragging right gives a negative x.
                var aDeltaPosition = mTouchStartPosition - aTouchPosition;
                OnScroll(aTouchPosition, aDeltaPosition);
                mTouchStartPosition = aTouchPosition;

                // Keeps only the newest 20 deltas by dropping the oldest.
                mTouchPositionList.Enqueue(aDeltaPosition);
                if (mTouchPositionList.Count > SCROLL_SAMPLING_RATE)
                {
                    mTouchPositionList.Dequeue();
                }
            }
        }

        // GetKey is true on every frame the key is held, so OnEscape can fire many times in a row.
        if (Input.GetKey(KeyCode.Escape))
        {
            OnEscape();
        }
    }


    /// <summary>
    /// Receives the hit transform when a release lands on the object that was pressed.
    /// </summary>
    public virtual void OnButtonPressed(Transform iTransform)
    {
    }

    /// <summary>
    /// Called when the press on a Button-tagged object ends, hit or miss, unless a drag has already
    /// cleared it.
    /// </summary>
    public virtual void OnButtonUp(Transform iTransform)
    {
    }

    /// <summary>
    /// Called on press of a Button-tagged child, after its pressed look is applied.
    /// </summary>
    public virtual void OnButtonDown(Transform iTransform)
    {
    }

    public virtual void OnEscape()
		{
		}
		
    /// <summary>
    /// Receives the current position and the per-frame delta (previous minus current) for each move
    /// while ScrollDetect is on.
    /// </summary>
    public virtual void OnScroll(Vector2 currentPosition, Vector2 deltaPosition)
    {
    }

    /// <summary>
    /// Receives the averaged delta on release, or zero on a new press.
    /// </summary>
    public virtual void OnScrollFinished(Vector2 deltaPosition)
    {
    }
}
