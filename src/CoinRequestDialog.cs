/*
 * Confirms spending coins to start a mini-game. OnEnable picks the layout: Yes/No with the balance
 * before and after for a positive balance, OK and Close otherwise. Each Show method sets the
 * message, activates the dialog, and either shows a not-enough-coins message or sets Callback to
 * spend the coins and open the game on Yes. OnButtonPressed maps the tapped object to a button by
 * name: Yes and No go to Callback, OK opens the shop and Close hides the dialog.
 */
using UnityEngine;

public class CoinRequestDialog : GUIDialog {

	public GameObject Frame;
	public exSpriteFont From;
	public exSpriteFont To;
	public GUIRoomSubMenuShopPanel Shop;
	public GameObject ButtonClose;
	public exSpriteBorder Border;

	/// <summary>
	/// Runs each time a Show method activates the dialog, so the layout reflects the balance at
	/// that moment.
	/// </summary>
	void OnEnable()
	{
		if (PlayerController.sInstance.GetCoin() <= 0)
		{
			ButtonYes.SetActiveRecursively(false);
			ButtonNo.SetActiveRecursively(false);
			ButtonOk.SetActiveRecursively(true);
			ButtonClose.SetActiveRecursively(true);
			Border.height = 220;
			Message.transform.localPosition = new Vector3(0, 25, -1);
		}
		else
		{
			// Preview for a one-coin cost; the three-coin Show methods overwrite To afterwards,
			// e.g. with 5 coins To first reads 4 and then 2.
			From.text = "" + PlayerController.sInstance.GetCoin();
			To.text = "" + (PlayerController.sInstance.GetCoin() - 1);
			ButtonOk.SetActiveRecursively(false);
			ButtonClose.SetActiveRecursively(false);
			Border.height = 185;
			Message.transform.localPosition = new Vector3(0, 10, -1);
		}
	}

	public void ShowPlaySolitarie(Transform iTransform)
	{
		Message.text = GameString.GetString("ROOM_PLAY_SOLITARIE");
		
		gameObject.SetActiveRecursively(true);

		To.text = "" + (PlayerController.sInstance.GetCoin() - 3);
		// With 1 or 2 coins OnEnable kept the Yes/No layout, so this branch switches to OK and
		// Close itself.
		if (PlayerController.sInstance.GetCoin() < 3)
		{
			ButtonYes.SetActiveRecursively(false);
			ButtonNo.SetActiveRecursively(false);
			ButtonOk.SetActiveRecursively(true);
			ButtonClose.SetActiveRecursively(true);
			Border.height = 220;
			Message.transform.localPosition = new Vector3(0, 25, -1);

			// Refill intervals are shown divided by 60, e.g. 600 becomes 10.
			Message.text = string.Format(GameString.GetString("NOT_COIN"), PlayerController.sInstance.CoinUpOnline / 60, PlayerController.sInstance.CoinUpOffline / 60);
			Frame.SetActiveRecursively(false);
		}
		else
		{
			Callback = delegate(GUIDialog dialog, GUIDialogButton button)
			{
				// RemoveCoin is checked again on Yes, so the game opens only if the coins are
				// actually taken; the dialog hides on either button.
				if (button == GUIDialogButton.Yes && PlayerController.RemoveCoin(3))
				{
					GameManager.ShowSolitaire(iTransform);
				}
				gameObject.SetActiveRecursively(false);
				
				return;
			};
		}
	}

	/// <summary>
	/// Assigns no Callback, so Yes and No invoke whatever Callback an earlier Show set, if any.
	/// </summary>
	public void ShowPlaySolitaireInGame()
	{
		Message.text = string.Format(GameString.GetString("NEWGAME_START"), 3);
		
		gameObject.SetActiveRecursively(true);
		
		To.text = "" + (PlayerController.sInstance.GetCoin() - 3);
		if (PlayerController.sInstance.GetCoin() < 3)
		{
			ButtonYes.SetActiveRecursively(false);
			ButtonNo.SetActiveRecursively(false);
			ButtonOk.SetActiveRecursively(true);
			ButtonClose.SetActiveRecursively(true);
			Border.height = 220;
			Message.transform.localPosition = new Vector3(0, 25, -1);

			Message.text = string.Format(GameString.GetString("NOT_COIN"), PlayerController.sInstance.CoinUpOnline / 60, PlayerController.sInstance.CoinUpOffline / 60);
			Frame.SetActiveRecursively(false);
		}
	}

