/*
 * Sets the renderer's material, then after 0.1 s replaces the mesh UVs with those of each group
 * whose Size equals the given size; the last match wins and no match leaves them unchanged.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(MeshFilter))]
public class ChangeUvs : MonoBehaviour
{
	[Serializable]
	public class UvGroup
	{
		public string Name;
		public Vector2 Size;
		public float CameraSize;
		public Vector2[] Uvs;
	}

	public UvGroup[] UvGroups;
	public Material Material;
	public Camera Camera;

	[HideInInspector]
	public void Initialize (Vector2 size)
	{
		renderer.material = Material;
		StartCoroutine (SetUvs (size));
	}

	IEnumerator SetUvs ( Vector2 size)
	{
		yield return new WaitForSeconds(0.1f);
		
		foreach (var uv in UvGroups)
		{
			if (uv.Size == size)
			{
				// MeshFilter.mesh gives this object its own mesh instance, so the shared asset is
				// not altered.
				Mesh mesh = GetComponent<MeshFilter>().mesh;
				mesh.uv = uv.Uvs;
			}
		}
	}
}
