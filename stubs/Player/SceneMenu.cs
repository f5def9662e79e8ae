// The start (stand-in for the Unity player), part menu: the assets of the room's menu (GUI/GUIRoomMenuPanel with
// its Help, Setting, Share, Shop and Ashiato parts), Prefab/Help with the cat help (Prefab/GUICatHelpPanel; the
// solitaire and minesweeper help pages are the games' parts), Prefab/DailyLoginBonus and Prefab/Neconohi.
using UnityEngine;

public static partial class Scene
{
	static partial void MenuAssets()
	{
		Host.RegisterAsset("GUI/GUIRoomMenuPanel", MenuPanel());
		Host.RegisterAsset("Prefab/Help", HelpMenu());
		Host.RegisterAsset("Prefab/GUICatHelpPanel", CatHelp());
		Host.RegisterAsset("Prefab/DailyLoginBonus", LoginBonus());
		Host.RegisterAsset("Prefab/Neconohi", Neconohi());
	}

	/// <summary>A button whose sprite has two frames (off, on).</summary>
	static Transform Toggle(string name, Transform parent, float x, float y)
	{
		GameObject go = B.Button(name, parent, x, y);
		go.AddComponent<exSpriteAnimation>().defaultAnimation = B.Clip(2);
		return go.transform;
	}

	/// <summary>The menu: its buttons on the Foreground; the sub-menus under Foreground/SubMenu, 760 below it, so
	/// that they come into view when the Foreground moves up.</summary>
	static GameObject MenuPanel()
	{
		GUIRoomMenuPanel menu = B.Panel<GUIRoomMenuPanel>("GUIRoomMenuPanel", null, 0, 0, -600);
		menu.Background = B.Dim(menu.transform);
		menu.Foreground = B.Go("Foreground", menu.transform, 0, 0, -300);
		Transform fore = menu.Foreground.transform;
		B.Button("Help", fore, -100, 200);
		B.Button("Setting", fore, 100, 200);
		B.Button("Share", fore, -100, 100);
		B.Button("Shop", fore, 100, 100);
		B.Button("Ashiato", fore, -100, 0);
		B.Button("More", fore, 100, 0);
		B.Button("Close", fore, 190, 300);
		menu.SubMenu = B.Go("SubMenu", fore, 0, 0, -10);
		Transform sub = menu.SubMenu.transform;

		GUIRoomSubMenuSettingPanel setting = B.Panel<GUIRoomSubMenuSettingPanel>("Setting", sub, 0, -760, -1);
		setting.SE = Toggle("SE", setting.transform, -80, 100);
		setting.BGM = Toggle("BGM", setting.transform, 80, 100);
		B.Button("CloseSetting", setting.transform, 190, 260);
		menu.Setting = setting.gameObject;

		GUIRoomSubMenuSharePanel share = B.Panel<GUIRoomSubMenuSharePanel>("Share", sub, 0, -760, -1);
		share.Menu = menu;
		share.ShareMessagetext = B.Label("ShareMessage", share.transform, 0, 220);
		share.InvitationButton = B.Button("Invitation", share.transform, -100, 150).GetComponent<exSprite>();
		share.InvitationText = B.Label("InvitationText", share.InvitationButton.transform, 0, 0, "Invite");
		B.Button("Input", share.transform, 100, 150);
		B.Button("Serial", share.transform, -100, 50);
		B.Button("Camera", share.transform, 100, 50);
		B.Button("CloseShare", share.transform, 190, 260);
		menu.Share = share.gameObject;

		GUIRoomSubMenuShopPanel shop = B.Panel<GUIRoomSubMenuShopPanel>("Shop", sub, 0, -760, -1);
		shop.Menu = menu;
		shop.Background = menu.Background;
		shop.Foreground = B.Go("Foreground", shop.transform);
		Transform board = shop.Foreground.transform;
		B.Button("Confirm", board, -150, 250);
		shop.DailyLoginCount = B.Label("DailyLoginCount", board, -60, 250);
		B.Button("CloseShop", board, 190, 260);
		shop.ScrollView = B.Go<exSoftClip>("ScrollView", board);
		shop.ScrollViewContent = B.Go("ScrollViewContent", shop.ScrollView.transform);
		Transform content = shop.ScrollViewContent.transform;
		string[] kinds = { "Item_Coin_", "Item_Matatabi_", "Item_WPoint_" };
		for (int k = 0; k < kinds.Length; k++)
			for (int i = 1; i <= 4; i++)
				B.Button(kinds[k] + i, content, -300 + 120 * i, 150 - 100 * k);
		B.Button("Item_Ads", content, -180, -150);
		shop.CoinCount = B.Label("CoinCount", content, 0, 190);
		shop.MatatabiCount = B.Label("MatatabiCount", content, 0, 90);
		shop.DoublePointCount = B.Label("DoublePointCount", content, 0, -10);
		menu.Shop = shop.gameObject;

		GUIRoomAshiatoPanel ashiato = B.Panel<GUIRoomAshiatoPanel>("Ashiato", sub, 0, -760, -1);
		ashiato.Ashiato = AshiatoRow();
		ashiato.Border = B.Clip(2);
		ashiato.ScrollView = B.Go<exSoftClip>("ScrollView", ashiato.transform);
		ashiato.ScrollViewContent = B.Go("ScrollViewContent", ashiato.ScrollView.transform, 0, 200);
		B.Button("CloseAshiato", ashiato.transform, 190, 260);
		menu.Ashiato = ashiato.gameObject;

		B.Layer(menu.gameObject, B.GUI);
		foreach (GameObject part in new[] { menu.Setting, menu.Share, menu.Shop, menu.Ashiato })
			part.SetActiveRecursively(false);
		return menu.gameObject;
	}

