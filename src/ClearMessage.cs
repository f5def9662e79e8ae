/*
 * Emit activates the object, hides every character, then reveals each one EmitDeltaTime seconds
 * after the previous by starting one delayed coroutine per index.
 */
using UnityEngine;
using System.Collections;

public class ClearMessage : MonoBehaviour {

	public GameObject[] CharList;
	public float EmitDeltaTime;

	public void Emit () {
		gameObject.active = true;
		foreach(GameObject lGo in CharList) {
			lGo.gameObject.active = false;
		}
		
		int lTemp = 0;
		foreach(GameObject lGo in CharList) {
			StartCoroutine (Activate(lTemp));
			lTemp++;
		}
	}

	IEnumerator Activate (int index) {
		yield return new WaitForSeconds(index * EmitDeltaTime);
		CharList[index].SetActiveRecursively(true);
	}

}
