/*
 * A playing card that flips between face and back sprites, moves with iTween and keeps links to
 * its collection and to the neighbouring cards of its run. Goto with callbacks tweens only x and
 * y, hides the collider and shows the shadow while moving, then the completion handler snaps z to
 * the target depth and restores the collider. PlayAnimation chooses between an animated flip and
 * an instant one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Card : MonoBehaviour {

	public static bool PlayAnimation = true;

	public exSprite Face;
	public exSprite Back;
	
	public GameObject Body;
	public exSprite Shadow;
	
	public CardSuit Suit;
	public CardTone Tone;
	
	public CardCollection CardsGroup;
	
	public bool IsFace;

	public int Number;
	
	public Card PreviewSibilng;
	public Card NextSibilng;
	
	public Vector3 OringinOffset;
	public Vector3 OringinPosition;
	public Vector3 TargetPosition;

	public bool Moveing;

	public CardCollection Tag;

	/// <summary>
	/// Also refreshes the Moveing flag as a side effect; a card counts as moving while more than
	/// 0.1 units from TargetPosition.
	/// </summary>
	public bool IsMoveing {
		get {
			if(Vector3.Distance(TargetPosition, this.transform.position) > 0.1F) {
				Moveing = true;
				return true;
			}
			Moveing = false;
			return false;
		}
	}
	
	public string Name {
		get {
			return transform.name;
		}
	}
	
	public void ShowFace () {
		if(IsFace) {
			return;
		}

		// The sprites are swapped 0.2 seconds into the turn animation, so IsFace stays false until
		// then.
		if(PlayAnimation) {
			Body.animation.Play("AnimateRotationCard");
			Invoke("ShowFaceCallback", 0.2f);
		}
		else {
			Body.transform.localRotation = Quaternion.AngleAxis( 180, Vector3.up );
			ShowFaceCallback();
		}
	}

	public void Init() {
		ShowBack();
		CardsGroup = null;
		PreviewSibilng = null;
		NextSibilng = null;
	}
	
	void ShowFaceCallback() {
		Back.gameObject.active = false;
		Face.gameObject.active = true;
		IsFace = true;
	}
	
	public void ShowBack() {
		Back.gameObject.active = true;
		Face.gameObject.active = false;
		IsFace = false;
	}
	
	public void Goto(Vector3 position, bool withITween = true, bool useUpdate = true) {
		TargetPosition = position;
		if(withITween) {
			Hashtable lArgs = new Hashtable();
			lArgs["position"] = position;
			lArgs["EaseType"] = iTween.EaseType.easeInOutQuad;
			// Speed is five times the distance, so every tween takes about 0.2 seconds whatever
			// its length.
			lArgs["speed"] = 5 * Vector3.Distance(this.transform.position, position);

			// Depth is held at the current z during the tween and passed as oncompleteparams, so
			// OniTweenMoveToComplete applies it at the end.
			if(useUpdate) {
				lArgs["position"] = new Vector3(position.x, position.y, transform.position.z);
				lArgs["oncompleteparams"] = position.z;
				SetCallback(lArgs);
			}
			iTween.MoveTo( transform.gameObject, lArgs );
		}
		else {
			transform.position = position;
		}
	}
	
	public void Goto(Hashtable args) {
		
		// Copies args so the caller's table is left unchanged when callbacks and the flattened
		// position are written.
		var lEndPointDict = new Hashtable();	
		foreach(DictionaryEntry lDic in args) {
			lEndPointDict[lDic.Key] = lDic.Value;
		}
		
		SetCallback(lEndPointDict);
		
		TargetPosition = (Vector3)args["position"];
		lEndPointDict["position"] = new Vector3(TargetPosition.x, TargetPosition.y, this.transform.position.z);
		lEndPointDict["oncompleteparams"] = TargetPosition.z;
        iTween.MoveTo( transform.gameObject, lEndPointDict );
	}
	
	void OnCardMoveUpdate() {
		if(Shadow != null) {
			var lSub = Mathf.Abs(Mathf.Abs(TargetPosition.z) - Mathf.Abs(this.transform.position.z));
			
			Shadow.transform.localPosition = new Vector3(Mathf.Min(Shadow.transform.localPosition.x, lSub), Mathf.Min(Shadow.transform.localPosition.y, lSub), 0f);
		}
	}
	
	void SetCallback(Hashtable aPath) {
		aPath["onstart"] = "OniTweenMoveToStart";
		aPath["oncomplete"] = "OniTweenMoveToComplete";
		aPath["onstarttarget"] = this.gameObject;
		aPath["oncompletetarget"] = this.gameObject;
	}
	
	void OniTweenMoveToStart() {
		collider.enabled = false;
		Shadow.gameObject.active = true;
	}
	
	void OniTweenMoveToComplete(float z) {
		collider.enabled = true;
		transform.position = new Vector3(transform.position.x, transform.position.y, z);

		Shadow.gameObject.SetActiveRecursively(false);
		
		// Renumbers every stack card's local z to -2, -4, -6 by index; TargetPosition ends as the
		// last card's position.
		if(CardsGroup != null && CardsGroup.Type == CollectionType.Stack) {
			for (int i = 0; i < CardsGroup.Cards.Count; i++){
				var x = CardsGroup.Cards[i];
				var lTemp = x.transform.localPosition;
				lTemp.z = i * -2 - 2;
				x.transform.localPosition = lTemp;
				TargetPosition = x.transform.position;
			}
		}
	}
}