	/// <summary>One row of the visit history: the number, the cat's group and its photo (an atlas of every cat).</summary>
	static GameObject AshiatoRow()
	{
		exSprite row = B.Sprite("Ashiato", null);
		B.Label("Number", row.transform, -150, 0);
		B.Label("Name", row.transform, 0, 0);
		exSprite photo = B.Sprite("Photo", row.transform, -100, 0);
		photo.atlas = ScriptableObject.CreateInstance<exAtlas>();
		foreach (var cat in CatIds()) photo.atlas.elementNames.Add(cat[0]);
		B.Layer(row.gameObject, B.GUI);
		return row.gameObject;
	}

	/// <summary>The help menu: a button for each game's help pages and one for the cat help.</summary>
	static GameObject HelpMenu()
	{
		GUIRoomSubMenuHelpPanel help = B.Panel<GUIRoomSubMenuHelpPanel>("Help", null, 0, 0, 0);
		B.Button("Solitarie", help.transform, 0, 150);
		B.Button("MineSweeper", help.transform, 0, 50);
		B.Button("Cat", help.transform, 0, -50);
		B.Button("CloseHelp", help.transform, 190, 260);
		B.Layer(help.gameObject, B.GUI);
		return help.gameObject;
	}

	/// <summary>The cat help: four pages side by side, a page number, Back, Next and Close.</summary>
	static GameObject CatHelp()
	{
		GUICatHelpPanel panel = B.Panel<GUICatHelpPanel>("GUICatHelpPanel", null, 0, 0, -930);
		B.HelpPages(panel, panel.PageWidth, out panel.Pages, out panel.PageNumber, out panel.Back, out panel.Next);
		return panel.gameObject;
	}

	/// <summary>The login bonus: the day count, seven stamps and a board that closes it when touched.</summary>
	static GameObject LoginBonus()
	{
		GUIRoomLoginBonusPanel panel = B.Panel<GUIRoomLoginBonusPanel>("DailyLoginBonus", null, 0, 0, -930);
		panel.Background = B.Dim(panel.transform);
		panel.Foreground = B.Go("Foreground", panel.transform, 0, 0, -1);
		Transform fore = panel.Foreground.transform;
		B.Button("Board", fore, 0, 0, 400, 500);
		panel.DateCount = B.Label("DateCount", fore, 0, 180, "0");
		panel.StampList = new GameObject[7];
		for (int i = 0; i < 7; i++)
			panel.StampList[i] = B.Sprite("Stamp" + (i + 1), fore, -150 + 50 * i, 0).gameObject;
		panel.particle = B.Go("Particle", fore);
		B.Layer(panel.gameObject, B.GUI);
		return panel.gameObject;
	}

	/// <summary>The cat-day popup: the reward's icon (three frames), touched to take it.</summary>
	static GameObject Neconohi()
	{
		GUIRoomNeconohi popup = B.Panel<GUIRoomNeconohi>("Neconohi", null, 0, 0, -930);
		B.Box(popup.gameObject, 480, 800);
		popup.Icons = B.Clip(3);
		popup.Icon = B.Button("Icon", popup.transform, 0, 0, 200, 200).GetComponent<exSprite>();
		B.Layer(popup.gameObject, B.GUI);
		return popup.gameObject;
	}
}
