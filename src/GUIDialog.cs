/*
 * Modal message dialog built from the Prefab/Dialog resource. Show instantiates it, shows Ok alone
 * or keeps Yes and No, sets the message, stretches its collider across the screen and stacks it in
 * z by the number of open dialogs. A press on Yes, No or Ok calls Callback with that button. If
 * autoDestroy was set, it then removes the dialog from the static list and destroys it; taps
 * elsewhere on the panel do nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class GUIDialog : GUIController
{
	/// <summary>
	/// Open dialogs, counted to give each new one a deeper stack slot; entries are removed only
	/// when a dialog auto-destroys.
	/// </summary>
	private static List<GUIDialog> Dialogs = new List<GUIDialog>();

	public exSpriteFont Message;
	public GameObject ButtonYes;
	public GameObject ButtonNo;
	public GameObject ButtonOk;

	public GUIDialogCallback Callback;

	private bool mAutoDestroy;

	public int Zindex;
	
	public bool Visible
	{
		get
		{
			return gameObject.active;
		}
	}
	
    public static GUIDialog Show(Transform parent, string message, GUIDialogButton button, bool autoDestroy = true)
    {
        var aDialog = ((GameObject)Instantiate(Resources.Load("Prefab/Dialog"))).GetComponent<GUIDialog>();
        // Any value other than Ok keeps Yes and No as the prefab has them.
        if (button == GUIDialogButton.Ok)
        {
            aDialog.ButtonOk.SetActiveRecursively(true);
            aDialog.ButtonYes.SetActiveRecursively(false);
            aDialog.ButtonNo.SetActiveRecursively(false);
        }
        else
        {
            aDialog.ButtonOk.SetActiveRecursively(false);
        }
        aDialog.Message.text = message;
        aDialog.mAutoDestroy = autoDestroy;
        // A screen-sized collider makes the raycast hit the dialog wherever the player taps.
        aDialog.GetComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1);
        aDialog.transform.parent = parent;
        // Starts at camera z plus 50 and moves 3 units further down z per open dialog: camera z
        // -100 with 2 open gives z -56.
        aDialog.transform.position = Vector3.forward * (Camera.main.transform.position.z + 50 - (Dialogs.Count * 3));
        aDialog.Zindex = Dialogs.Count;
        Dialogs.Add(aDialog);
        return aDialog;
    }

    public override void OnButtonPressed(Transform target)
	{
        // Resets all three button tints to white before handling the press.
        ButtonYes.GetComponent<exSprite>().color = Color.white;
        ButtonNo.GetComponent<exSprite>().color = Color.white;
        ButtonOk.GetComponent<exSprite>().color = Color.white;

        var aButton = GUIDialogButton.None;
        if (target.name == ButtonYes.name)
        {
            aButton = GUIDialogButton.Yes;
        }
        else if (target.name == ButtonNo.name)
        {
            aButton = GUIDialogButton.No;
        }
        else if (target.name == ButtonOk.name)
        {
            aButton = GUIDialogButton.Ok;
        }
        else if (target.name == name)
        {
            aButton = GUIDialogButton.Panel;
        }

        switch (aButton)
        {
            // Callback runs before destruction, so it can still read the dialog; Panel and None
            // take no action.
            case GUIDialogButton.Yes:
            case GUIDialogButton.Ok:
            case GUIDialogButton.No:
                if (Callback != null)
                {
                    Callback(this, aButton);
                }

                if (mAutoDestroy)
                {
                    Dialogs.Remove(this);
                    Destroy(gameObject);
                }
                break;
        }
	}

    public override void OnEscape()
    {
    }

	/// <summary>
	/// YesNo is only an argument to Show; presses report Yes or No.
	/// </summary>
	public enum GUIDialogButton
	{
		None,
		Panel,
		Yes,
		No,
		YesNo,
		Ok,
	}
}
