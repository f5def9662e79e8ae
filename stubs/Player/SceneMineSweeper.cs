// The start (stand-in for the Unity player), part minesweeper: Prefab/MineSweeper ("Border/MineSweeper" with the
// controller, its block, flag and mouse prefabs, the minimap and scroll bars, the clear and game-over messages;
// "GUIPanelManager" with the face, the new-game panel and the four result panels), Prefab/MineSweeperTutorial,
// Prefab/MineSweeperMapTutorial, Prefab/GUIMineSweeperHelpPanel.
using UnityEngine;

public static partial class Scene
{
	static partial void MineSweeperAssets()
	{
		GameObject mine = MinePrefab();
		Host.RegisterAsset("Prefab/MineSweeper", mine);
		Host.RegisterAsset("Prefab/MineSweeperTutorial", MineTutorial());
		Host.RegisterAsset("Prefab/MineSweeperMapTutorial", MineMapTutorial());
		Host.RegisterAsset("Prefab/GUIMineSweeperHelpPanel", MineHelp());
	}

	static MineSweeperLevel MineLevel(string name, int size, int mice)
	{
		MineSweeperLevel level = new MineSweeperLevel();
		level.LevelName = name;
		level.Size = new Vector2(size, size);
		level.Mine = mice;
		return level;
	}

	static exSpriteAnimClip MineClip(string name, int frames)
	{
		exSpriteAnimClip clip = B.Clip(frames);
		clip.name = name;
		return clip;
	}

	/// <summary>A block (56 x 56, on the default layer so that only the controller's own raycast sees it) with its
	/// "Number" (8 frames), the flag (clip "Flag", a wrong-flag mark) and the mouse (clips "MouseOut", "MouseOuting").</summary>
	static GameObject MineBlock()
	{
		MineSweeperBlock block = B.Go<MineSweeperBlock>("Block");
		block.gameObject.AddComponent<exSprite>();
		B.Box(block.gameObject, 56, 56);
		B.Sprite("Number", block.transform, 0, 0, 8).tag = "Screen";
		exSpriteAnimation flag = B.Go<exSpriteAnimation>("Flag");
		flag.animations.Add(MineClip("Flag", 2));
		B.Sprite("Wrong", flag.transform).tag = flag.tag = "Screen";
		block.PrefabFlag = flag.gameObject;
		exSpriteAnimation mouse = B.Go<exSpriteAnimation>("Mouse");
		mouse.tag = "Screen";
		mouse.gameObject.AddComponent<exSprite>();
		mouse.gameObject.AddComponent<Mouse>();
		mouse.animations.Add(MineClip("MouseOut", 4));
		mouse.animations.Add(MineClip("MouseOuting", 4));
		block.PrefabMouse = mouse.gameObject;
		return block.gameObject;
	}

