/*
 * Base panel with a show/hide state machine: without a Foreground it switches on or off at once;
 * with one it fades Background to 40% black and slides Foreground in from y 800, or back out. The
 * steps chain through iTween callbacks (OnPreShow, ColorComplete, ShowMenuComplete; OnPreHide,
 * CloseMenuComplete, CloseColorComplete), so subclasses overriding OnPreShow or OnPreHide must
 * call base to keep the chain going and reach a STAY state.
 */
using UnityEngine;

public class GUIPanel : GUIController {
	
	public GameObject Foreground;
	public exSprite Background;
	
	float mTime = 0;
	
	Vector3 mStartPosition;
	
	public bool DeactiveOnHide = false;
	public enum GUIPanelState
	{
		STAY_SHOW = 0,
		STAY_HIDE,
		HIDE,
		ANIMATE_HIDE,
		SHOW,
		ANIMATE_SHOW
	}
	
	public bool InputActive = true;

	public GUIPanel.GUIPanelState mPanelState;
	public GUIPanel.GUIPanelState InitialState;
	
	public bool IsClosed = false;

	// Use this if panel is a child
	public virtual void Start () {
		mStartPosition = transform.localPosition;
		
		// Only a HIDE start state is turned into STAY_HIDE; any other value leaves mPanelState as
		// serialized.
		if (InitialState == GUIPanelState.HIDE)
		{
			if (DeactiveOnHide) gameObject.SetActiveRecursively(false);
			mPanelState = GUIPanel.GUIPanelState.STAY_HIDE;
		}
	}
	
	public virtual void OnShow()
	{
		
	}
	
	public void Hide()
	{
		mPanelState = GUIPanelState.HIDE;
		OnPreHide();
		
		// With no Foreground no animation runs, so the panel drops to STAY_HIDE at once, without
		// calling OnPostHide.
		if (Foreground == null)
		{
			gameObject.SetActiveRecursively(false);
			mPanelState = GUIPanelState.STAY_HIDE;
		}
	}
	
	public void Show()
	{
		IsClosed = false;
		
		if (Background != null)
			Background.gameObject.active = true;
		gameObject.SetActiveRecursively(true);
		mPanelState = Foreground == null ? GUIPanelState.STAY_SHOW : GUIPanelState.SHOW;
		OnPreShow();
	}
	
	public virtual void OnPostShow()
	{
		
	}
	
	public virtual void OnPostHide()
	{
		
	}
	
	public virtual void OnPreShow()
	{
		if (Foreground != null)
		{
			Vector3 pos = Foreground.transform.localPosition;
			// Parks the foreground at y 800 before the fade, so ColorComplete can slide it down to
			// 0.
			pos.y = 800;
			Foreground.transform.localPosition = pos;
			iTween.ValueTo(gameObject,
			               iTween.Hash("from", new Color(0, 0, 0, 0),
			            			 "to", new Color(0, 0, 0, 0.4f),
			            			 "time", 0.3,
			            			 "onupdate", "ColorUpdate",
			            			 "oncomplete", "ColorComplete",
			            			 "easeType", iTween.EaseType.linear)
			           );
		}
	}
	
	public void ColorUpdate(Color color)
	{
		Background.color = color;
	}
	
	public void ColorComplete()
	{
		iTween.MoveTo(Foreground.gameObject,
		              iTween.Hash("y", 0,
		          				  "islocal", true,
		          				  "time", 0.5f,
		          				  "easeType", iTween.EaseType.easeOutBack,
		          				  "oncomplete", "ShowMenuComplete",
		          				  "oncompletetarget", gameObject)
		             );
	}
	
	public void ShowMenuComplete()
	{
		mPanelState = GUIPanelState.STAY_SHOW;
		
		OnPostShow();
	}
	
	public virtual void OnPreHide()
	{
		if (Foreground != null)
		{
			iTween.MoveTo(Foreground.gameObject,
			              iTween.Hash("y", 800,
			              			  "islocal", true,
			                          "time", 0.5f,
			                          "oncompletetarget", gameObject,
			                          "oncomplete", "CloseMenuComplete",
			                          "easeType", iTween.EaseType.easeInBack)
			              );
		}
	}
	
	public void CloseMenuComplete()
	{
		iTween.ValueTo(gameObject,
		               iTween.Hash("from", new Color(0, 0, 0, 0.4f),
		            			 "to", new Color(0, 0, 0, 0),
		            			 "time", 0.3,
		            			 "onupdate", "ColorUpdate",
		            			 "oncomplete", "CloseColorComplete",
		            			 "easeType", iTween.EaseType.linear)
		              );
	}
	
	/// <summary>
	/// Final hide step, reached after the 0.3 s fade-out; the state becomes STAY_HIDE only here, so
	/// Toggle stays blocked until then.
	/// </summary>
	public virtual void CloseColorComplete()
	{
		if (Background != null)
			Background.gameObject.active = false;
		OnPostHide();
		
		if (DeactiveOnHide)
			gameObject.SetActiveRecursively(false);
		
		mPanelState = GUIPanelState.STAY_HIDE;
	}
	
	public void Toggle()
	{
		// Only the two resting states respond, so a toggle during an animation is ignored.
		if (mPanelState == GUIPanelState.STAY_SHOW)
		{
			Hide();
		}
		else if (mPanelState == GUIPanelState.STAY_HIDE)
		{
			Show();
		}
	}
	
	public override void Update ()
	{
		// When false, base input handling is skipped entirely, so buttons and scrolls are ignored.
		if (InputActive)
		{
			base.Update ();
		}
	}


	public override void OnEscape ()
	{
		// IsClosed keeps repeated Escape presses from restarting the hide; Show clears it.
		if (!IsClosed)
		{
			IsClosed = true;
			Hide();
		}
	}
	
}
