// The start (stand-in for the Unity player): the first run (GUI/GUIOpeningPanel, Prefab/MainTutorial), the
// ending (Prefab/Ending), the debug panel (in the scene, shown with --debug), the scene helpers that these
// prefabs carry, and the capture scene of the editor tool CameraCapture (--capture).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Scene
{
	static partial void ExtraAssets()
	{
		Host.RegisterAsset("GUI/GUIOpeningPanel", OpeningPrefab());
		Host.RegisterAsset("Prefab/MainTutorial", TutorialPrefab());
		Host.RegisterAsset("Prefab/Ending", EndingPrefab());
	}

	static partial void ExtraScene(Player player, Transform gui)
	{
		B.Go<TaskExecutor>("TaskExecutor");
		DebugPanelObject().gameObject.SetActiveRecursively(player.DebugPanel);
	}

	static iTweenParameter TweenParam(string key, ParameterType type, string value)
	{
		iTweenParameter p = new iTweenParameter();
		p.Key = key;
		p.Type = type;
		p.Value = value;
		return p;
	}

	static exSpriteFont Caption(string name, Transform parent, float x, float y, string id)
	{
		exSpriteFont label = B.Label(name, parent, x, y);
		label.gameObject.AddComponent<TextImporter>().StringID = id;
		return label;
	}

	/// <summary>The opening: its clips, the title whose letters come one by one, the start button.</summary>
	static GameObject OpeningPrefab()
	{
		GameObject go = B.Go("GUIOpeningPanel", null, 0, 0, -800);
		GUIOpeningPanel panel = go.AddComponent<GUIOpeningPanel>();
		panel.GUILayerMask = B.GUIMask;
		Animation anim = go.AddComponent<Animation>();
		B.Anim(anim, "OpeningStart", 1f, 1f, "Callback");
		B.Anim(anim, "OpeningDisposer", 1f, 1f, "OnAnimationFinished");
		ClearMessage title = B.Go<ClearMessage>("Title", go.transform, 0, 150, -1);
		title.EmitDeltaTime = 0.1f;
		string letters = "CAT ROOM";
		title.CharList = new GameObject[letters.Length];
		for (int i = 0; i < letters.Length; i++)
		{
			title.CharList[i] = B.Label("Char" + i, title.transform, -105 + 30 * i, 0, letters.Substring(i, 1)).gameObject;
			title.CharList[i].active = false;
		}
		AnimationCallback callback = go.AddComponent<AnimationCallback>();
		callback.Target = title.gameObject;
		callback.Methods.Add("Emit");
		GameObject button = B.Button("Button", go.transform, 0, -280, 300, 80);
		Caption("Text", button.transform, 0, 0, "OPENING_START");
		iTweenCreator pulse = button.AddComponent<iTweenCreator>();
		pulse.Method = iTweenMethod.ScaleTo;
		pulse.Parameters = new iTweenParameter[] {
			TweenParam("scale", ParameterType.Vector, "1.1,1.1,1"),
			TweenParam("time", ParameterType.Single, "0.5"),
			TweenParam("looptype", ParameterType.LoopType, "pingPong"),
			TweenParam("easetype", ParameterType.EaseType, "easeInOutQuad") };
		B.Layer(go, B.GUI);
		return go;
	}

	static DialogSize TutoSize(float height, float buttonY, float messageY, float y, bool button)
	{
		DialogSize size = new DialogSize();
		size.Height = height;
		size.ButtonYPosition = buttonY;
		size.MessageYPosition = messageY;
		size.Position = new Vector3(0, y, -710);
		size.ButtonEnabled = button;
		return size;
	}

	/// <summary>The main tutorial: the dialog with Next, the finger, the highlight, the game choice, the cat mark.</summary>
	static GameObject TutorialPrefab()
	{
		GameObject go = B.Go("MainTutorial", null, 0, 0, -700);
		GUIMainTutoPanel tuto = go.AddComponent<GUIMainTutoPanel>();
		tuto.GUILayerMask = B.GUIMask;
		tuto.Background = B.Sprite("Background", go.transform, 0, 0);
		tuto.Finger = B.Sprite("Finger", go.transform, 0, -290).gameObject;
		tuto.FingerPositions = new Vector3[] { new Vector3(0, -290, -5), Vector3.zero, Vector3.zero, new Vector3(0, -60, -5) };
		tuto.Dialog = B.Go("Dialog", go.transform, 0, 1400, -10);
		tuto.Dialog.AddComponent<exSpriteBorder>().width = 400;
		tuto.Message = B.Label("Message", tuto.Dialog.transform, 0, 20);
		tuto.DialogImage = B.Sprite("DialogImage", tuto.Dialog.transform, 0, 80).gameObject;
		tuto.ButtonNext = B.Button("Next", tuto.Dialog.transform, 0, -60);
		tuto.Sizes = new DialogSize[] {
			TutoSize(200, -60, 20, 150, true), TutoSize(300, -110, -40, 150, true), TutoSize(200, 0, 20, 150, false),
			TutoSize(200, 0, 20, 250, false), TutoSize(200, 0, 20, 250, false), TutoSize(200, -60, 20, 150, true),
			TutoSize(200, -60, 20, 0, true), TutoSize(200, -60, 20, 250, true) };
		tuto.TutoGame = B.Go("TutoGame", go.transform, 0, -250, -5);
		B.Sprite("ArrowSolitaire", tuto.TutoGame.transform, -180, 0);
		B.Sprite("ArrowMineSweeper", tuto.TutoGame.transform, -90, 0);
		Caption("TutoGameText", tuto.TutoGame.transform, -135, 60, "MAIN_TUTO_9");
		tuto.TutoCat = B.Sprite("TutoCat", go.transform).gameObject;
		B.Go<AnimateLocalPosition>("Arrow", tuto.TutoCat.transform).LocalPosition = new Vector3(0, 150, 0);
		B.Layer(go, B.GUI);
		return go;
	}

	/// <summary>The ending: the fades, the logo rising into place (tapped to go on), the messages, the confetti and each room's cats.</summary>
	static GameObject EndingPrefab()
	{
		GameObject go = B.Go("Ending", null, 0, 0, -850);
		GUIEndingController ending = go.AddComponent<GUIEndingController>();
		ending.GUILayerMask = B.GUIMask;
		ending.StateIndex = 1;
		Animation anim = go.AddComponent<Animation>();
		B.Anim(anim, "EndingFadeIn", 1f);
		B.Anim(anim, "EndingFadeOut", 1f, 1f, "FadeOutCompleted");
		ending.ScreenMask = B.Sprite("ScreenMask", go.transform, 0, 0, -20).gameObject;
		VerticalScrollPanel rise = B.Go<VerticalScrollPanel>("Rise", go.transform);
		rise.GUILayerMask = B.GUIMask;
		rise.clip = rise.gameObject.AddComponent<exSoftClip>();
		rise.clip.width = 480;
		rise.clip.height = 800;
		rise.ScollViewContent = B.Go("Content", rise.transform, 0, -300).transform;   // springs up into place
		ending.Logo = B.Button("Logo", rise.ScollViewContent, 0, 0, 300, 300);
		ending.Conguratulation = Caption("Conguratulation", go.transform, 0, 1000, "ENDING_CONGRATULATION").gameObject;
		ending.ThankYou = Caption("ThankYou", go.transform, 0, -1000, "ENDING_THANKYOU").gameObject;
		ending.ThankYou.AddComponent<SpriteFontHelper>().WrapLength = 24;
		Explode confetti = B.Go<Explode>("Confetti", go.transform, 0, 0, -2);
		confetti.Particles = new GameObject[6];
		for (int i = 0; i < confetti.Particles.Length; i++)
			confetti.Particles[i] = B.Sprite("Particle" + i, confetti.transform).gameObject;
		GameObject sparkle = B.Sprite("Sparkle", go.transform, 0, 200, -3).gameObject;   // a one-shot effect
		Animation shine = sparkle.AddComponent<Animation>();
		shine.clip = B.Anim(shine, "Sparkle", 1f);
		shine.playAutomatically = true;
		sparkle.AddComponent<AnimationHelper>().Finish = AnimationHelper.ANIMATION_FINISH.DESTROY;
		ending.RoomIdList = new List<RoomCatIdList>();
		for (int i = 0; i < 5; i++)
		{
			RoomCatIdList room = new RoomCatIdList();
			room.CatList = new List<EndingCatInfo>();
			ending.RoomIdList.Add(room);
		}
		int serial = 0, roomIndex = 0;
		foreach (string[] row in B.Rows("cats.txt"))
		{
			if (row[0] == "group") { roomIndex = I(row[2]); continue; }
			List<EndingCatInfo> cats = ending.RoomIdList[roomIndex].CatList;
			EndingCatInfo cat = new EndingCatInfo();
			cat.CatId = serial++;
			cat.position = new Vector3(-150 + 150 * cats.Count, -100, 0);
			cats.Add(cat);
		}
		B.Layer(go, B.GUI);
		return go;
	}

	/// <summary>The debug panel: a button for each thing GUIDebugPanel does, in a row along the top edge (above every
	/// other button, board, card and pile). Outside GUIGroupManage, so that the room's items still take input.</summary>
	static GUIDebugPanel DebugPanelObject()
	{
		GameObject go = B.Go("GUIDebugPanel", null, 0, 0, -600);
		GUIDebugPanel panel = go.AddComponent<GUIDebugPanel>();
		panel.GUILayerMask = B.GUIMask;
		string[] names = { "COIN", "POINT", "CAT_NEW", "MATATABI", "DOUBLE_POINT", "INIT", "ALL_CAT", "TIME_1", "TIME_2",
			"TIME_10", "REMOVEADS", "MINESWEEPERTUTO", "SORITARIETUTO", "WHEREISMINE", "NEKONOHI", "ENDING", "Close" };
		for (int i = 0; i < names.Length; i++)
			B.Button(names[i], go.transform, -224 + 28 * i, 383, 26, 30);
		B.Layer(go, B.GUI);
		return panel;
	}

	/// <summary>The capture scene of the editor tool: a camera with CameraCapture over a locator, every cat listed.</summary>
	public static void BuildCapture(Player player)
	{
		Host.BeginAssets();
		Host.RegisterAsset("Prefab/Empty", new GameObject("Empty"));
		var ids = new List<string>();
		foreach (List<string> cat in CatIds())
		{
			Host.RegisterAsset("Cat/" + cat[0], Cat(cat[0]));
			ids.Add(cat[0]);
		}
		Host.EndAssets();

		Directory.CreateDirectory("Assets/Captured");   // the project folder it writes into, under the working directory
		Host.BeginScene();
		GameObject camera = B.Go("Main Camera", null, 0, 0, -1000);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AspectHelper>();
		CameraCapture capture = camera.AddComponent<CameraCapture>();
		capture.CatPrefabs = ids.ToArray();
		capture.Locator = B.Go("Locator");
		Host.EndScene();
	}
}
