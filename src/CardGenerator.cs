/*
 * Runs a Klondike-style solitaire table: it builds 52 card objects, deals 28 of them into seven
 * columns and 24 into the stock, and turns touch or mouse input into drags, taps on the stock and
 * double-tap auto-moves. Moves go through History, whose OnRegisted hook (OnCardChanged) offers
 * auto-finish and re-enables Undo. A game starts through GameStart, which either restores a
 * PlayerPrefs save or, via StartNewGame, runs the Reset coroutine that shuffles, deals and then
 * starts the clock. Winning (OnVictory) or quitting (ShowResult) stops the clock, computes points
 * and shows one of four result panels, chosen by whether double points were used.
 */
using UnityEngine;
using SmoothMoves;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class CardGenerator : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other scripts and ResultNewGame can reach the live controller; the last
	/// instance to wake wins.
	/// </summary>
	public static CardGenerator sInstance;
	public Action OnBack;
	public GameObject[] CardPrefabs;
	public GameObject ShadowPrefab;
	public GameObject CardCoverPrefabs;
	public AnimationClip RotationCard;
	public GameObject Clear;
	public GameObject GameOver;
	[NonSerialized]
	public bool DoublePoint;
	public GUISolitaireFace Face;
	public exSpriteFont Score;
	public exSpriteFont Clocking;
	public exSpriteFont MoveCount;
	public exSpriteFont HintCount;
	public bool CanLoop = true;
	/// <summary>
	/// Offset between consecutive cards stacked in a column: 25 units down, applied once per card
	/// depth when dealing, dragging and restoring.
	/// </summary>
	public static Vector3 CardSpace = Vector3.down * 25;
	public bool ThrePieces;
	/// <summary>
	/// Number of cards drawn per stock tap, read from the "TourOf" pref (default 3); also picks the
	/// waste pile's x position (97 for 3, 127 otherwise).
	/// </summary>
	public int SplitCount = 1;
	public List<Card> CardList = new List<Card>();
	public SolitairaScroe SolitairaScroe;
	public Vector2 CardSize;
	public History History;
	public CardCollection Seed;
	public CardCollection SeedFace;
	public CardCollection[] Fields;
	public CardCollection[] Stacks;
	public int MoveScore;
	public GUISolitaireResultPanel ResultDL;
	public GUISolitaireResultPanel ResultDW;
	public GUISolitaireResultPanel ResultL;
	public GUISolitaireResultPanel ResultW;
	bool mMousePressed, mTouchPressed;
	/// <summary>
	/// mTouchObject is the card being dragged, mDoubleTouchObject the candidate for a double-tap
	/// auto-move, and mTargetObject the top card of the collection currently under the dragged
	/// card.
	/// </summary>
	Card mTouchObject, mDoubleTouchObject, mTargetObject;
	CardCollection mTargetField;
	bool mVictory;
	Card[] RadomCards;
	public int mScore;
	float mClocking;
	int mHintCount;
	bool mIsGameRunning;
	float doubleClickStart;
	GUIDialog dialog;
	void Awake()
	{
		sInstance = this;
		// The tutorial runs when the "SolitarieTutorial" pref was never set to non-zero, or when
		// GameManager forces it.
		IsTutorial = PlayerPrefs.GetInt("SolitarieTutorial", 0) == 0 || GameManager.sInstance.SoritarieTutorial;
	}
	// Use this for initialization
	void Start()
	{
		// The menu sits lower when ads are removed, so the same layout fills the space freed by
		// the ad area.
		if (PlayerController.sInstance.IsAdsremoved)
		{
			Face.Menu.transform.localPosition = new Vector3(Face.Menu.transform.localPosition.x, -551, Face.Menu.transform.localPosition.z);
		}
		else	Face.Menu.transform.localPosition = new Vector3(Face.Menu.transform.localPosition.x, -471, Face.Menu.transform.localPosition.z);
	}
	public bool IsRandom;
	public bool IsTutorial;
	public void GameStart()
	{
		// In tutorial mode the tutorial panel takes over and no deal or load happens here; the
		// panel receives this controller to drive it later.
		if (IsTutorial)
		{
			Face.DisableButtons(null);
			GUISolitaireTutoPanel panel = ((GameObject)Instantiate(Resources.Load("Prefab/SoritarieTutorial"))).GetComponent<GUISolitaireTutoPanel>();
			panel.CardGenerator = this;
		}
		else
		{
			GameInit();
			// A saved game in progress takes priority; a fresh deal happens only when LoadGame
			// finds no save flag.
			if (!LoadGame())
			{
				StartNewGame();
			}
		}
	}
	public void GameInit()
	{
		// Cards from a previous session are destroyed before GenerateCards clears and refills
		// CardList, so replays do not leave orphan objects.
		foreach (Card item in CardList)
		{
			Destroy(item.gameObject);
		}
		SplitCount = PlayerPrefs.GetInt("TourOf", 3);
		ThrePieces = SplitCount == 3;
		History = new History();
		// Every registered move calls OnCardChanged, which is what re-enables Undo and checks for
		// the auto-finish offer.
		History.OnRegisted = OnCardChanged;
		GenerateCards();
	}
	void FixedUpdate()
	{
		if (mIsGameRunning)
		{
			// The clock and move counter advance only while a game is running; Reset and the
			// result paths switch this off.
			mClocking += Time.deltaTime;
			Clocking.text = FormatTime(mClocking);
			MoveCount.text = History.Count.ToString();
		}
	}
	/// <summary>
	/// Formats seconds as hh:mm:ss with two-digit fields; hours wrap every 24. For 3725 seconds:
	/// hour 1 gives "01", minute floor(62.08)%60 = 2 gives ":02", second 5 gives ":05", so
	/// "01:02:05". Negative input shows all zeros, which Reset uses to blank the clock.
	/// </summary>
	public static string FormatTime(float time)
	{
		if (time < 0) return "00:00:00";
		string result = string.Empty;
		var hour = Mathf.FloorToInt((time / 3600F) % 24);
		if (hour / 10 >= 1)
			result += string.Empty + hour;
		else
			result += "0" + hour;

		var minute = Mathf.FloorToInt((time / 60F) % 60);
		if (minute / 10 >= 1)
			result += ":" + minute;
		else
			result += ":0" + minute;


		var second = Mathf.FloorToInt(time % 60F);
		if (second / 10 >= 1)
			result += ":" + second;
		else
			result += ":0" + second;

		return result;
	}
	public void OnCardChanged()
	{
		// All 52 cards must be face up and both stock and waste empty before auto-finish is
		// offered; then every remaining card sits face up in a column.
		bool isall = true;
		foreach (Card item in CardList)
		{
			isall &= item.IsFace;
		}
		if (isall && Seed.Cards.Count == 0 && SeedFace.Cards.Count == 0)
		{
			Face.ShowAutoDealtDialog();
		}
		// Undo is disabled after each undo and re-enabled here on the next move, so only one step
		// can be undone per move.
		Face.EnableButtons("Undo");
	}
	public void AddScore(int score, bool moveScore = true)
	{
		mScore += score;
		Score.text = mScore.ToString();
		// MoveScore keeps only the last delta, not a total; victory bonuses pass false so they do
		// not overwrite it.
		if (moveScore) MoveScore = score;
	}
	public void AddHint(int hint)
	{
		mHintCount += hint;
		HintCount.text = mHintCount.ToString();
		// The hint button follows the remaining count, so it greys out as soon as the count
		// reaches zero.
		if (mHintCount <= 0) Face.DisableButtons("Hint");
		else Face.EnableButtons("Hint");
	}
	/// <summary>
	/// 카드 셔플
	/// </summary>
	public void Shuffle()
	{
		Seed.Clear();
		foreach (Card item in CardList)
		{
			// Every card is first snapped to the stock position and then to the world origin
			// before the coroutine redeals them.
			item.Goto(Seed.transform.position, false, true);
			item.transform.position = Vector3.zero;
		}
		StartCoroutine(Reset(false));
	}
	public void StartNewGame()
	{
		// Pref value 1 gives a fully random deal (Reset); any other value gives the weighted
		// "winding" deal (ResetWinding).
		string type = PlayerPrefs.GetInt("SolitaireRandom", 0) == 1 ? "Reset" : "ResetWinding";
		Debug.Log(type);
		// With double-point tickets in hand the deal waits for the ticket dialog; answering Yes
		// spends one ticket and saves the player before dealing. Without one the game is not doubled.
		if (PlayerController.sInstance.DoublePoint > 0)
		{
			var panel = GUIPanelManager.GetPanel("GUIRoomFacePanel").GetComponent<GUIRoomFacePanel>();
			panel.UseTicket.Show();
			panel.UseTicket.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
			{
				DoublePoint = b == GUIDialog.GUIDialogButton.Yes;
				if (DoublePoint)
				{
					PlayerController.sInstance.DoublePoint--;
					PlayerController.SaveGame();
				}
				switch (type)
				{
				case "Reset":
					Reset();
					break;
				case "Shuffle":
					Shuffle();
					break;
				case "ResetWinding":
					ResetWinding();
					break;
				}
			};
		}
		else
		{
			DoublePoint = false;
			switch (type)
			{
			case "Reset":
				Reset();
				break;
			case "Shuffle":
				Shuffle();
				break;
			case "ResetWinding":
				ResetWinding();
				break;
			}
		}
		
	}
	public void Reset()
	{
		// IsRandom is saved with the game and later halves or divides the victory bonus in
		// OnVictory.
		IsRandom = true;
		SplitCount = PlayerPrefs.GetInt("TourOf", 3);
		if (SplitCount == 3)
		{
			SeedFace.transform.localPosition = new Vector3(97, SeedFace.transform.localPosition.y, SeedFace.transform.localPosition.z);
		}
		else
		{
			SeedFace.transform.localPosition = new Vector3(127, SeedFace.transform.localPosition.y, SeedFace.transform.localPosition.z);
		}
		Seed.Clear();
		for (int i = 0; i < CardList.Count; i++)
		{
			CardList[i].Goto(Seed.transform.position, false, true);
			CardList[i].transform.position = Vector3.zero;
		}
		StartCoroutine(Reset(true));
	}
	public void ResetWinding()
	{
		IsRandom = false;
		SplitCount = PlayerPrefs.GetInt("TourOf", 3);
		Seed.Clear();
		for (int i = 0; i < CardList.Count; i++)
		{
			CardList[i].Goto(Seed.transform.position, false, true);
			CardList[i].transform.position = Vector3.zero;
		}	
		// The winding flag makes the Reset coroutine build the deck with GetCards instead of a
		// uniform shuffle.
		StartCoroutine(Reset(true, true));
	}
	/// <summary>
	/// History.Undo moves cards back; the waste pile is then re-fanned so its visible spread again
	/// matches SplitCount.
	/// </summary>
	public void Undo()
	{
		History.Undo();
		SeedFace.Reflash(SplitCount);
		Face.DisableButtons("Undo");
	}
	public void Hint()
	{
		ShowHint();
	}
	public void Back()
	{
		if (OnBack != null)
		{
			// Only one quit dialog is created; later presses while it exists do nothing.
			if (dialog == null)
			{
				dialog = GUIDialog.Show(this.transform, GameString.GetString("COMMON_GAME_STOP"), GUIDialog.GUIDialogButton.YesNo, true);
				dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
				{
					if (b == GUIDialog.GUIDialogButton.Yes)
					{
						// Quitting clears the save flag so the abandoned game is not restored, and
						// shows the loss panel without awarding points.
						PlayerPrefs.SetInt("SolitaireSave", 0);
						ShowResult(false);
					}
				};
			}
		}
	}
	public void ShowResult(bool newgame)
	{
		SoundController.PlaySE(SEClips.GAME_CLEAR);
		mIsGameRunning = false;
		// Counts stock cards that left both stock and waste, times the per-card Drop score. With
		// Drop 240, 10 cards in stock and 4 in waste: rest = 10*240 = 2400, point = 2400/24 = 100,
		// or 200 with double points; integer division drops any remainder.
		int rest = (24 - Seed.Cards.Count - SeedFace.Cards.Count) * SolitairaScroe.Drop;
		int point = (rest / 24) * (DoublePoint ? 2 : 1);
		// Points are credited only when the caller passes true; the quit path passes false and
		// shows the panel only.
		if (newgame) PlayerController.AddPoint(point);
		if (DoublePoint)
			ResultDL.Show(mClocking, rest, point);
		else
			ResultL.Show(mClocking, rest, point);
	}
	public void ResultBack()
	{
		if (OnBack != null)
		{
			PlayerPrefs.SetInt("SolitaireSave", 0);
			OnBack();
		}
	}
	public void ResultNewGame()
	{
		// Resets every card and empties all piles and the waste, but not the stock; the deal that
		// follows clears the stock itself.
		foreach (Card card in CardList)
		{
			card.Init();
		}
		foreach (CardCollection stack in Fields)
		{
			stack.Clear();
		}
		foreach (CardCollection col in Stacks)
		{
			col.Clear();
		}
		SeedFace.Clear();
		SplitCount = PlayerPrefs.GetInt("TourOf", 3);
		ThrePieces = SplitCount == 3;
		History = new History();
		History.OnRegisted = OnCardChanged;
		// All cards are parked at the origin before StartNewGame, which repositions them again
		// through Reset or ResetWinding.
		foreach (Card card in sInstance.CardList)
		{
			card.transform.position = Vector3.zero;
		}
		StartNewGame();
	}
	// Update is called once per frame
	void Update()
	{
		if (!mIsGameRunning) return;
		Vector3 inputPosition;
		// Touch and mouse input are folded into one TouchPhase value; Canceled stands for "no
		// event this frame" and becomes Stationary while a press is held, which drives dragging.
		// A moving touch drags as Stationary does, and a canceled touch ends as a release.
		TouchPhase phase = TouchPhase.Canceled;
		if (Input.touchCount > 0)
		{
			inputPosition = Input.GetTouch(0).position;
			phase = Input.GetTouch(0).phase;
			mTouchPressed = true;
			if (phase == TouchPhase.Moved)
				phase = TouchPhase.Stationary;
			else if (phase == TouchPhase.Canceled)
				phase = TouchPhase.Ended;
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				phase = TouchPhase.Began;
				mMousePressed = true;
			}
			if (Input.GetMouseButtonUp(0))
			{
				phase = TouchPhase.Ended;
				mMousePressed = false;
			}
			if (phase == TouchPhase.Canceled && mMousePressed)
				phase = TouchPhase.Stationary;
			inputPosition = Input.mousePosition;
		}
		if (phase == TouchPhase.Began)
		{
			Ray ray = Camera.mainCamera.ScreenPointToRay(inputPosition);
			RaycastHit hit;
			// Input is ignored while any card is still animating, so a new grab cannot start
			// mid-flight.
			foreach (Card item in CardList)
			{
				if (item.IsMoveing)
					return;
			}
			if (Physics.Raycast(ray, out hit))
			{
				// The stock's empty slot collider recycles the whole waste pile back into the
				// stock.
				if (hit.collider.name == "Seed")
				{
					LoopSeeds();
					SoundController.PlaySE(SEClips.CARD_FLIP);
				}
				else
				{

					if (mVictory) return;
					Card touchCard = hit.collider.GetComponent<Card>();
					// A second touch on a different card is ignored while another card is already
					// held.
					if (mTouchObject != null && !mTouchObject.Equals(touchCard))
					{
						return;
					}
					if (touchCard != null)
					{
						if (touchCard.CardsGroup.Type == CollectionType.Seed ||
						    touchCard.IsFace)
						{
							// From the waste only its top card may be picked up.
							if (touchCard.CardsGroup.Type == CollectionType.SeedFace &&
							    !touchCard.Equals(SeedFace.Peek(0)))
							{
								return;
							}
							mTouchObject = touchCard;
							mDoubleTouchObject = touchCard;
							touchCard.OringinPosition = touchCard.transform.position;
							// The offset between the card and the pointer is kept with z zeroed so
							// the card does not jump to the pointer while dragged.
							touchCard.OringinOffset = touchCard.transform.position - Camera.mainCamera.ScreenToWorldPoint(new Vector3(inputPosition.x, inputPosition.y, 0));
							touchCard.OringinOffset = new Vector3(
								touchCard.OringinOffset.x,
								touchCard.OringinOffset.y,
								0);
							if (touchCard.transform.parent == Seed.transform)
							{
								SoundController.PlaySE(SEClips.CARD_FLIP);
							}
						}
					}
				}
			}
		}
		else if (phase == TouchPhase.Stationary)
		{
			if (mMousePressed || mTouchPressed)
			{
				if (mTouchObject != null &&
					mTouchObject.IsFace &&
					mTouchObject.CardsGroup.Type != CollectionType.Seed)
				{
					// The dragged card is pushed 300 units toward the front so it draws above the
					// table; DragCard moves the cards stacked on it too.
					DragCard(mTouchObject, Camera.mainCamera.ScreenToWorldPoint(inputPosition) + mTouchObject.OringinOffset + Vector3.forward * 300);
					float length = float.MaxValue;
					mTargetObject = null;
					mTargetField = null;
					// Picks the nearest column whose x is within CardSize.x/1.2 of the card and
					// that is not far below it. With CardSize.x 100: 83.3 horizontally, and the
					// column origin may be at most 50 units lower than the card.
					foreach (var item in Fields)
					{
						float tmp = Mathf.Abs(mTouchObject.transform.position.x - item.transform.position.x);
						if (tmp < length && tmp < CardSize.x / 1.2f)
						{
							if (item.transform.position.y - mTouchObject.transform.position.y > -CardSize.x / 2)
							{
								length = tmp;
								mTargetField = item;
							}
						}
					}
					// Foundation stacks are tried only when no column is close enough, and with
					// tighter windows: CardSize.x/2 horizontally, one card width vertically.
					if (mTargetField == null)
						foreach (var item in Stacks)
						{
							float tmp = Mathf.Abs(mTouchObject.transform.position.x - item.transform.position.x);
							if (tmp < length && tmp < CardSize.x / 2)
							{
								if (item.transform.position.y - mTouchObject.transform.position.y > -CardSize.x)
								{
									length = tmp;
									mTargetField = item;
								}
							}
						}
					if (mTargetField != null && !mTouchObject.CardsGroup.Equals(mTargetField))
					{
						// The target's top card is remembered so the drop code and the finally
						// block can refer to it.
						mTargetObject = mTargetField.Peek(0);
						if (mTouchObject.Equals(mTargetObject)) mTargetObject = null;
					}
				}
			}
		}
		else if (phase == TouchPhase.Ended)
		{
			mMousePressed = false;
			mTouchPressed = false;
			// Two releases within 0.3 seconds count as a double-tap; a successful auto-move ends
			// handling before any drop logic runs.
			if (Time.time - doubleClickStart < 0.3f)
			{
				if (mDoubleTouchObject != null)
				{
					if (AutoDealtOnce(mDoubleTouchObject))
					{
						mDoubleTouchObject = null;
						mTouchObject = null;
						mTargetField = null;
						if (mTargetObject != null)
						{
							mTargetObject.GetComponent<exSprite>().color = Color.white;
							mTargetObject = null;
						}
						return;
					}
					else
					{
						mDoubleTouchObject = null;
						// A failed double-tap resets the timer so a third quick tap does not count
						// as another double-tap.
						doubleClickStart = -1;
					}
				}
			}
			else
			{
				// The first release only starts the timer; the same release still goes on to the
				// drop logic below.
				doubleClickStart = Time.time;
			}
			try
			{
				if (mTouchObject != null)
				{
					// A card whose collection type is Seed is handled as a stock tap: the draw
					// happens only if the release ray still hits that same card.
					if (mTouchObject.CardsGroup.Type == CollectionType.Seed)
					{
						Ray ray = Camera.mainCamera.ScreenPointToRay(inputPosition);
						RaycastHit hit;

						if (Physics.Raycast(ray, out hit) && mTouchObject.transform.Equals(hit.collider.transform))
						{
							List<Card> cards = new List<Card>();
							// Up to SplitCount cards are taken from the top of the stock; fewer
							// are taken when the stock runs short, since Peek returns null there.
							for (int i = 0; i < SplitCount; i++)
							{
								Card card = Seed.Peek(i);
								if (card != null)
									cards.Add(card);
							}
							// The drawn cards are registered in reverse so History holds them in
							// the order they will land on the waste.
							History.Regist(cards.Reverse<Card>().ToArray(), SeedFace);
							foreach (Card item in cards)
							{
								SeedFace.Add(item, false, false, true, true, true);
							}
							SeedFace.Reflash(SplitCount);
						}
					}
					else
					{
						Hashtable hash = new Hashtable();
						// The card falls back to where it was picked up unless a collection
						// accepts it.
						Vector3 moveTarget = mTouchObject.OringinPosition;
						if (mTargetField != null)
						{
							hash["EaseType"] = iTween.EaseType.easeInOutQuad;
							hash["Time"] = 0.5f;
							// CanAcceptCard returns the card itself when the collection has
							// nothing to land on, and otherwise the card it will land on; that
							// choice sets the landing spot below.
							Card card = mTargetField.CanAcceptCard(mTouchObject);
							if (card != null)
							{
								mTargetField.Add(mTouchObject, false, true, true, true, true);
								if (mTouchObject.Equals(card))
								{
									moveTarget = mTargetField.transform.position + Vector3.back;
								}
								else if (mTargetField.Type == CollectionType.Field)
									moveTarget = card.transform.position + CardSpace + Vector3.back * 5;
								else if (mTargetField.Type == CollectionType.Stack)
									moveTarget = card.transform.position + Vector3.back * 5;
							}
						}
						MoveCard(mTouchObject, moveTarget);
					}
				}
			}
			finally
			{
				// The drag state is cleared even if the drop logic throws, so the next press
				// starts clean and the target highlight is reset.
				mTouchObject = null;
				mTargetField = null;
				if (mTargetObject != null)
				{
					mTargetObject.Face.color = Color.white;
					mTargetObject = null;
				}
			}
		}
	}
	void OnApplicationPause()
	{
		SaveGame();
	}
	void OnApplicationQuit()
	{
		SaveGame();
	}
	/// <summary>
	/// Columns store each card as its Name followed by its IsFace value, so face state survives;
	/// stacks, stock and waste store names only, since their face state follows from the pile. Each
	/// list is keyed by the collection's GameObject name.
	/// </summary>
	public void SaveGame()
	{
		//필드 카드정보 PlayerPrefs형식으로 옮기기
		if (mIsGameRunning)
		{
			PlayerPrefs.SetInt("SolitaireSave", 1);
			PlayerPrefs.SetInt("IsRandom", IsRandom ? 1 : 0);
			PlayerPrefs.SetInt("SolitaireDoublePoint", (DoublePoint ? 1 : 0));
			PlayerPrefs.SetFloat("SolitaireTime", mClocking);
			PlayerPrefs.SetInt("SolitaireScore", mScore);
			foreach (CardCollection stack in Fields)
			{
				PlayerPrefs.SetString(stack.name, string.Join(",", stack.Cards.ToList().ConvertAll((card) => { return card.Name + card.IsFace; }).ToArray()));
			}

			foreach (CardCollection stack in Stacks)
			{
				PlayerPrefs.SetString(stack.name, string.Join(",", stack.Cards.ToList().ConvertAll((card) => { return card.Name; }).ToArray()));
			}
			PlayerPrefs.SetString(Seed.name, string.Join(",", Seed.Cards.ToList().ConvertAll((card) => { return card.Name; }).ToArray()));
			PlayerPrefs.SetString(SeedFace.name, string.Join(",", SeedFace.Cards.ToList().ConvertAll((card) => { return card.Name; }).ToArray()));
			PlayerPrefs.SetInt("MoveCount", History.Count);
			PlayerPrefs.SetInt("HintCount", mHintCount);
		}
	}
	public bool HasSaveData
	{
		get
		{
			return PlayerPrefs.GetInt("SolitaireSave", 0) == 1;
		}
	}
	public bool LoadGame()
	{
		
		
		bool isSave = PlayerPrefs.GetInt("SolitaireSave", 0) == 1;
		if (isSave)
		{
			try
			{
				// SplitCount must already be set, which GameInit does before GameStart calls
				// LoadGame.
				if (SplitCount == 3)
				{
					SeedFace.transform.localPosition = new Vector3(97, SeedFace.transform.localPosition.y, SeedFace.transform.localPosition.z);
				}
				else
				{
					SeedFace.transform.localPosition = new Vector3(127, SeedFace.transform.localPosition.y, SeedFace.transform.localPosition.z);
				}
				IsRandom = PlayerPrefs.GetInt("IsRandom", 0) == 1;
				DoublePoint = PlayerPrefs.GetInt("SolitaireDoublePoint") == 1;
				mScore = PlayerPrefs.GetInt("SolitaireScore");
				Score.text = mScore.ToString();
				// Animations are off during the restore so cards jump straight to their places.
				Card.PlayAnimation = false;
				Seed.Clear();
				// Every card is first put into the stock so each has a collection; the saved lists
				// then move them to their real piles.
				foreach (Card item in CardList)
				{
					item.Goto(Seed.transform.position + Vector3.back * Seed.Cards.Count, false, true);
					Seed.Add(item, true, false, true, true, true);
				}
				string saveSeed = PlayerPrefs.GetString(Seed.name);
				// An empty saved stock leaves all cards in the stock from the step above until the
				// columns and piles below claim them.
				if (!string.IsNullOrEmpty(saveSeed))
				{
					string[] cards = saveSeed.Split(',');
					Seed.Clear();
					foreach (string item in cards)
					{
						foreach (var card in CardList)
						{
							if (card.Name == item)
							{
								Seed.Add(card, true, true, false, true, true);
							}
						}
					}
				}
				foreach (CardCollection stack in Fields)
				{
					string cardnames = PlayerPrefs.GetString(stack.name);
					if (!string.IsNullOrEmpty(cardnames))
					{
						string[] cards = cardnames.Split(',');
						foreach (var item in cards)
						{
							foreach (Card card in CardList)
							{
								// Column entries carry the face suffix, so they are matched by
								// prefix, and "True" anywhere in the entry turns the card face up.
								if (item.StartsWith(card.Name))
								{
									// Each card's position is rebuilt from its depth in the
									// column: CardSpace per card down and 5 units toward the
									// camera.
									card.Goto(stack.transform.position + CardSpace * stack.Cards.Count + Vector3.back * stack.Cards.Count * 5, false, true);
									stack.Add(card, false, true, true, true, true);
									if (item.IndexOf("True") > -1)
										card.ShowFace();
								}
							}
						}
					}
				}
				foreach (CardCollection stack in Stacks)
				{
					string saveCard = PlayerPrefs.GetString(stack.name);
					if (!string.IsNullOrEmpty(saveCard))
					{
						string[] cards = saveCard.Split(',');
						foreach (string item in cards)
						{
							foreach (var card in CardList)
							{
								if (card.Name == item)
								{
									stack.Add(card, true, true, false, true, true);
								}
							}
						}
					}
				}
				string saveCards = PlayerPrefs.GetString(SeedFace.name);
				if (!string.IsNullOrEmpty(saveCards))
				{
					string[] cards = saveCards.Split(',');
					foreach (string item in cards)
					{
						foreach (var card in CardList)
						{
							if (card.Name == item)
							{
								SeedFace.Add(card, true, true, false, true, true);
							}
						}
					}
				}
				SeedFace.Reflash(SplitCount);
				CardCollection.Initialize();
				History.Initialize();
				// History is emptied, so no move from before the save can be undone, but the move
				// count is restored for scoring.
				History.Count = PlayerPrefs.GetInt("MoveCount");
				mClocking = PlayerPrefs.GetFloat("SolitaireTime");
				// The count is zeroed first because AddHint adds to it; the saved count is applied
				// and the hint button state updated in one call.
				mHintCount = 0;
				AddHint(PlayerPrefs.GetInt("HintCount", 3));
				Face.DisableButtons("Undo");
			}
			finally
			{
				Card.PlayAnimation = true;
				// These run even if the restore throws partway, so animations come back on and the
				// clock runs.
				mIsGameRunning = true;
				foreach (var item in CardList)
				{
					item.Shadow.gameObject.active = false;
				}
			}
		}
		return isSave;
	}
	public void OnVictory()
	{
		Clear.SetActiveRecursively(true);
		mVictory = true;
		mIsGameRunning = false;
		int GlobalPoint = 0;
		// Finishing within TimeBonus seconds gives the full OnVictory bonus minus 100 per move;
		// otherwise the base drops to OnVictory/1.5 and each second past TimeBonus costs 100 like
		// a move. With OnVictory 30000, TimeBonus 120, 50 moves and 200 seconds: 20000 -
		// (50+80)*100 = 7000.
		if (mClocking - SolitairaScroe.TimeBonus <= 0)
		{
			GlobalPoint = SolitairaScroe.OnVictory - History.Count * 100;
		}
		else
		{
			GlobalPoint = (int)(SolitairaScroe.OnVictory / 1.5f - (History.Count + (mClocking - SolitairaScroe.TimeBonus)) * 100);
		}
		// Winding deals divide the bonus by 4.5 for one-card draws and by 2.8 otherwise; random
		// deals halve it only for one-card draws.
		if (!IsRandom)
		{
			if (SplitCount == 1)
			{
				GlobalPoint = (int)(GlobalPoint / 4.5);
			}
			else
			{
				GlobalPoint = (int)(GlobalPoint / 2.8);
			}
		}
		else if (SplitCount == 1)
		{
			GlobalPoint /= 2;
		}
		int hintPoint = mHintCount * SolitairaScroe.Hint;
		int drop = SolitairaScroe.Drop;
		// Fewer moves give a bigger Drop multiplier: under 80 moves x28, under 120 x14, under 180
		// x7, else nothing. With 100 moves and Drop 10 this gives 140.
		if (History.Count < 80)
		{
			drop = drop * 28;
		}
		else if (History.Count < 120)
		{
			drop = drop * 14;
		}
		else if (History.Count < 180)
		{
			drop = drop * 7;
		}
		else
		{
			drop = 0;
		}
		
		int score = hintPoint + GlobalPoint + drop;
		AddScore(mHintCount * SolitairaScroe.Hint, false);
		AddScore(GlobalPoint + drop, false);
		// Division happens before the double-point multiplier, then a flat 200 is added. With
		// score 5000 and PointRate 100: 5000/100 = 50, x2 = 100, +200 = 300.
		int gold = score / SolitairaScroe.PointRate * (DoublePoint ? 2 : 1) + 200;
		// Deleting the key makes HasSaveData and LoadGame read false, so the finished game is not
		// restored.
		PlayerPrefs.DeleteKey("SolitaireSave");
		StartCoroutine(ShowResult(mClocking, drop, hintPoint, GlobalPoint, gold));
		SoundController.PlaySE(SEClips.GAME_CLEAR);
	}

	IEnumerator ShowResult(float gameTime, int drop, int hint, int bonus, int point)
	{
		// The delay lets the auto-finish and clear animation play before the result panel appears.
		yield return new WaitForSeconds(4);
		if (DoublePoint)
			ResultDW.Show(gameTime, drop, hint, bonus, point);
		else
			ResultW.Show(gameTime, drop, hint, bonus, point);
	}
	IEnumerator Reset(bool creatCard, bool winding = false)
	{
		if (SplitCount == 3)
		{
			SeedFace.transform.localPosition = new Vector3(97, SeedFace.transform.localPosition.y, SeedFace.transform.localPosition.z);
		}
		else
		{
			SeedFace.transform.localPosition = new Vector3(127, SeedFace.transform.localPosition.y, SeedFace.transform.localPosition.z);
		}
		// The play count grows on every deal, including replays from ResultNewGame.
		PlayerController.AddSolitariePlayCount();
		Clear.SetActiveRecursively(false);
		
		mScore = 0;
		Score.text = mScore.ToString();
		mIsGameRunning = false;
		Clocking.text = FormatTime(-1);
		mHintCount = 0;
		AddHint(3);

		// A short wait lets the cards reach the origin from the caller's loop before the deal
		// starts.
		yield return new WaitForSeconds(0.1f);

		// The deal runs with animations off; the finally block turns them back on even if dealing
		// throws.
		try
		{
			Card.PlayAnimation = false;

			mVictory = false;
			Shuffle(creatCard, winding);
			ServeToFileds();
			CardCollection.Initialize();
			History.Initialize();
		}
		finally
		{
			Card.PlayAnimation = true;
		}
		Face.DisableButtons(null);
		// Buttons stay disabled and the clock stopped for 3 seconds while the dealing animations
		// play.
		yield return new WaitForSeconds(3);
		mIsGameRunning = true;
		mClocking = 0;
		Face.EnableButtons(null);
		Face.DisableButtons("Undo");
	}
	void LoopSeeds()
	{
		// Moves the whole waste back onto the stock, taking the newest waste card first, as one
		// History entry aimed at Seed.
		if (CanLoop)
		{
			List<Card> cards = new List<Card>();
			int i = SeedFace.Cards.Count - 1;
			while (i >= 0)
			{
				cards.Add(SeedFace.Cards[i]);
				i--;
			}
			History.Regist(cards.Reverse<Card>().ToArray(), Seed);
			foreach (Card item in cards)
			{
				Seed.Add(item, true, true, true, true, true);
			}
		}
	}
	/// <summary>
	/// Recurses down the chain of NextSibilng links first, so the whole run stacked on the grabbed
	/// card follows, each card one CardSpace lower and 5 units nearer the camera.
	/// </summary>
	void DragCard(Card card, Vector3 inputPosition)
	{
		if (card.NextSibilng != null)
		{
			DragCard(card.NextSibilng, inputPosition + CardSpace + Vector3.back * 5);
		}
		card.Goto(inputPosition, false, true);
		// The drop shadow is shown only while dragging and sits offset 5 right and 5 down behind
		// the card.
		if (!card.Shadow.active)
		{
			card.Shadow.active = true;
		}
		card.Shadow.transform.localPosition = new Vector3(5, -5, 2);
	}
	/// <summary>
	/// Animated counterpart of DragCard: the card moves first and then the cards stacked on it,
	/// with the same spacing.
	/// </summary>
	void MoveCard(Card card, Vector3 position)
	{
		card.Goto(position, true, true);
		if (card.NextSibilng != null)
		{
			MoveCard(card.NextSibilng, position + CardSpace + Vector3.back * 5);
		}
	}
	#region 카드 생성
	public void GenerateCards()
	{ 
		CardList.Clear();
		// Card width fits seven columns into the screen minus 50 pixels. On a 750-pixel screen the
		// width is 700/7 = 100, and CardSize is scaled uniformly to that width; repeat calls on
		// the same screen keep the ratio at 1.
		int sellwidth = (Screen.width -50) / 7;
		float ratio = sellwidth / CardSize.x;
		CardSize.x *= ratio;
		CardSize.y *= ratio;
		// Index i decides the card: i/13 picks the suit in the order spade, club, heart, diamond
		// and i%13+1 the number. For i = 27: 27/13 = 2 gives heart, 27%13+1 = 2 gives number 2.
		// The sprite frame with the same index is used for its face.
		for (int i = 0; i < 52; i++)
		{
			GameObject item = (GameObject)Instantiate(CardPrefabs[0]);
			Card card = item.GetComponent<Card>();
			card.Shadow.gameObject.active = false;
			exSpriteAnimation sprAni = card.Face.GetComponent<exSpriteAnimation>();
			card.Face.GetComponent<exSprite>().SetSprite(sprAni.defaultAnimation.frameInfos[i].atlas, sprAni.defaultAnimation.frameInfos[i].index);
			if (i / 13 == 0)
			{
				card.Suit = CardSuit.SPADE;
				card.Tone = CardTone.BLACK;
			}
			else if (i / 13 == 1)
			{
				card.Suit = CardSuit.CLUB;
				card.Tone = CardTone.BLACK;
			}
			else if (i / 13 == 2)
			{
				card.Suit = CardSuit.HEART;
				card.Tone = CardTone.RED;
			}
			else if (i / 13 == 3)
			{
				card.Suit = CardSuit.DIA;
				card.Tone = CardTone.RED;
			}
			card.transform.parent = transform;
			item.name = item.name.Replace("(Clone)", "(" + card.Suit + (i % 13 + 1) + ")");
			card.Number = i % 13 + 1;
			card.Face.gameObject.active = false;
			// The animation component is used only to look up the frame, then removed so only the
			// static face sprite remains.
			Destroy(sprAni);
			CardList.Add(card);
		}
	}
	/// <summary>
	/// Builds the winding deal: cards with index%13 above 4 (numbers 6 to 13, 32 cards) are
	/// shuffled into the first 32 slots and numbers 1 to 5 into the last 20. Since slots 0–23 go to
	/// the stock, the stock holds only 6 to 13 and the columns get 8 high cards plus all 20 low
	/// ones.
	/// </summary>
	Card[] GetCards()
	{
		int count = CardList.Count;
		ArrayList highIndexes = new ArrayList();
		ArrayList lowIndexes = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			if (i % 13 > 4)
			{
				highIndexes.Add(i);
			}
			else
			{
				lowIndexes.Add(i);
			}
			
		}
		Card[] ramdomNumbers = new Card[count];
		System.Random rd = new System.Random();

		int cnt = 0;
		while (highIndexes.Count > 0)
		{
			int rdNum = rd.Next(0, highIndexes.Count);
			ramdomNumbers[cnt] = CardList[(int)highIndexes[rdNum]];
			highIndexes.Remove(highIndexes[rdNum]);
			cnt++;
		}
		while (lowIndexes.Count > 0)
		{
			int rdNum = rd.Next(0, lowIndexes.Count);
			ramdomNumbers[cnt] = CardList[(int)lowIndexes[rdNum]];
			lowIndexes.Remove(lowIndexes[rdNum]);
			cnt++;
		}
		return ramdomNumbers;
	}
	Card[] GetCards1()
	{
		int[] gameArray = new int[52];
		for (int i = 0; i < gameArray.Length; i++) gameArray[i] = i;
		Permute(gameArray);
		Card[] cards = new Card[52];
		for (int i = 0; i < gameArray.Length; i++)
		{
			cards[i] = CardList[i];
		}
		return cards;
	}
	/// <summary>
	/// Each element from index 1 is swapped with a random earlier index; Next(0, i) excludes i
	/// itself.
	/// </summary>
	void Permute<T>(T[] array)
	{
		System.Random rand = new System.Random();
		for (int i = 1; i < array.Length; i++) Swap(array, i, rand.Next(0, i));
	}
	void Swap<T>(T[] array, int indexA, int indexB)
	{
		T tmp = array[indexA]; array[indexA] = array[indexB]; array[indexB] = tmp;
	}
	public void Shuffle(bool reset, bool winding = false)
	{
		// A reset or a first deal builds a new order; otherwise the previous order is reused and
		// the same deal replays.
		if (reset || RadomCards == null)
		{
			RadomCards = winding ? GetCards() : GetRadomOrderCards();
		}
		// Cards 24 to 51 go to the columns: column i gets i+1 face-down cards (1+2+…+7 = 28), and
		// only its top card is turned face up.
		int n = 24;
		for (int i = 0; i < Fields.Length; i++)
		{
			for (int j = 0; j <= i; j++)
			{
				RadomCards[n].ShowBack();
				// Each dealt card is lifted 500 units toward the camera, with lower rows slightly
				// further, so cards in flight draw above the table.
				RadomCards[n].transform.position += Vector3.back * 500;
				RadomCards[n].Goto(RadomCards[n].transform.position + Vector3.back * (500 - j), true, true);
				Fields[i].Add(RadomCards[n], true, false, true, true, true);
				n++;
			}
			Fields[i].Peek(0).ShowFace();
		}
		StartCoroutine(MoveToSeed());
		SoundController.PlaySE(SEClips.CARD_SHUFFLE);
	}
	IEnumerator MoveToSeed()
	{
		// The first 24 cards go to the stock 1.5 seconds later, after the column deal has started
		// moving; only its top card is reactivated and shown face down.
		yield return new WaitForSeconds(1.5f);
		for (int i = 0; i < 24; i++)
		{
			RadomCards[i].transform.localPosition = new Vector3(RadomCards[i].transform.localPosition.x, RadomCards[i].transform.localPosition.y, -300);
			Seed.Add(RadomCards[i], true, true, true, true, true);
		}
		Card lastCard = Seed.Peek(0);
		if (lastCard != null)
		{
			lastCard.transform.gameObject.SetActiveRecursively(true);
			lastCard.Shadow.gameObject.SetActiveRecursively(false);
			lastCard.ShowBack();
		}
	}
	/// <summary>
	/// 카드 분배
	/// </summary>
	public void ServeToFileds()
	{
		int n = 0;
		int k = 0;
		int m = 0;
		int l = 0;
		int lframe = 0;
		// The deal runs row by row: lframe is the row, and each column gives its card at that row
		// if it has one. The inner loop always breaks after one card.
		foreach (CardCollection item in Fields)
		{
			m += item.Cards.Count;
		}
		while (l < m)
		{
			foreach (var column in Fields)
			{
				for (int i = lframe; i < column.Cards.Count; i++)
				{

					Card item = column.Cards[i];
					item.transform.parent = column.transform;
					Hashtable hash = new Hashtable();
					// k rises with every column on every row, so later cards sit nearer the
					// camera, and n staggers the start delay by 0.05 s per card. With seven
					// columns row 0 deals 7 cards, row 1 deals 6, and so on until all 28 have
					// moved.
					hash["position"] = column.transform.position + lframe * CardSpace + Vector3.back * k * 5;
					hash["EaseType"] = iTween.EaseType.easeInOutQuad;
					hash["Delay"] = 0.05f * n;
					hash["Time"] = 0.2f;
					item.CardsGroup = column;

					// Sibling links are rebuilt here; DragCard, MoveCard and the hint checks rely
					// on them to find the cards above and below.
					if (i > 0) item.PreviewSibilng = column.Cards[i - 1];
					if (item.PreviewSibilng != null)
						item.PreviewSibilng.NextSibilng = item;
					item.Goto(hash);
					n++;
					l++;
					break;
				}
				k++;
			}
			lframe++;
		}
	}
	#endregion
	Card[] GetRadomOrderCards()
	{
		int count = CardList.Count;
		ArrayList numbers = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			numbers.Add(i);
		}
		Card[] ramdomNumbers = new Card[count];
		System.Random rd = new System.Random();

		int cnt = 0;
		while (numbers.Count > 0)
		{
			// Uniform draw without replacement; removing by value is exact here because every
			// index appears only once.
			int rdNum = rd.Next(0, numbers.Count);
			ramdomNumbers[cnt] = CardList[(int)numbers[rdNum]];
			numbers.Remove(numbers[rdNum]);
			cnt++;
		}

		return ramdomNumbers;
	}
	class HintPair
	{
		public Card Card;
		public Transform Hint;
	}
	public void AutoDealt()
	{
		int moveCount = 0;
		List<Card> CArdMoving = new List<Card>();
		bool moved = true;
		// After each move the scan restarts from the first card, because a move can expose a new
		// top card in a column or the waste.
		while (moved)
		{
			moved = false;
			foreach (Card card in CardList)
			{
				if (card != null)
				{
					if (card.CardsGroup.Type == CollectionType.Field ||
						card.Equals(SeedFace.Peek(0)))
					{
						if (card.IsFace && card.Equals(card.CardsGroup.Peek(0)))
						{
							foreach (CardCollection col in Stacks)
							{
								if (col.CanAcceptCard(card))
								{
									// The card joins the stack at once, and its destination is
									// kept in Tag for the animation pass below.
									col.Add(card, false, false, true, false, false);
									card.Tag = col;
									CArdMoving.Add(card);
									moveCount++;
									moved = true;
									break;
								}
							}
						}
					}
				}
				if (moved) break;
			}
		}
		for (int i = 0; i < CArdMoving.Count; i++)
		{
			// Each card flies over the stack 500 units up front, then settles a little deeper per
			// card (30 + 2*i) so later cards draw on top; start times stagger by 0.1 s.
			Vector3[] path = new Vector3[]
			{
				CArdMoving[i].Tag.transform.position+Vector3.back*500,
				CArdMoving[i].Tag.transform.position - new Vector3(0,0,30+i*2)
			};
			// Only the last card's completion calls OnVictory, so victory fires once, after the
			// final card lands.
			if (i == CArdMoving.Count - 1)
				iTween.MoveTo(CArdMoving[i].gameObject, iTween.Hash("path", path, "delay", 0.1f*i, "time", .5, "oncomplete", "OnVictory", "oncompletetarget", this.gameObject));
			else
				iTween.MoveTo(CArdMoving[i].gameObject, iTween.Hash("path", path, "delay", 0.1f * i, "time", .5));
		}
		SoundController.PlaySE(SEClips.CARD_SHUFFLE);
	}
	/// <summary>
	/// Moves a single face-up top card from a column or the waste to the first foundation stack
	/// that accepts it; returns false when none does or no game is running.
	/// </summary>
	public bool AutoDealtOnce(Card card)
	{
		if (!mIsGameRunning) return false;
		if (card != null)
		{
			if (card.CardsGroup.Type == CollectionType.Field ||
				card.Equals(SeedFace.Peek(0)))
			{
				if (card.IsFace && card.Equals(card.CardsGroup.Peek(0)))
				{
					foreach (CardCollection col in Stacks)
					{
						if (col.CanAcceptCard(card))
						{
							col.Add(card, false, true, true, true, true);
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	void ShowHint()
	{
		// Candidates are the waste top and every face-up column card; a 13 with nothing beneath it
		// in its column is skipped, since moving it gains nothing.
		if (mHintCount <= 0) return;
		List<Card> cards = new List<Card>();
		cards.Add(SeedFace.Peek(0));
		foreach (CardCollection item in Fields)
		{
			foreach (Card card in item.Cards)
			{
				if (card.IsFace)
				{
					if (card.Number == 13 && card.PreviewSibilng == null)
						continue;
					cards.Add(card);
				}
			}
		}
		List<HintPair> hintPairs = new List<HintPair>();
		foreach (Card card in cards)
		{
			if (card != null)
			{
				foreach (CardCollection stack in Stacks)
				{
					Card target;
					if ((target = stack.CanAcceptCard(card)) != null)
					{
						HintPair hint = new HintPair();
						hint.Card = card;
						// As in the drop logic, a returned card equal to the moved one means an
						// empty collection, so the arrow points at the collection itself.
						if (target.Equals(card))
						{
							hint.Hint = stack.transform;
							hintPairs.Add(hint);
						}
						else
						{
							hint.Hint = target.transform;
							hintPairs.Add(hint);
						}
					}
				}
				foreach (CardCollection stack in Fields)
				{
					if (stack.CanAcceptCard(card) != null)
					{
						Card target;
						if ((target = stack.CanAcceptCard(card)) != null)
						{
							HintPair hint = new HintPair();
							hint.Card = card;
							// Column-to-column hints are skipped for a card already resting on a
							// card one higher, since that run is already in order.
							if (card.PreviewSibilng != null && card.Number == card.PreviewSibilng.Number - 1)
							{
								continue;
							}
							if (target.Equals(card))
							{

								hint.Hint = stack.transform;
								hintPairs.Add(hint);
							}
							else
							{
								hint.Hint = target.transform;
								hintPairs.Add(hint);
							}
						}
					}
				}
			}
		}
		bool cannotHint = true;
		foreach (HintPair item in hintPairs)
		{
			if (item != null)
			{
				if (item.Hint != null)
				{
					exSprite cardSprite = item.Card.Face.GetComponent<exSprite>();
					if (cardSprite != null)
					{
						// Only the first usable pair is shown: two translucent copies fly to the
						// target, the second 0.8 s later; each fades out after i+1 seconds and
						// OnHintComplete destroys it.
						for (int i = 0; i < 2; i++)
						{
							exSprite target = ((GameObject)Instantiate(item.Card.Face.gameObject)).GetComponent<exSprite>();
							target.color = new Color(1, 1, 1, 0.7f);
							target.transform.localRotation = Quaternion.identity;
							target.transform.localScale = cardSprite.transform.localScale;
							target.transform.position = cardSprite.transform.position + Vector3.back * 50;
							iTween.MoveTo(target.gameObject, iTween.Hash("delay", 1 * i * 0.8f, "position", item.Hint.position + Vector3.back * 50, "time", 2));
							iTween.FadeTo(target.gameObject, iTween.Hash("delay", i + 1, "time", .5, "alpha", 0, "onComplete", "OnHintComplete", "onCompleteTarget", this.gameObject, "oncompleteparams", target.gameObject));
						}
					}
					cannotHint = false;
					AddHint(-1);
					break;
				}
			}
		}
		// A hint is spent even when no move exists, and a notice dialog is shown.
		if (cannotHint)
		{
			AddHint(-1);
			GUIDialog.Show(this.transform, GameString.GetString("NOT_HINT"), GUIDialog.GUIDialogButton.Ok, true);
		}
	}
	/// <summary>
	/// Called by iTween with the copy passed as the fade's completion parameter.
	/// </summary>
	void OnHintComplete(object parameter)
	{
		Destroy((GameObject)parameter);
	}
}
