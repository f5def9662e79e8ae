// The start (stand-in for the Unity player), part solitaire: Prefab/Solitaire (the CardGenerator with its card
// prefab of 52 faces, the stock "Seed", the waste "SeedFace", columns "Field1".."Field7", foundations
// "Stack1".."Stack4", the face with its counters and buttons, the four result panels, the rule panel and its help,
// the clear mark, and a GUIPanelManager that hands the rule panel to the room's), Prefab/SoritarieTutorial,
// Prefab/GUISolitarieHelpPanel.
// Table layout (480 x 800 screen): counters at y 365, foundations x -183..0 and the stock at x 183 on y 280, the
// waste between them, seven columns 61 apart from x -183 on y 180, the face's buttons at y -311 (-391 without ads).
using UnityEngine;

public static partial class Scene
{
	static partial void SolitaireAssets()
	{
		Host.RegisterAsset("Prefab/Solitaire", SolitairePrefab());
		Host.RegisterAsset("Prefab/SoritarieTutorial", SolTutorial());
		Host.RegisterAsset("Prefab/GUISolitarieHelpPanel", SolHelp());
	}

	/// <summary>A card: a 56 x 80 box on the default layer (only the CardGenerator's own raycast sees it), "Body"
	/// with the flip clip holding "Face" (52 frames, one a card, spade, club, heart, diamond) and "Back", and the
	/// drag "Shadow". GenerateCards names each copy Card(SUITn).</summary>
	static GameObject SolCard()
	{
		Card card = B.Go<Card>("Card");
		B.Box(card.gameObject, 56, 80);
		card.Body = B.Go("Body", card.transform);
		B.Anim(card.Body.AddComponent<Animation>(), "AnimateRotationCard", 0.4f);
		card.Face = B.Sprite("Face", card.Body.transform, 0, 0, 52);
		card.Back = B.Sprite("Back", card.Body.transform);
		card.Face.tag = card.Back.tag = "Screen";
		card.Shadow = B.Sprite("Shadow", card.transform);
		card.Shadow.transform.localPosition = new Vector3(5, -5, 2);
		return card.gameObject;
	}

	static CardCollection SolPile(CardGenerator cg, string name, CollectionType type, float x, float y)
	{
		CardCollection pile = B.Go<CardCollection>(name, cg.transform, x, y);
		pile.CardGenerator = cg;
		pile.Type = type;
		pile.tag = "Screen";
		return pile;
	}

