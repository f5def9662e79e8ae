/*
 * Sends the message named Methods[index] to Target, only while Target exists and is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationCallback : MonoBehaviour {
	
	public GameObject Target;
	public List<string> Methods = new List<string>();
	
	public void Callback(int index) {
		if(Target != null && Target.active) {
			Target.SendMessage(Methods[index]);
		}
	}
}
