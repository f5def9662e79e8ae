// Stand-in for ex2D's exAtlas asset: only the names of its elements (no textures).
using System.Collections.Generic;
using UnityEngine;

public class exAtlas : ScriptableObject
{
	public List<string> elementNames = new List<string>();

	/// <summary>The index of the element with that name, -1 when absent.</summary>
	public int GetIndexByName(string name) { return elementNames.IndexOf(name); }
}
