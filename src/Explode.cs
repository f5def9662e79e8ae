/*
 * Flings each object in Particles along a random three-point path and counts the iTween completion
 * callbacks as they arrive. Every path starts at this object's position shifted 200 units lower in
 * z. A coin flip sends each particle to the right or to the left, and every particle spins while
 * it moves for one second.
 */
using UnityEngine;

public class Explode : MonoBehaviour {

	public GameObject[] Particles;
	public int OnCompleteCount;
	
	public float Velocity;

	void Start () {
		OnCompleteCount = 0;
		foreach(GameObject t in Particles)
		{
			Vector3[] path = new Vector3[3];
			// Random.Range with int arguments excludes the upper bound, so this returns 0 or 1: 0
			// sends the particle right, 1 sends it left.
			if(Random.Range(0, 2) == 0)
			{
				path[0] = transform.position;
				path[0].z -= 200;
				t.transform.position = path[0];
				
				path[1] = path[0];
				path[1].x += Random.Range(50, 200);
				path[1].y += Random.Range(-100, 200);

				path[2] = path[1];
				path[2].x += Random.Range(40, 110);
				// The last point lies 800 units below the middle point, so the path rises or dips
				// and then falls.
				path[2].y -= 800;
			}
			else
			{
				path[0] = transform.position;
				path[0].z -= 200;
				t.transform.position = path[0];
				
				path[1] = path[0];
				path[1].x += Random.Range(-50, -200);
				path[1].y += Random.Range(-100, 200);
				
				path[2] = path[1];
				path[2].x += Random.Range(-40, -110);
				path[2].y -= 800;
			}
			
			iTween.RotateBy(t, Vector3.forward * 5, 5);			
			iTween.MoveTo(t, iTween.Hash("easetype", iTween.EaseType.linear, "islocal", false, "path", path, 
			                    "time", 1.0f, "oncomplete", "OnComplete", "oncompletetarget", this.gameObject));
		}
	}
	
	public void OnComplete()
	{
		// Once every path has finished, the count equals Particles.Length.
		OnCompleteCount ++;
		if(OnCompleteCount == Particles.Length)
		{
		}
	}
}