	static GameObject SolitairePrefab()
	{
		GameObject root = B.Go("Solitaire");
		CardGenerator cg = root.AddComponent<CardGenerator>();
		cg.CardPrefabs = new GameObject[] { SolCard() };
		cg.SolitairaScroe = new SolitairaScroe();
		cg.CardSize = new Vector2(61, 85);
		cg.Stacks = new CardCollection[4];
		for (int i = 0; i < 4; i++) cg.Stacks[i] = SolPile(cg, "Stack" + (i + 1), CollectionType.Stack, -183 + 61 * i, 280);
		cg.SeedFace = SolPile(cg, "SeedFace", CollectionType.SeedFace, 97, 280);
		// The stock's own box takes the tap that recycles the waste; the code keeps it on only while the stock is empty.
		cg.Seed = SolPile(cg, "Seed", CollectionType.Seed, 183, 280);
		B.Box(cg.Seed.gameObject, 56, 80);
		cg.Fields = new CardCollection[7];
		for (int i = 0; i < 7; i++) cg.Fields[i] = SolPile(cg, "Field" + (i + 1), CollectionType.Field, -183 + 61 * i, 180);
		cg.Clear = B.Go("Clear", root.transform, 0, 0, -400);
		B.Label("ClearText", cg.Clear.transform, 0, 0, "Clear!");

		// The face, in front of the table: the counters on top, the menu of buttons below (CardGenerator.Start puts
		// the menu at y -471, or -551 without ads).
		GUISolitaireFace face = B.Panel<GUISolitaireFace>("SolitaireFace", root.transform, 0, 0, -300);
		cg.Face = face;
		Transform top = B.Go("Counters", face.transform, 0, 365).transform;
		cg.Score = B.Label("Score", top, -170, 0, "0");
		cg.Clocking = B.Label("Clocking", top, -60, 0, "00:00:00");
		cg.MoveCount = B.Label("MoveCount", top, 60, 0, "0");
		cg.HintCount = B.Label("HintCount", top, 170, 0, "3");
		face.Menu = B.Go("Menu", face.transform, 0, -471);
		string[] buttons = { "Start", "Hint", "Undo", "Rule", "Help", "Room" };
		face.Buttons = new GameObject[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
		{
			face.Buttons[i] = B.Button(buttons[i], face.Menu.transform, -200 + 80 * i, 160, 70, 50);
			B.Sprite("Icon", face.Buttons[i].transform);
		}
		face.HiddenAtStart = new GameObject[0];

		cg.ResultL = SolResult("ResultL", root.transform, cg);
		cg.ResultDL = SolResult("ResultDL", root.transform, cg);
		cg.ResultW = SolResult("ResultW", root.transform, cg);
		cg.ResultDW = SolResult("ResultDW", root.transform, cg);

		GUISolitaireRulePanel rule = SolRule(root.transform);
		GUIPanelManager manager = B.Go<GUIPanelManager>("GUIPanelManager", root.transform);
		manager.MineSweeperPanels = new GUIPanel[0];
		manager.SolitariePanels = new GUIPanel[] { rule };

		B.Layer(root, B.GUI);
		foreach (GameObject hidden in new GameObject[] { cg.Clear, cg.ResultL.gameObject, cg.ResultDL.gameObject,
			cg.ResultW.gameObject, cg.ResultDW.gameObject, rule.gameObject, rule.Help.gameObject })
			hidden.SetActiveRecursively(false);
		return root;
	}

	/// <summary>A result: a full-screen "Background" (a tap ends the count-up), a row a count (the loss hides the hint
	/// and bonus rows), the points on their background, the double-point mark and ResultRoom.</summary>
	static GUISolitaireResultPanel SolResult(string name, Transform parent, CardGenerator cg)
	{
		GUISolitaireResultPanel panel = B.Panel<GUISolitaireResultPanel>(name, parent, 0, 0, -500);
		panel.CardGenerator = cg;
		B.Button("Background", panel.transform, 0, 0, 480, 800, 0);
		string[] rows = { "GameTime", "CardDrop", "Hint", "Bonus", "Total" };
		exSpriteFont[] labels = new exSpriteFont[rows.Length];
		for (int i = 0; i < rows.Length; i++)
			labels[i] = B.Label(rows[i], B.Go(rows[i] + "Row", panel.transform, 0, 250 - 40 * i, -2).transform, 100, 0);
		panel.GameTime = labels[0];
		panel.CardDrop = labels[1];
		panel.Hint = labels[2];
		panel.Bonus = labels[3];
		panel.Total = labels[4];
		GameObject point = B.Go("PointGroup", panel.transform, 0, -60, -2);
		panel.PointBackground = B.Sprite("PointBackground", point.transform);
		panel.Point = B.Label("Point", panel.PointBackground.transform, 0, 0);
		panel.DoublePoint = B.Label("DoublePoint", panel.transform, 150, -60, "x2").gameObject;
		B.Button("ResultRoom", panel.transform, 0, -200, 120, 60, -3);
		return panel;
	}

	/// <summary>The rule panel: the deal kind (ResetWinding, Random) and the draw (Three, One), each pair with its
	/// marker (Rule1, Rule2) that the code moves to the chosen row; Help and Close. Its help is a sibling panel.</summary>
	static GUISolitaireRulePanel SolRule(Transform parent)
	{
		GUISolitaireRulePanel rule = B.Panel<GUISolitaireRulePanel>("SolitaireRulePanel", parent, 0, 0, -600);
		rule.DeactiveOnHide = true;
		rule.Background = B.Dim(rule.transform);
		rule.Foreground = B.Go("Foreground", rule.transform, 0, 0, -1);
		Transform fore = rule.Foreground.transform;
		rule.ResetWinding = B.Button("ResetWinding", fore, 0, 150, 200, 50).transform;
		rule.Random = B.Button("Random", fore, 0, 90, 200, 50).transform;
		rule.Three = B.Button("Three", fore, 0, -10, 200, 50).transform;
		rule.One = B.Button("One", fore, 0, -70, 200, 50).transform;
		rule.Rule1 = B.Sprite("Rule1", fore, -150, 163).transform;
		rule.Rule2 = B.Sprite("Rule2", fore, -150, 3).transform;
		B.Button("Help", fore, 150, 250);
		B.Button("Close", fore, 190, 320);
		GUISolitaireNewGameHelpPanel help = B.Panel<GUISolitaireNewGameHelpPanel>("SolitaireNewGameHelp", parent, 0, 0, -700);
		help.Background = B.Dim(help.transform);
		help.Foreground = B.Go("Foreground", help.transform, 0, 0, -1);
		B.Label("RuleHelp", help.Foreground.transform, 0, 100, "Winding deals are easier; draw three is harder.");
		B.Button("Close", help.Foreground.transform, 190, 320);
		rule.Help = help;
		return rule;
	}

	/// <summary>The first-time tutorial: a message in its border, a finger and the button that goes Next, then Start.</summary>
	static GameObject SolTutorial()
	{
		GUISolitaireTutoPanel panel = B.Panel<GUISolitaireTutoPanel>("SoritarieTutorial", null, 0, 0, -800);
		B.Box(panel.gameObject, 480, 800);
		panel.Border = B.Go<exSpriteBorder>("Border", panel.transform, 0, 250, -1);
		panel.BorderText = B.Label("BorderText", panel.Border.transform, 0, 40);
		panel.Message = B.Label("Message", panel.Border.transform, 0, 0);
		GameObject next = B.Button("Next", panel.transform, 0, -250, 120, 60, -5);
		panel.BorderButton = B.Go<exSpriteBorder>("BorderButton", next.transform);
		panel.BorderButtonBack = B.Sprite("BorderButtonBack", next.transform);
		panel.Finger = B.Sprite("Finger", panel.transform, 0, -150).gameObject;
		B.Layer(panel.gameObject, B.GUI);
		return panel.gameObject;
	}

	/// <summary>The help: four pages side by side, a page number, Back, Next and Close.</summary>
	static GameObject SolHelp()
	{
		GUISolitaireHelpPanel panel = B.Panel<GUISolitaireHelpPanel>("GUISolitarieHelpPanel", null, 0, 0, -930);
		B.HelpPages(panel, panel.PageWidth, out panel.Pages, out panel.PageNumber, out panel.Back, out panel.Next);
		return panel.gameObject;
	}
}
