/*
 * Serializable layout data for a dialog: height, button and message heights, position, and button
 * visibility.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogSize
{
    public float Height;
    public float ButtonYPosition;
    public float MessageYPosition;
    public Vector3 Position;
    public bool ButtonEnabled = true;
}
