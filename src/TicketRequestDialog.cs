/*
 * Shows a confirmation dialog whose two labels are filled from the player's DoublePoint each time
 * it is activated. Yes or No hides it and forwards the choice to Callback.
 */
using UnityEngine;

public class TicketRequestDialog : GUIDialog {

	public exSpriteFont From;
	public exSpriteFont To;

	// Use this for initialization
	void OnEnable() {
		// Runs on every activation, so each Show refreshes the labels; a DoublePoint of 3 displays
		// 3 and 2.
		From.text = PlayerController.sInstance.DoublePoint.ToString();
		To.text = (PlayerController.sInstance.DoublePoint - 1).ToString();
	}

	public void Show () {
		gameObject.SetActiveRecursively(true);

	}

	public override void OnButtonPressed(Transform target) {

		// Any press resets both buttons to white, including a panel tap.
		ButtonYes.GetComponent<exSprite>().color = Color.white;
		ButtonNo.GetComponent<exSprite>().color = Color.white;

		GUIDialogButton buttonType = GUIDialogButton.None;
		
		if (target.name == ButtonYes.name)	{
			buttonType = GUIDialogButton.Yes;
			gameObject.SetActiveRecursively(false);
		}
		else if (target.name == ButtonNo.name) {
			buttonType = GUIDialogButton.No;
			gameObject.SetActiveRecursively(false);
		}
		else if (target.name == name) {
			buttonType = GUIDialogButton.Panel;
		}
		
		// Panel and None match no case, so Callback fires only for Yes or No, and only when one is
		// set.
		switch(buttonType) {
		case GUIDialogButton.Yes:
		case GUIDialogButton.No:
			if(Callback != null)
				Callback(this, buttonType);
			break;
		}
	}
}
