/*
 * Serializable record pairing a named body part with its Unity color.
 */
using UnityEngine;

[System.Serializable]
public class CatBodyPatternDef {
	public string partName;
	public Color partColor;
}
