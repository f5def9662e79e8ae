// The start (stand-in for the Unity player): the first scene, the room. Builds the objects and the
// assets that the game's code loads by path; other parts (panels, menu, games) add theirs through
// the partial methods below.
using System;
using System.Collections.Generic;
using System.Globalization;
using SmoothMoves;
using UnityEngine;

public static partial class Scene
{
	public static GameObject GUIGroupManage;
	public static List<GUIPanel> Panels;
	/// <summary>ItemController's prefabs by item index; PanelAssets makes them.</summary>
	public static ItemBase[] ItemPrefabs;

	static partial void PanelAssets();
	static partial void MenuAssets();
	static partial void SolitaireAssets();
	static partial void MineSweeperAssets();
	static partial void ExtraAssets();
	static partial void PanelScene(Transform gui);
	static partial void ExtraScene(Player player, Transform gui);

	/// <summary>
	/// Unity's player loads the first scene from a built scene file and its prefabs from the
	/// project's Resources folders; this stub instead makes every prefab in code and registers it
	/// by path between BeginAssets and EndAssets, then builds the scene objects between BeginScene
	/// and EndScene, so RoomScene, and its Resources.Load of "Rooms/Room01", runs only after every
	/// asset part has registered its prefabs.
	/// </summary>
	public static void Build(Player player)
	{
		Host.BeginAssets();
		RoomAssets();
		PanelAssets();
		MenuAssets();
		SolitaireAssets();
		MineSweeperAssets();
		ExtraAssets();
		Host.EndAssets();

		Host.BeginScene();
		RoomScene(player);
		Host.EndScene();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static int I(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }

	//=========================================================================================
	// Assets of the room
	//=========================================================================================

	static void RoomAssets()
	{
		Host.RegisterAsset("Prefab/Empty", new GameObject("Empty"));
		GUIDialog dialog = Dialog<GUIDialog>("Dialog", null);
		B.Layer(dialog.gameObject, B.GUI);
		Host.RegisterAsset("Prefab/Dialog", dialog.gameObject);
		// the star that carries a game's result points to the face: the score and two particle emitters
		RewardStar star = B.Go<RewardStar>("RewardStar");
		star.Score = B.Label("Score", star.transform, 0, 0);
		star.particle1 = B.Go<ParticleEmitter>("Particle1", star.transform);
		star.particle2 = B.Go<ParticleEmitter>("Particle2", star.transform);
		Host.RegisterAsset("Prefab/RewardStar", star.gameObject);
		foreach (string bgm in Enum.GetNames(typeof(BGMClips)))
			Host.RegisterAsset("Sound/" + bgm, B.Sound(bgm));
		foreach (List<string> cat in CatIds())
			Host.RegisterAsset("Cat/" + cat[0], Cat(cat[0]));
		for (int i = 1; i <= 5; i++)
			Host.RegisterAsset(string.Format("Rooms/Room{0:00}", i), Room(string.Format("Room{0:00}", i)));
	}

	/// <summary>The CatIds that CatInfoList gives the cats of cats.txt.</summary>
	static List<List<string>> CatIds()
	{
		var ids = new List<List<string>>();
		int group = 0, j = 0;
		foreach (string[] row in B.Rows("cats.txt"))
		{
			if (row[0] == "group") { group = I(row[1]); j = 0; }
			else ids.Add(new List<string> { string.Format("Cat_{0:00}_{1:0}", group, ++j) });
		}
		return ids;
	}

	/// <summary>The cat's clips that loop until CatController stops them or its wait runs out.</summary>
	static readonly string[] sLoopingClips = { "walk", "sleep", "lie_sideface", "lie_frontface", "sit_sideface" };

	/// <summary>A cat prefab: the bone animation, its controller and a blank renderer.</summary>
	static GameObject Cat(string id)
	{
		GameObject go = B.Go(id);
		go.AddComponent<MeshRenderer>();
		BoneAnimation bones = go.AddComponent<BoneAnimation>();
		foreach (string clip in sLoopingClips)
			bones.clipLengths.Add(new BoneAnimation.ClipLength { name = clip, loop = true });
		CatController cat = go.AddComponent<CatController>();
		for (int i = 0; i < 8; i++) cat.textureSearchReplaceList.Add(new TextureSearchReplace());
		cat.partColors = new CatBodyPatternDef[0];
		cat.ExtraColors = new Color[] { Color.white, Color.black };
		return go;
	}

	static iTweenPath Path(Transform parent, string name, params float[] xy)
	{
		iTweenPath path = B.Go<iTweenPath>(name, parent);
		path.pathName = name;
		for (int i = 0; i + 1 < xy.Length; i += 2) path.nodes.Add(new Vector3(xy[i], xy[i + 1], 0));
		return path;
	}

	/// <summary>A piece of furniture: a cat that bumps it sits (CatController.OnTriggerEnter).</summary>
	static GameObject Furniture(string name, Transform room, float x, float y)
	{
		GameObject go = B.Go(name, room, x, y, 0);
		go.tag = "RoomObject";
		B.Box(go, 120, 120);
		return go;
	}

	/// <summary>A room: its background, three pieces of furniture and the cats' paths.</summary>
	static GameObject Room(string name)
	{
		GameObject go = B.Go(name);
		RoomController room = go.AddComponent<RoomController>();
		room.BackGroundBase = B.Go("BackGroundBase", go.transform, 0, 0, 100);
		B.Go("ItemRug", room.BackGroundBase.transform, 0, -100, 0);
		room.BackGroundOut = B.Go("BackGroundOut", go.transform, 0, 0, 200);
		room.RoomItemList = new GameObject[] {
			Furniture("ItemTower", go.transform, -150, 150),
			Furniture("ItemChair", go.transform, 150, 50),
			Furniture("ItemBed", go.transform, 0, -150) };
		Transform t = go.transform;
		room.PathTower = Path(t, "PathTower", -100, 0, -150, 200);
		room.PathTowerOut = Path(t, "PathTowerOut", -150, 200, -100, 0);
		room.PathTowerOutAfter = Path(t, "PathTowerOutAfter", -100, 0, -50, -50);
		room.PathChair = Path(t, "PathChair", 100, 0, 150, 80);
		room.PathChairOut = Path(t, "PathChairOut", 150, 80, 100, 0);
		room.PathChairOutAfter = Path(t, "PathChairOutAfter", 100, 0, 50, -50);
		room.PathBed = Path(t, "PathBed", 0, -100, 0, -150);
		room.PathBedOut = Path(t, "PathBedOut", 0, -150, 0, -100);
		room.PathBedOutAfter = Path(t, "PathBedOutAfter", 0, -100, 50, -50);
		room.PathOut = Path(t, "PathOut", 0, 0, 400, 100);
		room.IncomingPathList = new iTweenPath[] {
			Path(t, "In1", -400, 100, -250, 50, -100, 0),
			Path(t, "In2", 400, 100, 250, 50, 100, 0) };
		room.OutgoingPathList = new iTweenPath[] {
			Path(t, "Out1", -100, 0, -250, 50, -400, 100),
			Path(t, "Out2", 100, 0, 250, 50, 400, 100) };
		room.IgnoreNodeList = new Collision[0];
		return go;
	}

	//=========================================================================================
	// The scene
	//=========================================================================================

	static void RoomScene(Player player)
	{
		GameObject camera = B.Go("Main Camera", null, 0, 0, -1000);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AspectHelper>();

		B.Go<PlayerController>("PlayerController");
		GameStrings();
		CatInfos();
		Sounds();

		GameManager manager = B.Go<GameManager>("GameManager");
		manager.GameMain = B.Go("GameMain");
		GameObject room = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Rooms/Room01"));
		room.name = "Room01";
		room.transform.parent = manager.GameMain.transform;

		CatGenerator generator = B.Go<CatGenerator>("CatGenerator");
		generator.MinimumGenerateSpan = 10;
		Host.BeginAssets();   // the icons are prefabs: outside the scene, their clones live
		generator.EmotionHeart = Heart();
		generator.NewIcon = NewIconPrefab();
		generator.MaxFriendship = B.Go("MaxFriendshipIcon");
		generator.ZzzIcon = B.Go("ZzzIcon");
		Host.BeginScene();

		Items();

		GUIGroupManage = B.Go("GUIGroupManage");
		B.Layer(GUIGroupManage, B.GUI);
		GUIPanelManager panels = GUIGroupManage.AddComponent<GUIPanelManager>();
		LoginController login = GUIGroupManage.AddComponent<LoginController>();
		login.url = player.DateUrl;
		login.TestDate = string.Empty;
		Panels = new List<GUIPanel>();
		GUIRoomFacePanel face = FacePanel(GUIGroupManage.transform);
		Panels.Add(face);
		generator.CollectionMenuButton = face.transform.Find("BottomGroup/Collection").gameObject;
		PanelScene(GUIGroupManage.transform);
		ExtraScene(player, GUIGroupManage.transform);
		panels.Panels = Panels.ToArray();
		panels.MineSweeperPanels = new GUIPanel[0];
		panels.SolitariePanels = new GUIPanel[0];

		B.Go<ShopReceiver>("ShopReceiver");
		B.Go<FaceBookPostManager>("FaceBookPostManager");
	}

	static void GameStrings()
	{
		GameString strings = B.Go<GameString>("GameString");
		var list = new List<GameString.String>();
		foreach (string[] row in B.Rows("strings.txt"))
		{
			GameString.String s = new GameString.String();
			s.ID = row[0];
			s.Strings = new string[] { row[1].Replace("\\n", "\n") };
			list.Add(s);
		}
		strings.Strings = list.ToArray();
	}

	static void CatInfos()
	{
		CatInfoList infos = B.Go<CatInfoList>("CatInfoList");
		CatInfoGroup group = null;
		foreach (string[] row in B.Rows("cats.txt"))
		{
			if (row[0] == "group")
			{
				group = new CatInfoGroup();
				group.GroupId = I(row[1]);
				group.PrimaryRoomId = I(row[2]);
				group.GroupName = row[3];
				infos.TreeList.Add(group);
				continue;
			}
			CatInfo cat = new CatInfo();
			cat.CatName = row[1];
			cat.TypeId = I(row[2]);
			cat.Rarelity = I(row[3]);
			cat.Size = F(row[4]);
			cat.MaxFriendship = I(row[5]);
			cat.Level = I(row[6]);
			group.CatInfoList.Add(cat);
		}
	}

	static void Sounds()
	{
		GameObject go = B.Go("SoundController");
		go.AddComponent<AudioSource>();
		SoundController sound = go.AddComponent<SoundController>();
		sound.BGMPlayer = B.Go<AudioSource>("BGMPlayer", go.transform);
		sound.CATPlayer = B.Go<AudioSource>("CATPlayer", go.transform);
		var clips = new List<AudioClip>();
		foreach (string se in Enum.GetNames(typeof(SEClips))) clips.Add(B.Sound(se));
		sound.SEList = clips.ToArray();
	}

	static GameObject Heart()
	{
		CatHeart heart = B.Go<CatHeart>("EmotionHeart");
		heart.Gauge = B.Go("Gauge", heart.transform);
		heart.MaxHeart = B.Go("MaxHeart", heart.transform);
		heart.SmallHeart = B.Go("SmallHeart");
		heart.SmallHeart.AddComponent<exSprite>();
		heart.SmallHeart.AddComponent<SmallCatHeart>().HeartColors = new Color[] { Color.white };
		return heart.gameObject;
	}

	static GameObject NewIconPrefab()
	{
		FriendshipIcon icon = B.Go<FriendshipIcon>("NewIcon");
		icon.NewMark = B.Go("NewMark", icon.transform);
		icon.Star = B.Sprite("Star", icon.transform, 0, 0, 5).gameObject;
		icon.lifetime = 5;
		return icon.gameObject;
	}

	static void Items()
	{
		ItemController items = B.Go<ItemController>("ItemController");
		var infos = new List<ItemInfo>();
		foreach (string[] row in B.Rows("items.txt"))
		{
			ItemInfo info = new ItemInfo();
			info.Index = I(row[0]);
			info.Price = I(row[1]);
			info.Usage = I(row[2]);
			info.Friendship = I(row[3]);
			info.IsBuyable = row[4] == "1";
			info.IconOffset = new Vector3(F(row[5]), F(row[6]), 0);
			infos.Add(info);
		}
		items.Items = infos.ToArray();
		items.ItemPrefabs = ItemPrefabs ?? new ItemBase[infos.Count];
		items.ItemIconBack = B.Sprite("ItemIconBack", items.transform, 0, 0);
		items.ItemIcon = B.Sprite("ItemIcon", items.ItemIconBack.transform).transform;
		items.Fukidashi = B.Sprite("Fukidashi", items.transform);
		items.ItemUse = B.Clip(2);
		items.ItemIcons = B.Clip(infos.Count);
	}

	/// <summary>The face panel: points, coins, honor, gauge, the countdown and the room's buttons.</summary>
	static GUIRoomFacePanel FacePanel(Transform gui)
	{
		GameObject go = B.Go("GUIRoomFacePanel", gui, 0, 0, -500);
		GUIRoomFacePanel face = go.AddComponent<GUIRoomFacePanel>();
		face.GUILayerMask = B.GUIMask;
		Animation anim = go.AddComponent<Animation>();
		B.Anim(anim, "FaceHide", 0.5f);
		B.Anim(anim, "FaceShow", 0.5f);
		Transform top = B.Go("UI_UP", go.transform, 0, 360).transform;
		face.TopGroup = top.gameObject;
		B.Go("CoinBack", top);
		face.TextPoint = B.Label("TextPoint", top, -160, 0);
		face.TextCoin = B.Label("TextCoin", top, -40, 0);
		face.IconCoin = B.Go("IconCoin", top, -70, 0);
		face.TextTime = B.Label("TextTime", B.Go("TimeBack", top, -40, -30).transform, 0, 0);
		face.HonorBackground = B.Sprite("HonorBackground", top, 120, 0, 10);
		face.TextHonor = B.Label("TextHonor", face.HonorBackground.transform, 0, 0);
		face.CollectionGauge = B.Go("CollectionGauge", top, 120, -30);
		face.CollectionGauge.tag = "Screen";
		// The game buttons sit where GameManager puts them back after a game (local y -58 and -60).
		Transform bottom = B.Go("BottomGroup", go.transform, 0, -302).transform;
		face.BottomGroup = bottom.gameObject;
		face.Solitaire = B.Button("Solitaire", bottom, -180, -58).transform;
		face.MineSweeper = B.Button("MineSweeper", bottom, -90, -60).transform;
		B.Button("Item", bottom, 0, -58);
		B.Button("Collection", bottom, 90, -58);
		B.Button("Room", bottom, 180, -58);
		face.CollectionNew = B.Go("CollectionNew", bottom, 90, -28);
		face.ItemIcon = B.Go("ItemIcon", bottom, 0, -28);
		B.Button("Menu", go.transform, 190, -290);   // low, where a press places no item (as the other face buttons)
		face.UseCoin = CoinDialog(gui);
		face.UseTicket = TicketDialog(gui);
		return face;
	}

	/// <summary>The dialog parts that GUIDialog and its kinds share: a full-screen panel, message and buttons.</summary>
	static T Dialog<T>(string name, Transform parent, bool ok = true) where T : GUIDialog
	{
		GameObject go = B.Go(name, parent, 0, 0, -900);
		B.Box(go, 480, 800);
		T dialog = go.AddComponent<T>();
		dialog.GUILayerMask = B.GUIMask;
		dialog.Message = B.Label("Message", go.transform, 0, 40);
		dialog.ButtonYes = B.Button("Yes", go.transform, -80, -60);
		dialog.ButtonNo = B.Button("No", go.transform, 80, -60);
		if (ok) dialog.ButtonOk = B.Button("Ok", go.transform, 0, -120);
		return dialog;
	}

	static CoinRequestDialog CoinDialog(Transform gui)
	{
		CoinRequestDialog dialog = Dialog<CoinRequestDialog>("CoinRequestDialog", gui);
		dialog.Frame = B.Go("Frame", dialog.transform, 0, 0, -1);
		dialog.From = B.Label("From", dialog.Frame.transform, -60, -10);
		dialog.To = B.Label("To", dialog.Frame.transform, 60, -10);
		dialog.ButtonClose = B.Button("Close", dialog.transform, 190, 150);
		dialog.Border = B.Go<exSpriteBorder>("Border", dialog.transform);
		B.Layer(dialog.gameObject, B.GUI);
		dialog.gameObject.SetActiveRecursively(false);
		return dialog;
	}

	static TicketRequestDialog TicketDialog(Transform gui)
	{
		TicketRequestDialog dialog = Dialog<TicketRequestDialog>("TicketRequestDialog", gui, false);   // answers Yes or No
		dialog.Message.gameObject.AddComponent<TextImporter>().StringID = "USE_TICKET";
		dialog.From = B.Label("From", dialog.transform, -60, -10);
		dialog.To = B.Label("To", dialog.transform, 60, -10);
		B.Layer(dialog.gameObject, B.GUI);
		dialog.gameObject.SetActiveRecursively(false);
		return dialog;
	}
}
