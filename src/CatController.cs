using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

/// <summary>
/// Needs a BoneAnimation component on the same GameObject, because Awake fetches it and uses it
/// without a null check.
/// </summary>
public class CatController : TextureFunctionMonoBehaviour {
	public BoneAnimation mBoneAnimation;
	public int SerialID;
	public Vector3 mPosition;
	public float CatSize = 0.1f;
	/// <summary>
	/// When true, Start fills animationKeyList, SM_Complete cycles through it, and Update,
	/// AdjustZIndex and EventCalled do nothing.
	/// </summary>
	public bool IsTest = true;
	public float Speed = 1f;
	/// <summary>
	/// Counts down by one per WalkAround call and per play started; WalkAround sends the cat out
	/// when the count reaches 0, and OnTriggerEnter does so once it is below 0.
	/// </summary>
	public int Alertness = 5;
	public bool IsEngaged;
	public bool IsTower;
	public bool IsChair;
	public bool IsBed;
	public bool IsPlaying;
	public bool IsJumping;
	public bool IsCalling;
	public bool IsHideBodyPattern = false;
	public bool IsHideUnderpart = false;
	public bool IsTrunkPattern = false;
	public bool IsSpecifiedFaceColor = false;
	public bool IsChangeNose = false;
	public bool IsMike = false;
	public Color CatBodyColor;
	public Color CatBodyPatternColor;
	public Color CatFootColor;
	public Color CatMousePatternColor;
	public Color CatUnderpartColor;
	public Color CatEarColor;
	public Color CatTrunkPatternColor;
	public Color CatSpecifiedFaceColor;
	public Color CatSpecifiedFacePatternColor;
	/// <summary>
	/// Applied last in Awake, so a bone listed here keeps this colour over any earlier colour for
	/// the same bone; the array must not be null, or the foreach throws.
	/// </summary>
	public CatBodyPatternDef[] partColors;
	/// <summary>
	/// IsMike code reads entries 0 and 1, so it needs at least two colours.
	/// </summary>
	public Color[] ExtraColors;
	public string[] BodyPatternKeyList = new string[] {"pattern_1","pattern_2","pattern_3","pattern_4","pattern_5","pattern_6","pattern_7","pattern_8","pattern_9","pattern_10","pattern_body"};
	public string[] BodyTrunkPatternKeyList = new string[] {"pattern_color_1","pattern_color_2","pattern_color_3","pattern_color_4","pattern_color_5","pattern_color_6","pattern_color_7"};
	/// <summary>
	/// Name of the action in progress; coroutines compare against it to detect they were
	/// superseded, and other cats read it (for example "Incoming") to decide what they may do.
	/// </summary>
	public string SM_ActionName;
	public int MaxFriendship;
	public Vector3 Direction;
	/// <summary>
	/// Child object whose first child is the current emotion icon (heart or Zzz); ClearEmotionIcon
	/// and Resume destroy that child.
	/// </summary>
	public GameObject IconLocator;
	public List<string> animationKeyList = new List<string>();
	/// <summary>
	/// Position in animationKeyList for the next test animation; wraps to 0 at the list's end.
	/// </summary>
	int animationIndex;
	/// <summary>
	/// Number of extra eat animations already played in the current eat session.
	/// </summary>
	int eatCount;
	/// <summary>
	/// Kept by Incoming so Resume can place the cat at the path's last node.
	/// </summary>
	private iTweenPath mIncomingPath;
	/// <summary>
	/// Last position seen by AdjustZIndex, used to detect horizontal movement and turn the cat.
	/// </summary>
	private Vector3 mPreviousPosition;
	
