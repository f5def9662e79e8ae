// The start (stand-in for the Unity player): the room's panels and what playing with a cat shows. The item
// prefabs (ItemController.ItemPrefabs), GUI/GUIRoomItemPanel, GUI/GUIRoomRoomPanel, Prefab/FriendMax,
// Prefab/CoinAddEffect, and in the scene the collection and detail panels (GUIPanelManager.Panels).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
	static partial void PanelAssets()
	{
		PanelParts.Assets();
	}

	static partial void PanelScene(Transform gui)
	{
		PanelParts.SceneParts(gui);
	}

	/// <summary>The parts of issue 6, kept apart from the other parts' helpers.</summary>
	static class PanelParts
	{
		static GameObject sGroupPrefab, sIconPrefab;
		static exAtlas sIconAtlas;

		public static void Assets()
		{
			List<string[]> items = B.Rows("items.txt");
			ItemPrefabs = new ItemBase[items.Count];
			for (int i = 0; i < items.Count; i++) ItemPrefabs[i] = Item(i);
			Host.RegisterAsset("GUI/GUIRoomItemPanel", ItemPanel(items));
			Host.RegisterAsset("GUI/GUIRoomRoomPanel", RoomPanel());
			Host.RegisterAsset("Prefab/FriendMax", FriendMaxPrefab());
			Host.RegisterAsset("Prefab/CoinAddEffect", CoinEffect());
			sIconAtlas = ScriptableObject.CreateInstance<exAtlas>();
			foreach (List<string> cat in CatIds()) sIconAtlas.elementNames.Add(cat[0]);
			sIconAtlas.elementNames.Add("no_date");
			sGroupPrefab = CatGroupPrefab();
			sIconPrefab = CatIconPrefab();
		}

		public static void SceneParts(Transform gui)
		{
			Panels.Add(CollectionPanel(gui));
			Panels.Add(DetailPanel(gui));
		}

		/// <summary>A button whose default clip has the frames the code switches between.</summary>
		static GameObject Framed(string name, Transform parent, float x, float y, int frames)
		{
			GameObject go = B.Button(name, parent, x, y);
			go.AddComponent<exSpriteAnimation>().defaultAnimation = B.Clip(frames);
			return go;
		}

		/// <summary>A panel: a full-screen body that takes the touches, its Background and the sliding Foreground.</summary>
		static T Panel<T>(string name, Transform parent, float z) where T : GUIPanel
		{
			GameObject go = B.Go(name, parent, 0, 0, z);
			B.Box(go, 480, 800);
			T panel = go.AddComponent<T>();
			panel.GUILayerMask = B.GUIMask;
			panel.Background = B.Sprite("Background", go.transform, 0, 0);
			panel.Foreground = B.Go("Foreground", go.transform, 0, 0, -2);
			return panel;
		}

		static exSpriteFont Caption(string name, Transform parent, float x, float y, string id)
		{
			exSpriteFont label = B.Label(name, parent, x, y);
			label.gameObject.AddComponent<TextImporter>().StringID = id;
			return label;
		}

		//=====================================================================================
		// Items and the play with a cat
		//=====================================================================================

		static readonly string[] sItemKeys = { "ITEM_SETARIA", "ITEM_BALL", "ITEM_OMOTYABADO", "ITEM_KARIKARI", "ITEM_MATATABI" };

		/// <summary>The item of that index (CatController plays 1 ball, 2 bird, 3 food, 4 silvervine, else foxtail).</summary>
		static ItemBase Item(int index)
		{
			GameObject go = B.Go("Item" + index);
			go.tag = "Item";
			B.Box(go, 80, 80).isTrigger = true;
			go.AddComponent<exSprite>();
			ItemBase item;
			exSpriteAnimClip clip = B.Clip(2);
			exSpriteAnimClip lost = B.Clip(2);
			lost.name = "ItemLost";
			switch (index)
			{
				case 1: item = go.AddComponent<ItemBall>(); break;
				case 2: item = go.AddComponent<ItemBird>(); break;
				case 3:
					ItemFood food = go.AddComponent<ItemFood>();
					go.AddComponent<MeshRenderer>();
					food.KariKari = B.Sprite("KariKari", go.transform, 0, 40);
					food.Food = B.Sprite("Food", go.transform, 0, 0, 2);
					exSpriteAnimClip eat = B.Clip(2);
					eat.name = "ItemFood";
					food.Food.GetComponent<exSpriteAnimation>().animations.Add(eat);
					// OnRotated restarts the clip at 0.5 s, so CreateFood (at 1 s) comes once a play
					clip.length = 1.5f;
					clip.events.Add(new exSpriteAnimClip.EventInfo { time = 1f, methodName = "CreateFood" });
					item = food;
					break;
				case 4:
					ItemSilvervine vine = go.AddComponent<ItemSilvervine>();
					vine.Cap = B.Sprite("Cap", go.transform, 0, 30);
					vine.Matatabi = B.Sprite("Matatabi", go.transform, 0, 0);
					vine.Particle = B.Go("Particle", go.transform);
					item = vine;
					break;
				default: item = go.AddComponent<ItemSetaria>(); break;
			}
			// a lost ball or bird goes when its lost clip ends (food and silvervine remove themselves)
			if (index == 1 || index == 2) lost.events.Add(new exSpriteAnimClip.EventInfo { time = 1f, methodName = "ItemStop" });
			item.Animation = go.AddComponent<exSpriteAnimation>();
			item.Animation.defaultAnimation = clip;
			item.Animation.animations.Add(lost);
			item.NameKey = sItemKeys[index];
			return item;
		}

		static GameObject FriendMaxPrefab()
		{
			FriendMax max = B.Go<FriendMax>("FriendMax", null, 0, 100, -800);
			max.SmallHeart = B.Go("SmallHeart");
			max.SmallHeart.AddComponent<exSprite>();
			max.SmallHeart.AddComponent<SmallCatHeart>().HeartColors = new Color[] { Color.white };
			max.ParticleEffect = B.Go("ParticleEffect", max.transform);
			return max.gameObject;
		}

		static GameObject CoinEffect()
		{
			CoinAddEffect effect = B.Go<CoinAddEffect>("CoinAddEffect", null, 0, 100, -800);
			effect.Coins = new List<GameObject>();
			for (int i = 0; i < 3; i++) effect.Coins.Add(B.Sprite("Coin" + (i + 1), effect.transform, -40 + 40 * i, 0).gameObject);
			return effect.gameObject;
		}

		//=====================================================================================
		// The item panel: a row an item (Use_N, Get_N or the shop's Buy)
		//=====================================================================================

		static GameObject ItemPanel(List<string[]> items)
		{
			GUIRoomItemPanel panel = Panel<GUIRoomItemPanel>("GUIRoomItemPanel", null, -600);
			Transform fg = panel.Foreground.transform;
			panel.TextPoint = B.Label("HavePoint", fg, -60, 330);
			B.Button("Close", fg, 190, 330);
			panel.Fukidashi = B.Sprite("Fukidashi", fg, 120, 0).transform;
			panel.Items = new ItemInfoButton[items.Count];
			for (int i = 0; i < items.Count; i++)
			{
				ItemInfoButton row = B.Go<ItemInfoButton>("Item" + (i + 1), fg, 0, 230 - 110 * i);
				row.Index = i;
				row.Price = int.Parse(items[i][1]);   // greys Get_N while the points are short
				B.Sprite("Icon", row.transform, -180, 0);
				row.NameShow = Caption("Name", row.transform, -90, 20, sItemKeys[i]);
				row.CountShow = B.Label("Count", row.transform, -90, -20);
				row.UseButton = Framed("Use_" + (i + 1), row.transform, 40, 0, 3).GetComponent<exSprite>();
				if (items[i][4] == "1") row.GetButton = Framed("Get_" + (i + 1), row.transform, 150, 0, 2).GetComponent<exSprite>();
				else if (i > 0) B.Button("Buy", row.transform, 150, 0);
				panel.Items[i] = row;
			}
			B.Layer(panel.gameObject, B.GUI);
			return panel.gameObject;
		}

		//=====================================================================================
		// The room panel: Room01..05, the room's name, message, picture and price, ButtonRoomUse
		//=====================================================================================

		static GameObject RoomPanel()
		{
			GUIRoomRoomPanel panel = Panel<GUIRoomRoomPanel>("GUIRoomRoomPanel", null, -600);
			Transform fg = panel.Foreground.transform;
			panel.TextPoint = B.Label("HavePoint", fg, -60, 330);
			B.Button("Close", fg, 190, 330);
			panel.Fukidashi = B.Sprite("Fukidashi", fg, 0, 260).transform;
			List<string[]> rows = B.Rows("rooms.txt");
			panel.Rooms = new RoomInfo[rows.Count];
			for (int i = 0; i < rows.Count; i++)
			{
				RoomInfo room = B.Button(rows[i][0], fg, -180 + 90 * i, 200).AddComponent<RoomInfo>();
				room.Price = int.Parse(rows[i][1]);
				room.GUIRoomRoomPanel = panel;
				room.Image = B.Sprite("Image", room.transform).gameObject;
				panel.Rooms[i] = room;
			}
			panel.Name = B.Label("RoomName", fg, 0, 120);
			panel.RoomImage = B.Sprite("RoomImage", fg, 0, 0, rows.Count).GetComponent<exSpriteAnimation>();
			panel.Message = new exSpriteFont[2];
			panel.Message[0] = B.Label("RoomMessage", fg, 0, -120);
			panel.Buy = B.Go("BuyGroup", fg, 0, -160);
			panel.Pt = B.Label("Pt", panel.Buy.transform, 0, 40);
			panel.Message[1] = B.Label("BuyMessage", panel.Buy.transform, 0, 0);
			B.Sprite("Lock", panel.Buy.transform, 0, 80);
			panel.ButtonRoomUse = Framed("ButtonRoomUse", fg, 0, -300, 4).GetComponent<exSpriteAnimation>();
			B.Layer(panel.gameObject, B.GUI);
			return panel.gameObject;
		}

		//=====================================================================================
		// The collection (groups of cat icons, the rate) and a cat's detail (stars, Call)
		//=====================================================================================

		static GameObject CatGroupPrefab()
		{
			CatGroup group = B.Go<CatGroup>("CatGroup");
			group.Background = B.Sprite("GroupBack", group.transform, 0, 0, 2).GetComponent<exSpriteAnimation>();
			group.UnCompleteMask = B.Sprite("UnCompleteMask", group.transform, 0, 0);
			group.Title = B.Label("Title", group.transform, -100, 60);
			B.Layer(group.gameObject, B.GUI);
			return group.gameObject;
		}

		static GameObject CatIconPrefab()
		{
			GameObject go = B.Button("CatIcon", null, 0, 0, 0);
			go.AddComponent<MeshRenderer>();
			CatIcon icon = go.AddComponent<CatIcon>();
			icon.Star = B.Sprite("Star", go.transform, 0, -35, 5).GetComponent<exSpriteAnimation>();
			icon.Image = B.Sprite("Image", go.transform);
			icon.Image.atlas = sIconAtlas;
			icon.NewImage = B.Sprite("NewImage", go.transform, 30, 30);
			B.Layer(go, B.GUI);
			return go;
		}

		static GUIRoomCollectionPanel CollectionPanel(Transform gui)
		{
			GUIRoomCollectionPanel panel = Panel<GUIRoomCollectionPanel>("GUIRoomCollectionPanel", gui, -600);
			panel.ScrollDetect = true;
			panel.DeactiveOnHide = true;
			Transform fg = panel.Foreground.transform;
			panel.CollectionRate = B.Label("CollectionRate", fg, -60, 340);
			B.Button("Close", fg, 190, 340);
			panel.Complete = B.Sprite("Complete", fg, -160, 340).gameObject;
			panel.ScrollView = B.Go<exSoftClip>("ScrollView", fg);
			panel.ScrollViewContent = B.Go("Content", panel.ScrollView.transform);
			panel.CatGroupPrefab = sGroupPrefab;
			panel.CatIconPrefab = sIconPrefab;
			panel.CatIconAtlasList = new List<exAtlas> { sIconAtlas };
			panel.IconPositions = new List<GUIRoomCollectionPanel.CatIconPositions>();
			int most = 0, count = 0;
			foreach (string[] row in B.Rows("cats.txt")) most = Mathf.Max(most, count = row[0] == "group" ? 0 : count + 1);
			for (int n = 1; n <= most; n++)
			{
				var at = new GUIRoomCollectionPanel.CatIconPositions { positions = new List<Vector3>() };
				for (int i = 0; i < n; i++) at.positions.Add(new Vector3(-150 + 300f * i / Mathf.Max(1, n - 1), 0, -1));
				panel.IconPositions.Add(at);
			}
			panel.gameObject.SetActiveRecursively(false);
			return panel;
		}

		static GUIRoomDetailPanel DetailPanel(Transform gui)
		{
			GUIRoomDetailPanel panel = Panel<GUIRoomDetailPanel>("GUIRoomDetailPanel", gui, -700);
			panel.DeactiveOnHide = true;
			Transform fg = panel.Foreground.transform;
			panel.TextCatGroupName = B.Label("TextCatGroupName", fg, -60, 340);
			B.Button("Close", fg, 190, 340);
			panel.TextCatName = B.Label("TextCatName", fg, 0, 280);
			panel.Stars = new GameObject[5];
			for (int i = 0; i < 5; i++) panel.Stars[i] = B.Sprite("Star" + (i + 1), fg, -100 + 50 * i, 230).gameObject;
			foreach (GameObject star in panel.Stars) star.tag = "Screen";
			panel.Locator = B.Go("Locator", fg, 0, 0);
			panel.TextCatDescription = B.Label("TextCatDescription", fg, 0, -200);
			B.Button("Call", fg, 0, -300);
			panel.gameObject.SetActiveRecursively(false);
			return panel;
		}
	}
}