	public void ShowPlayMineSweeper(Transform iTransform)
	{
		Message.text = GameString.GetString("ROOM_PLAY_MINESWEEPER");
		
		gameObject.SetActiveRecursively(true);
		
		// A zero balance already switched to OK and Close in OnEnable, so only the message and
		// frame change here.
		if (PlayerController.sInstance.GetCoin() < 1)
		{
			Message.text = string.Format(GameString.GetString("NOT_COIN"), PlayerController.sInstance.CoinUpOnline / 60, PlayerController.sInstance.CoinUpOffline / 60);
			Frame.SetActiveRecursively(false);
		}
		else
		{
			Callback = delegate(GUIDialog dialog, GUIDialogButton button)
			{
				if (button == GUIDialogButton.Yes && PlayerController.RemoveCoin(1))
				{
					GameManager.ShowMineSweeper(iTransform);
				}
				gameObject.SetActiveRecursively(false);
				
				return;
			};
		}
	}

	public void ShowPlayMineSweeperInGame()
	{
		Message.text = string.Format(GameString.GetString("NEWGAME_START"), 1);
		
		gameObject.SetActiveRecursively(true);

		if (PlayerController.sInstance.GetCoin() < 1)
		{
			Message.text = string.Format(GameString.GetString("NOT_COIN"), PlayerController.sInstance.CoinUpOnline / 60, PlayerController.sInstance.CoinUpOffline / 60);
			Frame.SetActiveRecursively(false);
		}
	}

	public override void OnButtonPressed(Transform target)
	{
		ButtonYes.GetComponent<exSprite>().color = Color.white;
		ButtonNo.GetComponent<exSprite>().color = Color.white;
		ButtonOk.GetComponent<exSprite>().color = Color.white;
		GUIDialogButton aSelectedButton = GUIDialogButton.None;
		// Buttons are told apart by GameObject name, so Yes, No, OK, Close and the dialog need
		// distinct names; Panel and unmatched targets end in the default case and do nothing.
		if (target.name == ButtonYes.name) aSelectedButton = GUIDialogButton.Yes;
		else if (target.name == ButtonNo.name) aSelectedButton = GUIDialogButton.No;
		else if (target.name == ButtonOk.name) aSelectedButton = GUIDialogButton.Ok;
		else if (target.name == name) aSelectedButton = GUIDialogButton.Panel;
		else if (target.name == ButtonClose.name)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		switch (aSelectedButton)
		{
		case GUIDialogButton.Yes:
		case GUIDialogButton.No:
			if (Callback != null) Callback(this, aSelectedButton);
			break;
		case GUIDialogButton.Ok:
			// Instantiates the whole room menu from Resources under the panel manager, deactivates
			// it, and shows only its shop subpanel at the origin, flagged as opened from this
			// dialog.
			GUIRoomMenuPanel aGUIRoomMenuPanel = ((GameObject)Instantiate(Resources.Load("GUI/GUIRoomMenuPanel"))).GetComponent<GUIRoomMenuPanel>();
			aGUIRoomMenuPanel.transform.parent = GUIPanelManager.sInstance.transform;
			aGUIRoomMenuPanel.gameObject.SetActiveRecursively(false);
			GUIRoomSubMenuShopPanel aGUIRoomSubMenuShopPanel = aGUIRoomMenuPanel.Shop.GetComponent<GUIRoomSubMenuShopPanel>();
			aGUIRoomSubMenuShopPanel.transform.localPosition = new Vector3(0, 0, 0);
			aGUIRoomSubMenuShopPanel.Foreground.transform.localPosition = new Vector3(0, 0, 0);
			aGUIRoomSubMenuShopPanel.Show();
			aGUIRoomSubMenuShopPanel.IsShowByCoinPanel = true;
			gameObject.SetActiveRecursively(false);
			break;
		default:
			break;
		}
	}
}
