/*
 * Bobs the finger pointer 50 units up and back, one second each way, until Next destroys this
 * tutorial panel.
 */
using UnityEngine;

public class GUIMineSweeperMapTutoPanel : GUIPanel
{
	public GameObject	Finger;
	// Use this for initialization
	void Start()
	{
		this.Finger.gameObject.active = true;
		iTween.MoveBy( this.Finger, iTween.Hash( "amount", Vector3.up * 50.0f, "time", 1.0f,  "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad ) );
	}

	public override void OnButtonPressed( Transform iTransform )
	{
		if( iTransform.name == "Next" )
		{
			GameObject.Destroy( this.gameObject );
		}
	}
}
