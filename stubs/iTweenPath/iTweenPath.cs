// Stand-in for the iTweenPath plug-in component: a named list of points that the scene places and the code walks.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();
	public int nodeCount { get { return nodes.Count; } }

	/// <summary>The enabled paths by name (GameManager.SwitchRoom empties it).</summary>
	public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	void OnEnable()
	{
		paths[pathName.ToLower()] = this;
	}
}
