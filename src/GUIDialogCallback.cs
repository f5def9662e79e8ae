/*
 * Delegate taking a GUIDialog and one of its GUIDialogButton values, returning nothing.
 */
using UnityEngine;
using UIPixelPerfectTool;

public delegate void GUIDialogCallback (GUIDialog dialog, GUIDialog.GUIDialogButton button);