	public void Awake () {
		// Removes any iTween left on the object so no earlier movement keeps running or fires
		// SM_Complete.
		if (this.GetComponent<iTween>() != null) {
			Destroy(this.GetComponent<iTween>());
		}
		
		AdjustZIndex();
		
		mBoneAnimation = GetComponent<BoneAnimation>();
		// EventCalled receives the animation's user triggers and plays the call sounds.
		mBoneAnimation.RegisterUserTriggerDelegate( new UserTriggerDelegate(EventCalled) );
		// The icon anchor sits 800 local units above the cat and moves with it as a child.
		IconLocator = (GameObject) Instantiate(Resources.Load("Prefab/Empty"));
		IconLocator.transform.parent = this.transform;
		IconLocator.transform.localPosition = new Vector3(0, 800, 0);
		
		int SelectIndex = 2;
		// Colour order matters: later calls on the same bone win. For example, with IsTrunkPattern
		// set, pattern_color_1 first gets CatMousePatternColor, then CatTrunkPatternColor, and
		// pattern_color_2 then gets CatUnderpartColor or is hidden.
		mBoneAnimation.SetBoneColor("body",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("head",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("ear_b",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("ear_f",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("arm_f_1",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("arm_f_2",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("arm_b_1",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("arm_b_2",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("leg_f_1",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("leg_f_2",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("leg_b_1",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("leg_b_2",CatBodyColor,1f);		
		mBoneAnimation.SetBoneColor("tail",CatBodyColor,1f);
		
		mBoneAnimation.SetBoneColor("arm_f_3",CatFootColor,1f);
		mBoneAnimation.SetBoneColor("arm_b_3",CatFootColor,1f);
		mBoneAnimation.SetBoneColor("leg_f_3",CatFootColor,1f);
		mBoneAnimation.SetBoneColor("leg_b_3",CatFootColor,1f);
		
		mBoneAnimation.SetBoneColor("pattern_color_1",CatMousePatternColor,1f);

		mBoneAnimation.SetBoneColor("ear_inner",CatEarColor,1f);
		mBoneAnimation.SetBoneColor("ear_b_inner",CatEarColor,1f);
		
		// The list includes "pattern_body", so hiding the body pattern hides that bone too.
		if (IsHideBodyPattern) {
			foreach(string PatternKey in BodyPatternKeyList) {
				mBoneAnimation.HideBone(PatternKey, true);
			}
		} else {
			foreach(string PatternKey in BodyPatternKeyList) {
				mBoneAnimation.SetBoneColor(PatternKey,CatBodyPatternColor,1f);
			}
		}
		if (IsTrunkPattern) {
			foreach(string PatternKey in BodyTrunkPatternKeyList) {
				mBoneAnimation.SetBoneColor(PatternKey,CatTrunkPatternColor,1f);
			}						
		}
		// Overrides the CatBodyColor given to "head" above.
		if (IsSpecifiedFaceColor) {
			mBoneAnimation.SetBoneColor("head",CatSpecifiedFaceColor,1f);	
		}
		
		// SelectIndex starts at 2, so the nose uses textureSearchReplaceList entries 3 and 4, and
		// the list needs at least five entries.
		if (IsChangeNose) {
			SelectIndex++;
			mBoneAnimation.ReplaceBoneTexture("nose", textureSearchReplaceList[SelectIndex]);
			SelectIndex++;
			mBoneAnimation.ReplaceBoneTexture("nose", textureSearchReplaceList[SelectIndex]);
			SelectIndex++;
		}
		
		if (IsHideUnderpart) {
			mBoneAnimation.HideBone("pattern_color_2", true);
		} else {
			mBoneAnimation.SetBoneColor("pattern_color_2",CatUnderpartColor,1f);
		}
		
		SetEyeTextures();

		// Runs last so per-part colours override everything set above.
		foreach(CatBodyPatternDef ColorDef in partColors) {
			mBoneAnimation.SetBoneColor(ColorDef.partName, ColorDef.partColor, 1f);
		}
	}
	
	public void Start() {
		AdjustZIndex();
		renderer.enabled = true;
		// Test mode starts with sit_call_short capped at 3 seconds; SM_Complete then plays the
		// list from index 0, so the cycle repeats every five animations.
		if (IsTest) {
			animationKeyList.Add("sit_call_short");
			animationKeyList.Add("sit_movehand");
			animationKeyList.Add("strech");
			animationKeyList.Add("play1");
			animationKeyList.Add("play2");
			SM_PlayBoneAnimation("sit_call_short", "TestFront", 3f);
		}
	}
	
	public void SetEyeTextures() {
		// Entries 0 to 2 are read, so fewer than three entries leaves the eye textures unchanged.
		if (textureSearchReplaceCount>=3) {
			mBoneAnimation.ReplaceBoneTexture("eye_1", textureSearchReplaceList[0]);
			mBoneAnimation.ReplaceBoneTexture("eye_1", textureSearchReplaceList[1]);
			mBoneAnimation.ReplaceBoneTexture("eye_2", textureSearchReplaceList[2]);
			mBoneAnimation.ReplaceBoneTexture("eye_2", textureSearchReplaceList[1]);
		}
	}
	
	/// <summary>
	/// The coroutine sets SM_ActionName to ActionName even when it is null, and it does so
	/// immediately, since StartCoroutine runs up to the first yield.
	/// </summary>
	public void SM_PlayBoneAnimation(string AnimationName, string ActionName) {
		if (ActionName!=null) {
			SM_ActionName = ActionName;
		}
		StartCoroutine(IE_SM_PlayBoneAnimation(AnimationName, ActionName));
	}
	
	
	public void SM_PlayBoneAnimation(string AnimationName, string ActionName, float WaitTime) {
		SM_ActionName = ActionName;
		StartCoroutine(IE_SM_PlayBoneAnimation(AnimationName, ActionName, WaitTime));
	}
	
	/// <summary>
	/// Polls once per frame and calls SM_Complete when the animation stops playing. It exits
	/// silently once another action has replaced SM_ActionName, which happens with a null name (for
	/// example "walk" in WalkAround) as soon as SM_MoveTo sets its own name.
	/// </summary>
	public IEnumerator IE_SM_PlayBoneAnimation(string AnimationName, string ActionName) {
		mBoneAnimation.Stop();
		mBoneAnimation.Play(AnimationName);
		SM_ActionName = ActionName;
		do {
			if (ActionName!=SM_ActionName) {
				yield break;	
			}
			yield return null;
		}while (mBoneAnimation.isPlaying);
		SM_Complete(ActionName);
	}
	
	/// <summary>
	/// Ends at whichever comes first, the animation stopping or WaitTime seconds passing. For
	/// example, a looping sleep started with WaitTime 15 completes after about 15 seconds.
	/// </summary>
	public IEnumerator IE_SM_PlayBoneAnimation(string AnimationName, string ActionName, float WaitTime) {
		mBoneAnimation.Stop();
		mBoneAnimation.Play(AnimationName);
		SM_ActionName = ActionName;
		float aTime = Time.time;
		
		do {
			if (ActionName!=SM_ActionName) {
				yield break;	
			}
			
			if (Time.time - aTime > WaitTime) {
				SM_Complete(ActionName);
				yield break;
			}
			yield return null;
		}while (mBoneAnimation.isPlaying);
		
		SM_Complete(ActionName);
		
	}
	
	/// <summary>
	/// Completes with "Wait", which SM_Complete's switch treats as the default case; nextActionName
	/// is not read.
	/// </summary>
	private IEnumerator IE_SM_Wait(string nextActionName, float waitTime)
	{
	    yield return new WaitForSeconds(waitTime);
		SM_Complete("Wait");
   	}
	
	/// <summary>
	/// Follows every node of the path; SM_Complete(ActionName) is called through iTween's
	/// oncomplete when the move ends.
	/// </summary>
	public void SM_MoveTo(string ActionName, float Duration, iTweenPath path) {
		SM_ActionName = ActionName;
		IE_SM_MoveTo(ActionName, Duration, path.nodes.ToArray());
	}
	
	public void SM_MoveTo(string ActionName, float Duration, Vector3 target) {
		SM_ActionName = ActionName;
		IE_SM_MoveTo(ActionName, Duration, target);
	}
	
	/// <summary>
	/// Returns true with probability about percent; 0.7 gives true about 70% of the time, and 1 or
	/// more always gives true.
	/// </summary>
	public bool SM_Percent(float percent) {
		if (UnityEngine.Random.Range(0f, 1f)<=percent) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Linear easing keeps speed constant, so Duration alone decides how fast the path is walked;
	/// the node z values are used as they are.
	/// </summary>
	private void IE_SM_MoveTo(string ActionName, float Duration, Vector3[] path) {
        iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "time", Duration, "oncomplete", "SM_Complete", "easetype", iTween.EaseType.linear, "oncompleteparams", ActionName));
	}
	private void IE_SM_MoveTo(string ActionName, float Duration, Vector3 target) {
		// Only the single-target move sets z from Utils.CalcZIndex before starting.
		target.z = Utils.CalcZIndex(target);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", target, "time", Duration, "oncomplete", "SM_Complete", "easetype", iTween.EaseType.linear, "oncompleteparams", ActionName));
	}
	
	/// <summary>
	/// Stops the animation, every coroutine of this behaviour (including pending EatStart,
	/// MatatabiStart and timed waits) and any iTween move, so none of them calls SM_Complete.
	/// SM_ActionName is left unchanged.
	/// </summary>
	private void SM_Cancel() {
		mBoneAnimation.Stop();
		StopAllCoroutines();
		iTween.Stop(this.gameObject);
	}
	
	public void Sleep() {
		SM_PlayBoneAnimation("sleep", "Sleep", UnityEngine.Random.Range(10f, 20f));
	}
	
	/// <summary>
	/// The walk animation and the move share the name "Incoming", so either one finishing calls
	/// SM_Complete("Incoming"). The integer Random.Range gives 10, 11 or 12 seconds.
	/// </summary>
	public void Incoming (iTweenPath aPath) {
		SM_PlayBoneAnimation("walk", "Incoming");
		SM_MoveTo("Incoming", UnityEngine.Random.Range(10,13), aPath);
		mIncomingPath = aPath;
	}

	public void Outgoing () {
		// While any cat, this one included, is still coming in, the call does nothing and the cat
		// stays.
		foreach (CatController aCatEntry in CatGenerator.sInstance.CatList) {
			if (aCatEntry.SM_ActionName == "Incoming") {
				return;
			}
		}
		
		iTweenPath aSelectedPath = null;
		// Only paths whose first node is within 1000 units of the cat can be chosen. At least one
		// must be that close, or aSelectedPath stays null when it is passed to SM_MoveTo.
		float DistanceValue = 1000f;
		
		foreach (iTweenPath aPathEntry in RoomController.sInstance.OutgoingPathList) {
			float aThisValue = Vector3.Distance(aPathEntry.nodes[0], this.transform.position);
			if (aThisValue<DistanceValue) {
				DistanceValue = aThisValue;
				aSelectedPath = aPathEntry;
			}
		}
		
		// Clears the room-spot flags so the spots become free for other cats.
		IsTower = false;
		IsBed = false;
		IsChair = false;
		IsJumping = false;
		SM_PlayBoneAnimation("walk", "Outgoing");
		SM_MoveTo("Outgoing", UnityEngine.Random.Range(6f,10f), aSelectedPath);
	}
	
	public void WalkAround(float Range) {
		// The null name is replaced by "Walk" a moment later in SM_MoveTo, so only the movement's
		// completion advances the state.
		SM_PlayBoneAnimation("walk", null);
		Vector3 aTarget = Vector3.zero;
		
		bool DidTargetFound = true;
		
		// A cat right of x = 0 steps left and one left of it steps right. For example, with Range
		// 100 it moves 50 to 100 units sideways and up to 50 units up or down.
		if (this.transform.position.x>0) {
			aTarget = this.transform.position + Vector3.left * UnityEngine.Random.Range(Range/2f,Range) + Vector3.up * UnityEngine.Random.Range(Range/-2f,Range/2f);
		} else {
			aTarget = this.transform.position + Vector3.right * UnityEngine.Random.Range(Range/2f,Range) + Vector3.up * UnityEngine.Random.Range(Range/-2f,Range/2f);
		}
		foreach (CatController aCatInstance in CatGenerator.sInstance.CatList) {
			if (Vector3.Distance(aCatInstance.transform.position, aTarget)<100) {
				DidTargetFound = false;
				break;
			}
		}

		// With the default of 5, the first four calls walk (4 down to 1) and the fifth reaches 0
		// and leaves, unless a cat is incoming.
		Alertness = Alertness - 1;
		// While another cat is coming in, Outgoing would not start, so the cat walks on.
		if (Alertness>0 || CatGenerator.sInstance.CatList.Exists(aCat => aCat.SM_ActionName == "Incoming")) {

			// Only y is clamped to the room band; x may go past the room edges.
			aTarget.y = Mathf.Clamp(aTarget.y, RoomController.sInstance.MinYPosition, RoomController.sInstance.MaxYPosition);

			SM_MoveTo("Walk", UnityEngine.Random.Range(1f, 2f), aTarget);
		} else {
			this.Outgoing();
		}
	}
	
	/// <summary>
	/// Returns true only when play actually starts; a refusal may still show a friendship heart.
	/// </summary>
	public bool PlayStart(Collider otherObject) {

		if ((IsTower == true) || (IsChair == true) || (IsBed == true)) {
			return false;
		}

		// One play session at a time across all cats.
		foreach (CatController aCatInstance in CatGenerator.sInstance.CatList) {
			if ((aCatInstance.IsPlaying == true)) {
				return false;
			}
		}
		
		// A calling or sitting cat shows its friendship as a heart instead of playing. For
		// example, 30 of MaxFriendship 100 gives 0.3.
		if ((IsCalling == true) || (SM_ActionName == "SitMoveHand") || (SM_ActionName == "StandSit") || (SM_ActionName == "SitCall") || (SM_ActionName == "Strech")) {
			
			if (IsEngaged == false) {
				GameObject aHeart = CatGenerator.GenerateHeart(IconLocator.transform);
				int FriendshipValue = PlayerController.sInstance.FirendShipList[SerialID];
				
				float aValue = (float)FriendshipValue/(float)MaxFriendship;
				aHeart.GetComponent<CatHeart>().SetFromValue(aValue);
			}
			
			return false;
		}
		
		// Cancel comes before the item coroutines start, because StopAllCoroutines would otherwise
		// kill EatStart or MatatabiStart.
		SM_Cancel();
		IsPlaying = true;
		ItemController.sInstance.PlayStart(this, otherObject);
		
		if (PlayerController.sInstance.SelectedItemIndex == 3) {
			StartCoroutine(EatStart());
		}
		else if (PlayerController.sInstance.SelectedItemIndex == 1) {
			SM_PlayBoneAnimation("play2","Play");
			SoundController.PlaySE(SEClips.ITEM_BALL);
		} else if (PlayerController.sInstance.SelectedItemIndex == 4) {
			StartCoroutine(MatatabiStart());
		}
		else if (PlayerController.sInstance.SelectedItemIndex == 2) {
			SM_PlayBoneAnimation("play1","Play");
			SoundController.PlaySE(SEClips.ITEM_BIRD);
		} else {
			SM_PlayBoneAnimation("play1","Play");
			SoundController.PlaySE(SEClips.ITEM_JARASHI);
		}
		
		// Each play brings the cat closer to leaving.
		Alertness--;
		return true;
	}
	
	/// <summary>
	/// Waits one second before the first eat animation; the "Eat" completion then goes through
	/// EatFinished.
	/// </summary>
	private IEnumerator EatStart() {
		yield return new WaitForSeconds(1f);
		SM_PlayBoneAnimation("eat","Eat");
		SoundController.PlaySE(SEClips.ITEM_KARIKARI);
	}
	
	private IEnumerator MatatabiStart() {
		// The stand_sit with a null name has no completion of its own; matatabi replaces it after
		// one second.
		SM_PlayBoneAnimation("stand_sit",null);
		yield return new WaitForSeconds(1f);
		SM_PlayBoneAnimation("matatabi","Play");
		SoundController.PlaySE(SEClips.ITEM_MATATABI);
	}
	
	public void PlayFinished() {
		ItemController.sInstance.PlayFinished();
	}
	
	/// <summary>
	/// Plays eat once more (two eats in all), then resets the counter, ends play and stands up.
	/// </summary>
	public void EatFinished() {
		
		if (eatCount < 1) {
			SM_PlayBoneAnimation("eat","Eat");
			SoundController.PlaySE(SEClips.ITEM_KARIKARI);
			eatCount++;
			
		} else {
			IsPlaying = false;
			eatCount = 0;
			SM_PlayBoneAnimation("stand_sit","StandSit");			
		}

	}
	
	public void Pause() {
		SM_Cancel();
	}
	
	/// <summary>
	/// A cat that was leaving is destroyed at once instead of resuming.
	/// </summary>
	public void Resume() {
		IsPlaying = false;
		if (SM_ActionName == "Outgoing") {
			CatGenerator.DestroyCat(this);
			return;
		}

		this.ClearEmotionIcon();
		
		if (SM_ActionName == "Incoming") {
			// An incoming cat is placed at the end of its entry path and starts wandering.
			transform.position = mIncomingPath.nodes[mIncomingPath.nodeCount-1];
			WalkAround(50);
		} else {
			
			if (IconLocator.transform.GetChildCount()>0) {
				Destroy(IconLocator.transform.GetChild(0).gameObject);
			}
			
			// A cat on a spot is snapped to the spot path's last node and sleeps 5 to 10 seconds;
			// the flags are checked in the order tower, chair, bed.
			if (IsTower) {
				transform.position = RoomController.sInstance.PathTower.nodes[RoomController.sInstance.PathTower.nodes.Count-1];
				SM_PlayBoneAnimation("sleep","SleepAfterJump", UnityEngine.Random.Range(5f, 10f));
			} else if(IsChair) {
				transform.position = RoomController.sInstance.PathChair.nodes[RoomController.sInstance.PathChair.nodes.Count-1];
				SM_PlayBoneAnimation("sleep","SleepInChair", UnityEngine.Random.Range(5f, 10f));
				
			} else if(IsBed) {
				transform.position = RoomController.sInstance.PathBed.nodes[RoomController.sInstance.PathBed.nodes.Count-1];
				SM_PlayBoneAnimation("sleep","SleepInBed", UnityEngine.Random.Range(5f, 10f));
				
			}else{
				WalkAround(50);
			}
		}
	}
	
	/// <summary>
	/// The flag is set before moving, so other cats see the tower as taken at once. Completion with
	/// "ToTower" starts the jump chain in SM_Complete.
	/// </summary>
	public bool ToTower() {
		foreach (CatController aCatInstance in CatGenerator.sInstance.CatList) {
			if (aCatInstance.IsTower) {
				return false;
			}
		}
		IsTower = true;
		SM_PlayBoneAnimation("walk", "ToTower");
		SM_MoveTo("ToTower", 3f, RoomController.sInstance.PathTower.nodes[0]);	
		return true;
	}
	
	/// <summary>
	/// Same scheme as ToTower, with a one-second walk to the chair path's first node.
	/// </summary>
	public bool ToChair() {
		foreach (CatController aCatInstance in CatGenerator.sInstance.CatList) {
			if (aCatInstance.IsChair) {
				return false;
			}
		}
		IsChair = true;
		SM_PlayBoneAnimation("walk", "ToChair");
		SM_MoveTo("ToChair", 1f, RoomController.sInstance.PathChair.nodes[0]);	
		return true;
	}
	
	/// <summary>
	/// Same scheme as ToTower, with the bed path.
	/// </summary>
	public bool ToBed() {
		foreach (CatController aCatInstance in CatGenerator.sInstance.CatList) {
			if (aCatInstance.IsBed) {
				return false;
			}
		}
		IsBed = true;
		SM_PlayBoneAnimation("walk", "ToBed");
		SM_MoveTo("ToBed", 3f, RoomController.sInstance.PathBed.nodes[0]);	
		return true;
	}
	
	/// <summary>
	/// Central transition table: actionName is the name of the action that just ended, and every
	/// branch starts the next action.
	/// </summary>
	public void SM_Complete(string actionName) {
		
		// Test mode ignores actionName. It plays animationKeyList[animationIndex] for at most 3
		// seconds; with five keys the index runs 0 to 4 and wraps.
		if (IsTest) {
			
			SM_PlayBoneAnimation(animationKeyList[animationIndex], "Test", 3f);
			
			if (IsMike) {
				if (animationIndex>=2) {
					mBoneAnimation.SetBoneColor("pattern_1", ExtraColors[0], 1f);
				} else {
					mBoneAnimation.SetBoneColor("pattern_1", Color.white, 0.5f);
				}
			}
			animationIndex++;
			
			if (animationKeyList.Count == animationIndex) {
				animationIndex = 0;
			}
			return;
		}
			
			// Before the player has played once, cat 0 loops between sit_sideface (about 70%) and
			// sit_movehand. Each of these ends here again, unless the cat is engaged or playing.
			if ((PlayerController.sInstance.PlayedOnce == false) && (SerialID == 0) && (SM_ActionName != "Play") && (IsEngaged == false)) {
				if (SM_Percent(0.7f)) {
					SM_PlayBoneAnimation("sit_sideface","SitSideFace",3f);
				} else {
					SM_PlayBoneAnimation("sit_movehand","SitMoveHand");
				}
			} else {
			
			switch (actionName) {
			case "Incoming" : {
					WalkAround(200);
					break;
				}
			case "ToTower" : {
					SM_PlayBoneAnimation("jump_start","JumpStart");
					break;
				}
			// The jump itself follows PathTower in 0.6 seconds; IsJumping blocks collisions and
			// lowers depth in AdjustZIndex.
			case "JumpStart" : {
					SM_MoveTo("JumpThick",0.6f,RoomController.sInstance.PathTower);
					IsJumping = true;
					break;
				}
				
			case "JumpThick" : {
					SM_PlayBoneAnimation("jump_end","JumpEnd");
					break;
				}
			case "JumpEnd" : {
					SM_PlayBoneAnimation("sleep","SleepAfterJump", UnityEngine.Random.Range(10f, 30f));
					break;
				}
			case "SleepAfterJump" : {
					SM_PlayBoneAnimation("jump_start","FallStart");
					break;
				}
			case "FallStart" : {
					SM_MoveTo("FallThick",0.4f, RoomController.sInstance.PathTowerOut);
					break;
				}
			
			case "FallThick" : {
					SM_PlayBoneAnimation("jump_end","FallEnd");
					break;
				}
			// The exit path is chosen from the spot flags before they are cleared; the clearing
			// must stay after this choice. The chair is checked before the tower.
			case "FallEnd" : {
					
					if (IsChair) {
						SM_PlayBoneAnimation("walk", null);
						SM_MoveTo("AfterWalk", 2f, RoomController.sInstance.PathChairOutAfter);
						
					} else if (IsTower) {
						SM_PlayBoneAnimation("walk", null);
						SM_MoveTo("AfterWalk", 2f, RoomController.sInstance.PathTowerOutAfter);
						
					} else if (IsBed) {
						SM_PlayBoneAnimation("walk", null);
						SM_MoveTo("AfterWalk", 2f, RoomController.sInstance.PathBedOutAfter);
						
					} else{
						WalkAround(50);
					}
					
					IsTower = false;
					IsChair = false;
					IsBed = false;
					IsJumping = false;

					break;
				}
				
			case "AfterWalk" : {
					WalkAround(100);
					break;
				}
			case "ToChair" : {
					SM_PlayBoneAnimation("jump_start","ToChairStart");
					IsJumping = true;
					break;
				}
			case "ToChairStart" : {
					// Faces right for the hop onto the chair; AdjustZIndex also forces this while
					// the action is "ToChairStart".
					SM_MoveTo("ToChairThick",0.3f, RoomController.sInstance.PathChair);
					mSetDirection(Vector3.right);
					break;
				}
			case "ToChairThick" : {
					SM_PlayBoneAnimation("jump_end","ToChairEnd");
					break;
				}
			case "ToChairEnd" : {
					SM_PlayBoneAnimation("sleep","SleepInChair", UnityEngine.Random.Range(10f, 30f));
					break;
				}
			case "SleepInChair" : {
					SM_PlayBoneAnimation("jump_start","FromChairStart");
					this.ClearEmotionIcon();
					break;
				}
				
			case "FromChairStart" : {
					SM_MoveTo("FromChairThick",0.3f, RoomController.sInstance.PathChairOut);
					this.ClearEmotionIcon();
					break;
				}
				
			case "FromChairThick" : {
					SM_PlayBoneAnimation("jump_end","FallEnd");
					this.ClearEmotionIcon();
					break;
				}
				
			case "ToBed" : {
					SM_PlayBoneAnimation("jump_start","ToBedStart");
					IsJumping = true;
					break;
				}
			case "ToBedStart" : {
					SM_MoveTo("ToBedThick",0.1f, RoomController.sInstance.PathBed);
					
					mSetDirection(Vector3.left);
					break;
				}
			case "ToBedThick" : {
					SM_PlayBoneAnimation("jump_end","ToBedEnd");
					break;
				}
			case "ToBedEnd" : {
					SM_PlayBoneAnimation("sleep","SleepInBed", UnityEngine.Random.Range(10f, 30f));
					break;
				}
			case "SleepInBed" : {
					SM_PlayBoneAnimation("jump_start","FromBedStart");
					this.ClearEmotionIcon();
					break;
				}
				
			case "FromBedStart" : {
					SM_MoveTo("FromBedThick",0.3f, RoomController.sInstance.PathBedOut);
					this.ClearEmotionIcon();
					break;
				}
				
			case "FromBedThick" : {
					SM_PlayBoneAnimation("jump_end","FallEnd");
					this.ClearEmotionIcon();
					break;
				}
				
			// Half the time the cat sleeps 5 to 30 seconds, otherwise it stands and sits.
			case "Walk" : {
					if (SM_Percent(0.5f)) {
						SM_PlayBoneAnimation("sleep","Sleep", UnityEngine.Random.Range(5f, 30f));
						
					}else{
						SM_PlayBoneAnimation("stand_sit","StandSit");
					}

					break;
				}
			case "StandSit" : {
					
					bool IsAnybodyPlaying = false;
					
					foreach (CatController aCatInstance in CatGenerator.sInstance.CatList) {
						if (aCatInstance.IsPlaying) {
							IsAnybodyPlaying = true;
							break;
						}
					}
					
					// While another cat plays, this cat either lies for 8 seconds or calls;
					// otherwise it lies for 4 seconds.
					if (IsAnybodyPlaying) {
						if (SM_Percent(0.5f)) {
							SM_PlayBoneAnimation("lie_sideface","LieSideFace", 8f);
						} else {
							Call();
						}
					}else{
						SM_PlayBoneAnimation("lie_sideface","LieSideFace",4f);
						
					}

					break;
				}
				
			case "LieSideFace" : {
					SM_PlayBoneAnimation("lie_frontface","LieFrontFace", 8f);
					break;
				}
				
			// Half the time it wanders 100; otherwise it tries the tower and wanders 200 if the
			// tower is taken.
			case "LieFrontFace" : {
					if (SM_Percent(0.5f)) {
						WalkAround(100);
					}else if(ToTower() == false) {
						WalkAround(200);	
					}
					break;
				}
				
			case "SitCall" : {
					// Ends the calling state that Call set, so collisions and play are possible
					// again.
					IsCalling = false;
					if (SM_Percent(0.6f)) {
						SM_PlayBoneAnimation("sit_sideface","SitSideFace",3f);
					} else {
						SM_PlayBoneAnimation("sit_movehand","SitMoveHand");
					}
					break;
				}
				
			case "SitSideFace" : {
					// Overall about 70% lie down, 15% try the chair and 15% try the bed, falling
					// back to a 100-unit walk when the spot is taken.
					if (SM_Percent(0.7f)) {
						SM_PlayBoneAnimation("lie_frontface","LieFrontFace", 8f);
					}else if (SM_Percent(0.5f)) {
						if  (ToChair() == false) {
							WalkAround(100);
						}
					} else if (ToBed() == false) {
						WalkAround(100);
					}
					break;
				}
				
			case "SitMoveHand" : {
					
					if (SM_Percent(0.8f)) {
							WalkAround(100);
					}else{
						WalkAround(100);
					}
					
					break;
				}
				
			case "WalkToJump" : {
					SM_PlayBoneAnimation("jump_start","JumpStart");
					break;
				}
			case "Sleep" : {
					ClearEmotionIcon();
					if (SM_Percent(0.5f)) {
						SM_PlayBoneAnimation("strech","Strech");
						
					} else {
						// The integer overload gives 10 to 19 whole seconds.
						SM_PlayBoneAnimation("sleep","Sleep", UnityEngine.Random.Range(10, 20));
						
					}
					break;
				}
			case "Strech" : {
					ClearEmotionIcon();
					WalkAround(100);
					break;
				}
			// Releases the item through PlayFinished and clears IsPlaying before standing up.
			case "Play" : {
					PlayFinished();
					IsPlaying = false;
					SM_PlayBoneAnimation("stand_sit","StandSit");
					break;
				}
			case "Eat" : {
					EatFinished();
					break;
				}
			case "Outgoing" : {
					// Cancels any remaining coroutines and tweens before the cat is destroyed.
					SM_Cancel();
					CatGenerator.DestroyCat(this);
					break;
				}
			default : {
					break;
				}
			}
		}
	}
	
	public void CatTouch() {
		SoundController.PlaySE(SEClips.CAT_TOUCH);	
	}
	
	/// <summary>
	/// IsCalling stays set until SitCall completes; meanwhile collisions are ignored and PlayStart
	/// shows a heart.
	/// </summary>
	public void Call() {
		IsCalling = true;
		if (SM_Percent(0.5f)) {
			SM_PlayBoneAnimation("sit_call_long","SitCall");
		} else {
			SM_PlayBoneAnimation("sit_call_short","SitCall");
		}
	}
	
	private void OnTriggerEnter(Collider otherObject) {

		// Cats above the room's top y line ignore every trigger.
		if (this.transform.localPosition.y > RoomController.sInstance.MaxYPosition) {
			return;
		}

		if (otherObject.tag == "Item") {
			
			// Touching a sleeping cat with an item only shows a Zzz icon.
			if ((SM_ActionName == "Sleep") || (SM_ActionName == "SleepInChair") || (SM_ActionName == "SleepAfterJump") || (SM_ActionName == "SleepInBed")) {
				CatGenerator.GenerateZzz (IconLocator.transform);
				return;
			}			
		}
		
		if ((IsChair == true) || (IsBed == true) || (IsTower == true)) {
			return;
		}
		
		if (IsCalling == true) {
			return;
		}
		
		if (IsPlaying == true) {
			return;
		}
		
		if (IsJumping == true) {
			return;
		}
		
		if (SM_ActionName == "Incoming") {
			return;
		}
		
		if (SM_ActionName == "Outgoing") {
			return;
		}
		
		if (SM_ActionName == "Eat") {
			return;
		}
		
		if (SM_ActionName == "StandSit") {
			return;
		}
		
		if (SM_ActionName == "AfterWalk") {
			return;
		}
		
		if (SM_ActionName == "SitMoveHand") {
			return;
		}
		
		if (SM_ActionName == "SitCall") {
			return;
		}
		
		
		// Strictly below zero; PlayStart's decrement can leave the count there, and the next touch
		// sends the cat out.
		if (Alertness<0) {
			Outgoing();
			return;
		}

		
		// Reaching a room object stops the walk and sits the cat facing sideways for 3 seconds.
		if (otherObject.gameObject.tag == "RoomObject") {
			SM_Cancel();
			if ((IsTower==false) && (IsChair==false) && (IsBed==false)) {
				SM_PlayBoneAnimation("sit_sideface","SitSideFace",3f);
			}
			
			
		} else if (otherObject.gameObject.name.StartsWith("Cat_")) {
			SM_Cancel();
			HitByOtherCat(otherObject.transform);
			
		} else if ((otherObject.gameObject.tag == "Item") && (SM_ActionName!="Play")) {
			
				PlayStart(otherObject);
			
		}
	}
	
	public void HitByOtherCat(Transform aCatObject) {
		if (IsJumping==true) {
			return;
		}
		
		if (IsPlaying==true) {
			return;
		}
		
		if (SM_ActionName == "StandSit") {
			return;
		}
		
		// Target mirrors the other cat's offset. For example, self at (100,0) and other at (80,0)
		// gives (120,0). Unlike WalkAround, the y is not clamped.
		Vector3 aTarget = this.transform.position + (this.transform.position - aCatObject.transform.position);
		SM_Cancel();
		SM_PlayBoneAnimation("walk", null);
		SM_MoveTo("Walk", UnityEngine.Random.Range(1f,3f), aTarget);
	}
	
	public void EventCalled(UserTriggerEvent triggerEvent) {

		if (IsTest) {
			return;
		}

        // The random second argument is drawn from 1 to 1.5 for the short call and from 0.5 to 1
        // for the long one.
        if (triggerEvent.animationName == "sit_call_short") {
			SoundController.PlaySE(SEClips.CAT_CALL1, UnityEngine.Random.Range(1, 1.5f));
		}
        if (triggerEvent.animationName == "sit_call_long") {
			SoundController.PlaySE(SEClips.CAT_CALL2, UnityEngine.Random.Range(0.5f, 1));
		}
    }
	
	private void AdjustZIndex() {
				
		if (IsTest==true) {
			return;
		}
		// Higher cats are drawn smaller. For example, y = 350 gives (1 - 0.5) × 0.1 = 0.05, and y
		// = 0 gives 0.1.
		transform.localScale = Vector3.one * (1 - transform.localPosition.y/700f) * CatSize;
		Vector3 aPosition;
		// For example, y = 300 gives z = 1.5, or 1.0 while jumping; a cat above MaxYPosition is
		// set to 3.
		float newZ = 1 + transform.localPosition.y/600f;
		aPosition = this.transform.localPosition;
		aPosition.z = newZ;
		if (IsJumping) {
			aPosition.z -= 0.5f;
		} else if (this.transform.position.y> RoomController.sInstance.MaxYPosition) {
			aPosition.z = 3;
		}
		
		// The cat faces the way it moved since the last frame. It is not turned while playing or
		// when x did not change.
		if (IsPlaying==false) {
			if (mPreviousPosition.x - this.transform.position.x != 0) {
				if ((mPreviousPosition.x - this.transform.position.x) > 0) {
					mSetDirection(Vector3.left);
				} else {
					mSetDirection(Vector3.right);
				}
			}
			mPreviousPosition = this.transform.position;
		}
		// These actions force a fixed facing and return early, so the new depth and the icon reset
		// below are not applied during them.
		if (SM_ActionName == "ToChairStart") {
			mSetDirection(Vector3.right);
			return;
			
		} else if (SM_ActionName == "ToBedStart") {
			mSetDirection(Vector3.left);
			return;
			
		} else if (SM_ActionName == "JumpStart") {
			mSetDirection(Vector3.left);
			return;
			
		}
		
		if (IsMike) {
			List<string> aWalkList = new List<string>();
			aWalkList.Add("Walk");
			aWalkList.Add("Incoming");
			aWalkList.Add("SitSideFace");
			aWalkList.Add("Outgoing");
			aWalkList.Add("Play");
			aWalkList.Add("Eat");
			aWalkList.Add("StandSit");
			aWalkList.Add("LieSideFace");
			aWalkList.Add("JumpStart");
			aWalkList.Add("JumpThick");
			aWalkList.Add("JumpEnd");
			aWalkList.Add("FallStart");
			aWalkList.Add("FallThick");
			aWalkList.Add("FallEnd");
			aWalkList.Add("ToChairStart");
			aWalkList.Add("ToChairEnd");
			aWalkList.Add("FromChairStart");
			aWalkList.Add("FromChairThick");
			aWalkList.Add("ToBedStart");
			aWalkList.Add("ToBedThick");
			aWalkList.Add("ToBedEnd");
			aWalkList.Add("FromBedStart");
			aWalkList.Add("FromBedThick");
			
			// While walking or in a listed action, the pattern and ear colours swap with the
			// facing direction; other actions show pattern_1 as half-opacity white.
			if ((aWalkList.Contains(SM_ActionName)) || (mBoneAnimation.IsPlaying("walk"))) {
				if (Direction==Vector3.left) {
					mBoneAnimation.SetBoneColor("pattern_1", ExtraColors[1], 1f);
					mBoneAnimation.SetBoneColor("ear_b", ExtraColors[0], 1f);
					mBoneAnimation.SetBoneColor("ear_f", ExtraColors[1], 1f);
				} else {
					mBoneAnimation.SetBoneColor("pattern_1", ExtraColors[0], 1f);
					mBoneAnimation.SetBoneColor("ear_b", ExtraColors[1], 1f);
					mBoneAnimation.SetBoneColor("ear_f", ExtraColors[0], 1f);
				}
			} else {
				mBoneAnimation.SetBoneColor("pattern_1", Color.white, 0.5f);	
			}
		}
		
		this.transform.localPosition = aPosition;
		// Keeps icons unrotated in world space even when the cat is flipped.
		IconLocator.transform.rotation = Quaternion.identity;
		
	}
	
	public void Suspend() {
		
	}
	
	/// <summary>
	/// Exact left or right turns the cat, with right meaning 180° about Y. Any other vector is
	/// treated as a world point: the cat and its icon anchor get zero rotation, and only Direction
	/// records the side, right when the cat's x is greater than the target's.
	/// </summary>
	private void mSetDirection(Vector3 target) {
		if (target==Vector3.right) {
			this.transform.localRotation = Quaternion.Euler(Vector3.up*180);
			Direction = Vector3.right;
		} else if (target==Vector3.left) {
			this.transform.localRotation = Quaternion.Euler(Vector3.up*0);
			Direction = Vector3.left;
		} else if (this.transform.position.x > target.x) {
			this.transform.localRotation = Quaternion.Euler(Vector3.up*0);
			IconLocator.transform.localRotation = Quaternion.Euler(Vector3.up*0);
			Direction = Vector3.right;
		} else {
			this.transform.localRotation = Quaternion.Euler(Vector3.up*0);
			IconLocator.transform.localRotation = Quaternion.Euler(Vector3.up*0);
			Direction = Vector3.left;
		}
	}
	
	private void mSetDirection(GameObject target) {
		mSetDirection(target.transform.position);
	}
	
	private void Update() {
		if (IsTest==true) {
			return;
		}
		AdjustZIndex();
	}
	
	public void ClearEmotionIcon() {
		// Only the first child is destroyed, so one icon is removed per call.
		if (IconLocator.transform.GetChildCount()>0) {
			Destroy(IconLocator.transform.GetChild(0).gameObject);
		}
	}
}
