/*
 * Drives the main-screen tutorial as a numbered sequence held in StateIndex, starting at 0. Each
 * Next press advances StateIndex and hides the finger and dialog. Some steps also spawn a cat that
 * walks in along RoomController's incoming path. ShowDialog then sets up the dialog, finger
 * pointer and background for the new step and loads its message text. Update keeps the finger or
 * the TutoCat marker attached to a moving cat in steps 4 and 8, and ToDestroy ends the tutorial by
 * re-enabling CatGenerator, setting PlayedOnce and removing the panel.
 */
using UnityEngine;
using System.Collections;

public class GUIMainTutoPanel : GUIPanel
{
    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    public static GUIMainTutoPanel sInstance = null;

	public GameObject	Finger;
	public exSpriteFont	Message;
	public GameObject	Dialog;
	public GameObject	DialogImage;
	public GameObject	ButtonNext;
	/// <summary>
	/// Current tutorial step; ShowDialog reads Sizes[StateIndex] and the message key
	/// MAIN_TUTO_(StateIndex+1) from it, so both tables must cover every step that gets a dialog.
	/// </summary>
	public int			StateIndex = 0;
	/// <summary>
	/// Indexed by StateIndex for every step except 8, which returns before the lookup.
	/// </summary>
	public DialogSize[]	Sizes;
	/// <summary>
	/// Only entries 0 and 3 are read, for steps 2 and 3.
	/// </summary>
	public Vector3[]	FingerPositions;
	public GameObject	TutoGame;
	public GameObject	TutoCat;

	/// <summary>
	/// The cat spawned at step 8; Update moves TutoCat along with it.
	/// </summary>
	private GameObject	mAmericanShort;

	private void	Awake()
	{
		sInstance = this;
	}

	// Use this for initialization
	private void	Start()
	{
		Finger.gameObject.active = false;
		Message.text = GameString.GetString( "MAIN_TUTO_1" );
		Dialog.SetActiveRecursively( false );
		// StateIndex is still 0 here, so the first dialog is laid out from Sizes[0].
		ShowDialog();
	}

	// Update is called once per frame
	private void	Update()
	{
		base.Update();
		if( this.StateIndex == 4 )
		{
			// Keeps the pointer 100 units below the first cat as it moves; that cat was spawned at
			// step 1.
			Finger.transform.position = CatGenerator.sInstance.CatList[ 0 ].transform.position + Vector3.down * 100.0f;
		}
		if( this.StateIndex == 8 )
		{
			// Nothing to follow until Next has spawned the step-8 cat.
			if( this.mAmericanShort == null )
			{
				return;
			}
			// TutoCat follows the cat one unit toward the camera while the cat is below
			// MaxYPosition, and is hidden once it reaches or passes that height.
			if( this.mAmericanShort.transform.position.y < RoomController.sInstance.MaxYPosition )
			{
				if( this.TutoCat.active == false )
				{
					this.TutoCat.active = true;
				}
				this.TutoCat.transform.position = this.mAmericanShort.transform.position + Vector3.back;
			}
			else
			{
				this.TutoCat.active = false;
			}
		}
	}

	/// <summary>
	/// Ends the tutorial: CatGenerator is enabled, PlayedOnce is set, and the singleton is cleared
	/// before the object is destroyed.
	/// </summary>
	public void	ToDestroy()
	{
		CatGenerator.sInstance.enabled = true;
		PlayerController.sInstance.PlayedOnce = true;
        sInstance = null;
        GameObject.Destroy( gameObject );
	}

	public override void OnButtonPressed( Transform iTransform )
	{
		if( iTransform.name == "Next" )
		{
			// The step is advanced first, so every branch below tests the new step; finger and
			// dialog stay hidden until ShowDialog or the delayed coroutine brings them back.
			++StateIndex;
			this.Finger.SetActiveRecursively( false );
			this.Dialog.SetActiveRecursively( false );
			if( this.StateIndex == 8 )
			{
				CatGenerator.sInstance.GenerateCat( 2 );
				// Reads the last entry of CatList after GenerateCat( 2 ) and treats it as the
				// step-8 cat.
				CatController cc = CatGenerator.sInstance.CatList[ CatGenerator.sInstance.CatList.Count - 1 ];
				cc.gameObject.SetActiveRecursively( true );
				cc.Alertness = 20;
				iTweenPath	path = RoomController.GetIncomingPath();
				cc.transform.position = path.nodes[ 0 ];
				cc.Incoming( path );
				this.mAmericanShort = cc.transform.gameObject;
				PlayerController.sInstance.CatHistoryList.Add( cc.SerialID );
				ShowDialog();
				// Returning here skips the StateIndex >= 5 branch, so ShowDialog runs only once
				// for this step.
				return;
			}
			else if( this.StateIndex == 1 )
			{
				CatGenerator.sInstance.GenerateCat( 0 );
				CatController cc = CatGenerator.sInstance.CatList[ 0 ];
				cc.Alertness = 20;
				cc.gameObject.SetActiveRecursively( true );
				iTweenPath	path = RoomController.GetIncomingPath();
				cc.transform.position = path.nodes[ 0 ];
				cc.Incoming( path );
				// Only a cat not yet flagged in NewCatList is flagged and gets the new-cat marker
				// at its IconLocator.
				if( PlayerController.sInstance.NewCatList[ cc.SerialID ] == false )
				{
					PlayerController.sInstance.NewCatList[ cc.SerialID ] = true;
					CatGenerator.GenerateNew( cc.IconLocator.transform );
				}
				PlayerController.sInstance.CatHistoryList.Add( cc.SerialID );
				ShowDialog();
			}
			// Step 2 shows its dialog after a 3 second wait; for steps 3 and 4 this handler shows
			// nothing.
			if( this.StateIndex == 2 )
			{
				this.StartCoroutine( this.ShowDialog( 3.0f ) );
			}
			if( this.StateIndex >= 5 )
			{
				ShowDialog();
			}
		}
		else if( iTransform.name == "Start" )
		{
		}
	}

