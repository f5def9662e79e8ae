/*
 * Runs a three-page Minesweeper tutorial over the game: it marks the controller as in-tutorial,
 * disables the face buttons, and loops finger animations along two iTween paths until the player
 * advances. The pressed button's own name holds the page: "Next" is renamed "Next1", then "Start",
 * while step (0, 1, 2) tells the looping callbacks MoveFlag and ReMoveFlag when to stop. The last
 * press hands control back to the controller, records completion in PlayerPrefs and destroys the
 * panel.
 */
using UnityEngine;
using System.Collections;

public class GUIMineSweeperTutoPanel : GUIPanel {

	
	public exSpriteBorder Border;
	public exSpriteFont BorderText;
	public exSpriteBorder BorderButton;
	public exSprite BorderButtonBack;
	public GameObject Finger;
	public iTweenPath Path1;
	public iTweenPath Path2;
	public exSpriteFont Message;
	public MineSweeperController MineSweeperController;
	public GameObject Flag;
	public exSpriteFont ButtonText;
	
	/// <summary>
	/// Where the finger restarts each loop: Start takes its scene position, and page two switches
	/// it to the first node of Path2.
	/// </summary>
	Vector3 mFingerPos;
	Vector3 mFlagPos;
	
	/// <summary>
	/// 0 is the first page loop, 1 the flag-removal loop, 2 the final pointer; each loop callback
	/// exits once step has moved past its page.
	/// </summary>
	int step = 0;

	// Use this for initialization
	void Start () {
		MineSweeperController.IsTutorial = true;
		MineSweeperController.Face.DisableButtons();
		
		Message.text = GameString.GetString("MINESWEEPER_TUTO1");
		mFingerPos = Finger.transform.position;
		
		// A 3-second linear run along Path1 that calls MoveFlag when done, which begins the repeat
		// cycle.
		iTween.MoveTo(Finger.gameObject,
		              iTween.Hash("oncomplete", "MoveFlag",
		                          "oncompletetarget", gameObject,
		                          "path", this.Path1.nodes.ToArray(),
		                          "easetype", iTween.EaseType.linear,
		                          "time", 3)
		              );
		
	}
	
	IEnumerator MoveFlag() 
	{
		// Checked before and after the wait, because a Next press can raise step during the
		// 3-second pause; without the second check an old loop would restart its path over the new
		// page.
		if (step > 0)
			yield break;
		
		Finger.transform.Find("Finger").gameObject.active = false;
		yield return new WaitForSeconds(3.0f);
		
		if (step > 0)
			yield break;
		
		Finger.transform.position = mFingerPos;
		Finger.transform.Find("Finger").gameObject.active = true;
		iTween.MoveTo(Finger.gameObject,
		              iTween.Hash("oncomplete", "MoveFlag",
		                          "oncompletetarget", gameObject,
		                          "path", this.Path1.nodes.ToArray(),
		                          "easetype", iTween.EaseType.linear,
		                          "time", 3)
		              );
	}
	
	IEnumerator ReMoveFlag() 
	{
		// Same double check as MoveFlag, but for page two: it stops once step reaches 2.
		if (step > 1)
			yield break;
		
		Finger.transform.Find("Finger").gameObject.active = false;
		Flag.transform.localRotation = Quaternion.identity;
		FlagJump();
		yield return new WaitForSeconds(3.0f);
		
		if (step > 1)
			yield break;
		
		// FlagJump threw the flag away, so it is put back at mFlagPos and unrotated before the
		// next 1-second pass along Path2.
		Flag.transform.position = mFlagPos;
		Flag.transform.localRotation = Quaternion.identity;
		Finger.transform.position = mFingerPos;
		Finger.transform.Find("Finger").gameObject.active = true;
		iTween.MoveTo(Finger.gameObject,
		              iTween.Hash("oncomplete", "ReMoveFlag",
		                          "oncompletetarget", gameObject,
		                          "path", this.Path2.nodes.ToArray(),
		                          "easetype", iTween.EaseType.linear,
		                          "time", 1)
		              );
	}