	/// <summary>The game: the board fills x -224..224, y -304..144 (8 x 8 blocks of 56); above it the clock and the
	/// minimap, below it the scroll bar and the face's buttons. The GUI lies in front of the board, behind the
	/// room's dialogs and the debug panel (z -600).</summary>
	static GameObject MinePrefab()
	{
		GameObject root = B.Go("MineSweeper", null, 0, 0, -400);
		Transform border = B.Go("Border", root.transform).transform;
		MineSweeperController ms = B.Go<MineSweeperController>("MineSweeper", border);
		ms.Levels = new[] { MineLevel("Baby", 8, 10), MineLevel("Easy", 12, 22), MineLevel("Normal", 15, 35),
			MineLevel("Hard", 18, 55), MineLevel("Monster", 20, 80) };
		ms.Board = B.Go("Board", ms.transform).transform;

		// The minimap: its own parent, a renderer, a 100 x 100 sprite, the viewing frame and the view's UVs.
		Transform mapRoot = B.Go("MiniMap", border, 170, 260, -10).transform;
		MapController map = B.Go<MapController>("Map", mapRoot);
		map.gameObject.AddComponent<MeshRenderer>();
		exSprite mapSprite = map.gameObject.AddComponent<exSprite>();
		mapSprite.width = mapSprite.height = 100;
		map.Frame = B.Go<exSpriteBorder>("Frame", map.transform);
		map.ChangeUvs = B.Go<ChangeUvs>("MapView", map.transform);
		map.ChangeUvs.gameObject.AddComponent<MeshRenderer>();
		map.ChangeUvs.Material = new Material();
		map.ChangeUvs.UvGroups = new ChangeUvs.UvGroup[4];
		int[] sizes = { 12, 15, 18, 20 };
		for (int i = 0; i < 4; i++)
		{
			ChangeUvs.UvGroup group = new ChangeUvs.UvGroup();
			group.Name = sizes[i] + "x" + sizes[i];
			group.Size = new Vector2(sizes[i], sizes[i]);
			float f = 8f / sizes[i];
			group.Uvs = new[] { new Vector2(0, 0), new Vector2(f, 0), new Vector2(0, f), new Vector2(f, f) };
			map.ChangeUvs.UvGroups[i] = group;
		}
		ms.Map = map;

		// The scroll bars: the horizontal one runs x -180..180 under the board, the vertical one y 120..-280 beside it.
		ScrollController scroll = B.Go<ScrollController>("Scroll", border);
		scroll.HorizontalBar = B.Sprite("HorizontalBar", scroll.transform, -180, -315);
		scroll.VercitalBar = B.Sprite("VerticalBar", scroll.transform, 232, 120);
		scroll.HorizontalBarInfo = new Rect(-180, 180, 0, 0);
		scroll.VercitalBarInfo = new Rect(120, -280, 0, 0);
		ms.Scroll = scroll;

		ClearMessage clear = B.Go<ClearMessage>("ClearMessage", border, 0, 0, -300);
		clear.CharList = new GameObject[] { B.Label("ClearText", clear.transform, 0, 0, "Clear!").gameObject };
		clear.EmitDeltaTime = 0.2f;
		ms.ClearMessage = clear.gameObject;

		GameObject gui = B.Go("GUIPanelManager", root.transform, 0, 0, -100);
		GUIPanelManager manager = gui.AddComponent<GUIPanelManager>();

		GUIMineSweeperFace face = B.Panel<GUIMineSweeperFace>("MineSweeperFace", gui.transform, 0, 0, 0);
		face.MineSweeperController = ms;
		ms.Face = face;
		GameObject hud = B.Go("HUD", face.transform, 0, 360);
		ms.MouseIcon = B.Sprite("MouseIcon", hud.transform, -200, 0).gameObject;
		ms.ShowTime = B.Label("Time", hud.transform, -120, 0, "00:00:00");
		string[] buttons = { "Start", "Help", "Menu", "Room" };
		face.Buttons = new GameObject[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
		{
			face.Buttons[i] = B.Button(buttons[i], face.transform, -180 + 120 * i, -360);
			B.Sprite("Icon", face.Buttons[i].transform);
		}
		face.Menu = face.Buttons[2];
		face.HiddenAtInitialize = new GameObject[0];
		// The face's Next hides its parent, the game-over message.
		ms.GameOverMessage = B.Go("GameOverMessage", face.transform, 0, 0, -50);
		B.Label("GameOver", ms.GameOverMessage.transform, 0, -200, "Game over");
		B.Button("Next", ms.GameOverMessage.transform, 0, -260, 120, 50);

		// The level buttons lie in a row at the board's foot, clear of the debug panel's buttons.
		GUIMineSweeperNewGamePanel newGame = B.Panel<GUIMineSweeperNewGamePanel>("MineSweeperNewGame", gui.transform, 0, 0, -60);
		newGame.HUD = hud;
		for (int i = 0; i < ms.Levels.Length; i++)
			B.Button(ms.Levels[i].LevelName, newGame.transform, -180 + 90 * i, -260, 80, 50);

		ms.ResultL = MineResult("ResultL", gui.transform, ms);
		ms.ResultDL = MineResult("ResultDL", gui.transform, ms);
		ms.ResultW = MineResult("ResultW", gui.transform, ms);
		ms.ResultDW = MineResult("ResultDW", gui.transform, ms);
		manager.MineSweeperPanels = new GUIPanel[] { face, newGame, ms.ResultL, ms.ResultDL, ms.ResultW, ms.ResultDW };
		manager.SolitariePanels = new GUIPanel[0];

		B.Layer(root, B.GUI);
		ms.PrefabBlock = MineBlock();
		foreach (GameObject hidden in new[] { ms.ClearMessage, ms.GameOverMessage, ms.ResultL.gameObject,
			ms.ResultDL.gameObject, ms.ResultW.gameObject, ms.ResultDW.gameObject })
			hidden.SetActiveRecursively(false);
		return root;
	}

	/// <summary>A result: a full-screen background (a tap ends the count-up), a row a count, the points on their
	/// background, the double-point mark and ResultRoom.</summary>
	static GUIMineSweeperResultPanel MineResult(string name, Transform gui, MineSweeperController ms)
	{
		GUIMineSweeperResultPanel panel = B.Panel<GUIMineSweeperResultPanel>(name, gui, 0, 0, -90);
		panel.MineSweeperController = ms;
		B.Dim(panel.transform);
		string[] rows = { "BlockOpen", "Flag", "FlagWrong", "BlockCount", "MineCount", "Bonus", "Total" };
		exSpriteFont[] labels = new exSpriteFont[rows.Length];
		for (int i = 0; i < rows.Length; i++)
			labels[i] = B.Label(rows[i], B.Go(rows[i] + "Row", panel.transform, 0, 250 - 40 * i, -2).transform, 100, 0);
		panel.BlockOpen = labels[0];
		panel.Flag = labels[1];
		panel.FlagWrong = labels[2];
		panel.BlockCount = labels[3];
		panel.MineCount = labels[4];
		panel.Bonus = labels[5];
		panel.Total = labels[6];
		GameObject point = B.Go("PointGroup", panel.transform, 0, -60, -2);
		panel.PointBackground = B.Sprite("PointBackground", point.transform);
		panel.Point = B.Label("Point", panel.PointBackground.transform, 0, 0);
		panel.DoublePoint = B.Label("DoublePoint", panel.transform, 150, -60, "x2").gameObject;
		B.Button("ResultRoom", panel.transform, 0, -200, 120, 60, -3);
		return panel;
	}

	/// <summary>The first-time tutorial: a message, a finger walking two paths (a tap, then a flag taken off) and
	/// the button that goes Next, Next1, Start.</summary>
	static GameObject MineTutorial()
	{
		GUIMineSweeperTutoPanel panel = B.Panel<GUIMineSweeperTutoPanel>("MineSweeperTutorial", null, 0, 0, -800);
		B.Box(panel.gameObject, 480, 800);
		panel.Border = B.Go<exSpriteBorder>("Border", panel.transform, 0, 250, -1);
		panel.BorderText = B.Label("BorderText", panel.Border.transform, 0, 40);
		panel.Message = B.Label("Message", panel.Border.transform, 0, 0);
		GameObject next = B.Button("Next", panel.transform, 0, -250, 120, 60, -5);
		panel.BorderButton = B.Go<exSpriteBorder>("BorderButton", next.transform);
		panel.BorderButtonBack = B.Sprite("BorderButtonBack", next.transform);
		panel.ButtonText = B.Label("ButtonText", next.transform, 0, 0);
		panel.Finger = B.Go("Hand", panel.transform, 100, -100, -10);
		B.Sprite("Finger", panel.Finger.transform);
		panel.Flag = B.Sprite("Flag", panel.transform, -28, 78, -10).gameObject;
		panel.Path1 = B.Go<iTweenPath>("MineTutoPath1", panel.transform);
		panel.Path1.pathName = "MineTutoPath1";
		panel.Path1.nodes.AddRange(new[] { new Vector3(100, -100, -810), new Vector3(0, 0, -810), new Vector3(-28, 50, -810) });
		panel.Path2 = B.Go<iTweenPath>("MineTutoPath2", panel.transform);
		panel.Path2.pathName = "MineTutoPath2";
		panel.Path2.nodes.AddRange(new[] { new Vector3(100, -100, -810), new Vector3(-28, 50, -810) });
		B.Layer(panel.gameObject, B.GUI);
		return panel.gameObject;
	}

	/// <summary>The minimap's explanation: a finger beside the map and Next.</summary>
	static GameObject MineMapTutorial()
	{
		GUIMineSweeperMapTutoPanel panel = B.Panel<GUIMineSweeperMapTutoPanel>("MineSweeperMapTutorial", null, 0, 0, -800);
		B.Box(panel.gameObject, 480, 800);
		panel.Finger = B.Sprite("Finger", panel.transform, 170, 180).gameObject;
		panel.Finger.active = false;
		B.Button("Next", panel.transform, 0, -250, 120, 60, -5);
		B.Layer(panel.gameObject, B.GUI);
		return panel.gameObject;
	}

	/// <summary>The help: four pages side by side, a page number, Back, Next and Close.</summary>
	static GameObject MineHelp()
	{
		GUIMineSweeperHelpPanel panel = B.Panel<GUIMineSweeperHelpPanel>("GUIMineSweeperHelpPanel", null, 0, 0, -930);
		B.HelpPages(panel, panel.PageWidth, out panel.Pages, out panel.PageNumber, out panel.Back, out panel.Next);
		return panel.gameObject;
	}
}
