/*
 * Holds an icon's position offset and scale; the scale defaults to one.
 */
using UnityEngine;


public class ItemIconInfo : MonoBehaviour {
    public Vector3 Offset;
    public Vector2 Scale = new Vector2(1.0f, 1.0f);
}