	void UpdateColor(float color)
	{
		// Replaces only the alpha of each sprite and of both font gradient colors, keeping their
		// RGB; e.g. 0.5 leaves them all half transparent.
		Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, color);
		BorderText.topColor = new Color(BorderText.topColor.r, BorderText.topColor.g, BorderText.topColor.b, color);
		BorderText.botColor = new Color(BorderText.botColor.r, BorderText.botColor.g, BorderText.botColor.b, color);
		BorderButton.color = new Color(BorderButton.color.r, BorderButton.color.g, BorderButton.color.b, color);
		BorderButtonBack.color = new Color(BorderButtonBack.color.r, BorderButtonBack.color.g, BorderButtonBack.color.b, color);
	}

	public override void OnButtonPressed (Transform iTransform)
	{
		if (iTransform.name == "Next")
		{
			Message.text = GameString.GetString("MINESWEEPER_TUTO2");
			iTransform.name = "Next1";
			
			mFingerPos = Path2.nodes[0];
			Finger.transform.position = mFingerPos;
			
			// The flag's y differs by one unit depending on IsAdsremoved; x and z are the same
			// either way.
			if (PlayerController.sInstance.IsAdsremoved)
			{
				mFlagPos = new Vector3(-28, 79, -590);
			}
			else
			{
				mFlagPos = new Vector3(-28, 78, -590);
			}
			Flag.transform.position = mFlagPos;
			Flag.transform.parent = Finger.transform.parent;
			// The Path1 tween is stopped before the Path2 one starts, and step is raised so a
			// MoveFlag still waiting ends instead of restarting.
			iTween.Stop(Finger.gameObject);
			step = 1;
			Finger.transform.Find("Finger").gameObject.active = true;
			iTween.MoveTo(Finger.gameObject,
			              iTween.Hash("oncomplete", "ReMoveFlag",
			                          "oncompletetarget", gameObject,
			                          "path", this.Path2.nodes.ToArray(),
			                          "easetype", iTween.EaseType.linear,
			                          "time", 1)
			              );
		}
		else if (iTransform.name == "Next1")
		{
			iTransform.name = "Start";
			step = 2;
			iTween.Stop(Finger.gameObject);
			Destroy(Flag.gameObject);
			Finger.transform.Find("Finger").localRotation = Quaternion.identity;
			Finger.transform.Find("Finger").gameObject.active = true;
			// A 150-degree turn about z plus a scale of (-1, 1, 1) mirrors the finger into a new
			// pose at a fixed screen spot.
			Finger.transform.localRotation = Quaternion.AngleAxis(150.0f, Vector3.forward);
			Finger.transform.localScale = Vector3.left + Vector3.up + Vector3.forward;
			Finger.transform.position = new Vector3(-110, -200, -590);
			// Moves the inner finger to local y 30 and back every 0.5 s, endlessly, as a pointing
			// bob.
			iTween.MoveTo(Finger.transform.Find("Finger").gameObject,
			              iTween.Hash("y", 30,
			                          "time", 0.5,
			                          "looptype", iTween.LoopType.pingPong,
			                          "easetype", iTween.EaseType.linear,
			                          "islocal", true)
			              );
			Message.text = GameString.GetString("MINESWEEPER_TUTO3");
		}
		else if (iTransform.name == "Start")
		{
			MineSweeperController.Face.EnableButtons();
			MineSweeperController.StartGameFromTutorial();
			// Destroy takes effect at the end of the frame, so the two lines after it still run.
			Destroy(gameObject);
			MineSweeperController.IsTutorial = false;
			// Stored value 1 marks the tutorial as seen.
			PlayerPrefs.SetInt("MineSweeperTutorial", 1);
		}
	}
	
	void FlagJump()
	{
		// Three-point arc: push the flag 200 units toward negative z, hop right 40-99 and up
		// 40-59, then fall 800 units while drifting right 40-109 more (integer Random.Range
		// excludes its max).
		Vector3[] path = new Vector3[3];
		int xRatio = Random.Range(0, 2);
		
		path[0] = Flag.transform.position;
		path[0].z -= 200;
		Flag.transform.position = path[0];
		
		path[1] = path[0];
		path[1].x += Random.Range(40, 100);
		path[1].y += Random.Range(40, 60);
		
		path[2] = path[1];
		path[2].x += Random.Range(40, 110);
		path[2].y -= 800;
		
		// iTween RotateBy counts in full turns, so the flag spins five times over 2 s while its
		// flight lasts 1 s.
		iTween.RotateBy(Flag.gameObject, Vector3.forward * 5.0f, 2.0f);
		iTween.MoveTo(Flag.gameObject,
		              iTween.Hash("easetype", iTween.EaseType.linear,
		           			  "islocal", false,
		           			  "path", path,
		           			  "time", 1.0f)
		              );
	}

	/// <summary>
	/// Empty override: Escape does nothing here, unlike the base panel, which hides.
	/// </summary>
	public override void OnEscape ()
	{
	}
}