	private IEnumerator ShowDialog( float wait )
	{
		yield return new WaitForSeconds( wait );
		ShowDialog();
	}

	public void	ShowDialog()
	{
		// Every call starts from the same state, with the dialog on and image, finger, background,
		// TutoCat and TutoGame off; the checks below turn on only what the current step uses.
		Dialog.SetActiveRecursively( true );
		DialogImage.active = false;
		Finger.active = false;
		Background.gameObject.active = false;
		this.TutoCat.active = false;
		this.TutoGame.SetActiveRecursively( false );
		if( StateIndex == 1 )
		{
			DialogImage.active = true;
		}
		if( StateIndex == 2 )
		{
			Finger.active = true;
			// Stops any finger tween that is still running before the bob restarts, so the loops
			// do not stack.
			iTween.Stop( Finger );
			Finger.transform.localPosition = FingerPositions[ 0 ];
			iTween.MoveBy( Finger, iTween.Hash( "amount", Vector3.up * 50.0f, "time", 0.5f,  "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
		}
		if( StateIndex == 3 )
		{
			Finger.active = true;
			Finger.transform.localPosition = FingerPositions[ 3 ];
			Finger.transform.rotation = Quaternion.identity;
			iTween.MoveBy( Finger, iTween.Hash( "amount", Vector3.up * 50.0f, "time", 0.5f,  "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
		}
		if( StateIndex == 6 )
		{
			Background.gameObject.active = true;
			Vector3 pos = Background.transform.position;
			// Steps 6 and 7 show Background at fixed heights, y 160 and y -88.
			pos.y = 160.0f;
			Background.transform.position = pos;
		}
		if( StateIndex == 7 )
		{
			Background.gameObject.active = true;
			Vector3 pos = Background.transform.position;
			pos.y = -88.0f;
			Background.transform.position = pos;
		}
		if( StateIndex == 8 )
		{
			try
			{
				// PlayedOnce is true only for the ReceivedWebDate call and is set back to false
				// afterwards, even if that call throws.
				PlayerController.sInstance.PlayedOnce = true;
				GUIPanelManager.sInstance.transform.GetComponent< LoginController >().ReceivedWebDate( System.DateTime.Now );
			}
			finally
			{
				PlayerController.sInstance.PlayedOnce = false;
			}
			// Step 8 replaces the dialog with TutoGame and TutoCat, and returns before any message
			// text is set.
			this.Dialog.SetActiveRecursively( false );
			this.TutoGame.SetActiveRecursively( true );
			this.TutoCat.active = true;
			iTween.PunchScale( this.TutoGame, iTween.Hash( "amount", Vector3.up * 0.02f, "delay", 2.0f, "time", 0.2f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInQuad ) );
			return;
		}
		else
		{
			DialogSize size = this.Sizes[ StateIndex ];
			// The dialog starts at y 1400 and slides to size.Position over 0.8 s with an
			// overshooting ease.
			Dialog.transform.position = Vector3.up * 1400.0f;
	        Dialog.GetComponent< exSpriteBorder >().height = size.Height;
			Vector3 p = ButtonNext.transform.localPosition;
			p.y = size.ButtonYPosition;
			ButtonNext.transform.localPosition = p;
			ButtonNext.active = size.ButtonEnabled;
			p = Message.transform.localPosition;
			p.y = size.MessageYPosition;
			Message.transform.localPosition = p;
	        iTween.MoveTo( Dialog, iTween.Hash( "position", size.Position, 
			                                   "time", 0.8f,
			                                   "easetype", iTween.EaseType.easeOutBack ) );
		}

		// Message keys are 1-based: StateIndex 2 loads MAIN_TUTO_3.
		Message.text = GameString.GetString( "MAIN_TUTO_" + ( StateIndex + 1 ) );
	}

	public override void OnEscape()
	{
	}
}
