/*
 * Runs the minesweeper board: NewGame lays out Size.x by Size.y blocks of the chosen level under
 * Board, hides Mine mice among them at random, gives every block its MineCount (9 for a mouse) and,
 * after the double-point ticket question, starts the clock. A tap opens a block (zeros flood through
 * BlockOpen), a hold flags or unflags it, a drag scrolls a board larger than ViewRect and moves the
 * minimap frame and the scroll bars. Opening a mouse loses (GameOverMessage, then the face's Next
 * shows the failed result); opening every safe block wins (ClearMessage, then the victory result).
 * A running game is saved on pause and quit under "MineSweeperSave" and restored by GameLoadRun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MineSweeperController : MonoBehaviour
{
	public static MineSweeperController sInstance;
	public System.Action OnBack;
	/// <summary>
	/// The five levels the new-game panel offers, in its order (Baby, Easy, Normal, Hard, Monster);
	/// set in the scene.
	/// </summary>
	public MineSweeperLevel[] Levels;
	[System.NonSerialized]
	public MineSweeperLevel CurrentLevel;
	public GameObject PrefabBlock;
	/// <summary>
	/// Parent of the blocks; a drag moves it inside ViewRect, the board's visible area in this
	/// object's local space.
	/// </summary>
	public Transform Board;
	public Vector2 BlockSize = new Vector2(56, 56);
	public Rect ViewRect = new Rect(-224, -304, 448, 448);
	public float HoldTime = 0.5f;
	public float DragLength = 20;
	public MapController Map;
	public ScrollController Scroll;
	public GUIMineSweeperFace Face;
	public exSpriteFont ShowTime;
	public GameObject MouseIcon;
	public GameObject ClearMessage;
	public GameObject GameOverMessage;
	/// <summary>
	/// The mouse that ended the game; it stays on screen until the face's Next destroys it.
	/// </summary>
	[System.NonSerialized]
	public GameObject Mouse;
	public GUIMineSweeperResultPanel ResultL;
	public GUIMineSweeperResultPanel ResultDL;
	public GUIMineSweeperResultPanel ResultW;
	public GUIMineSweeperResultPanel ResultDW;
	/// <summary>
	/// Points: per safe block opened, per right and per wrong flag (a loss), per mouse of the
	/// level and the bonus (a win). The sum is doubled with a double-point ticket.
	/// </summary>
	public int OpenPoint = 1;
	public int FlagPoint = 5;
	public int WrongFlagPoint = -5;
	public int MousePoint = 5;
	public int VictoryBonus = 100;
	[System.NonSerialized]
	public bool DoublePoint;
	public bool IsGameOver = true;
	public bool IsTutorial;
	List<MineSweeperBlock> mBlocks = new List<MineSweeperBlock>();
	int mLevel;
	int mBlockCount;
	bool mIsGameRunning;
	float mClocking;
	Vector3 mBoardOrigin;
	Vector2 mScrollRange;
	bool mMousePressed, mDragging, mHoldDone;
	Vector3 mPressPosition, mLastPosition;
	float mPressTime;
	MineSweeperBlock mTouchBlock;
	int mResultOpen, mResultFlag, mResultFlagWrong;
	GUIDialog dialog;
	void Awake()
	{
		sInstance = this;
	}
	public void GameStart()
	{
		// The tutorial panel starts the game itself through StartGameFromTutorial.
		if (IsTutorial) return;
		GameInit();
	}
	void GameInit()
	{
		StopAllCoroutines();
		IsGameOver = true;
		mIsGameRunning = false;
		DoublePoint = false;
		PlayerPrefs.SetInt("MineSweeperSave", 0);
		foreach (MineSweeperBlock block in mBlocks)
		{
			block.Initializ();
		}
		Mouse = null;
		ClearMessage.SetActiveRecursively(false);
		GameOverMessage.SetActiveRecursively(false);
		ShowTime.text = CardGenerator.FormatTime(-1);
	}
	public void InitTutorial()
	{
		IsTutorial = true;
		GUIMineSweeperTutoPanel panel = ((GameObject)Instantiate(Resources.Load("Prefab/MineSweeperTutorial"))).GetComponent<GUIMineSweeperTutoPanel>();
		panel.MineSweeperController = this;
	}
	public void StartGameFromTutorial()
	{
		GameInit();
		GUIPanelManager.Show("MineSweeperNewGame");
	}
	public void ResetGame()
	{
		ResultL.gameObject.SetActiveRecursively(false);
		ResultDL.gameObject.SetActiveRecursively(false);
		ResultW.gameObject.SetActiveRecursively(false);
		ResultDW.gameObject.SetActiveRecursively(false);
		GameInit();
		GUIPanelManager.Show("MineSweeperNewGame");
	}
	public void NewGame(int level)
	{
		GameInit();
		Layout(level);
		// Mice go on distinct blocks until the level's count is reached.
		int count = 0;
		while (count < CurrentLevel.Mine)
		{
			MineSweeperBlock block = mBlocks[Random.Range(0, mBlockCount)];
			if (!block.IsMine)
			{
				block.IsMine = true;
				count++;
			}
		}
		CountMice();
		// With double-point tickets in hand the clock waits for the ticket dialog, as in solitaire;
		// Yes spends one ticket and saves the player.
		if (PlayerController.sInstance.DoublePoint > 0)
		{
			TicketRequestDialog ticket = GUIRoomFacePanel.sInstance.UseTicket;
			ticket.Show();
			ticket.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
			{
				DoublePoint = b == GUIDialog.GUIDialogButton.Yes;
				if (DoublePoint)
				{
					PlayerController.sInstance.DoublePoint--;
					PlayerController.SaveGame();
				}
				BeginGame();
			};
		}
		else
		{
			BeginGame();
		}
	}
	/// <summary>
	/// Shows the level's blocks, row by row from the top left, named Block0, Block1, ... A board
	/// that fits ViewRect is centred in it; a larger one starts at its top left and can be dragged
	/// by the overflow (mScrollRange).
	/// </summary>
	void Layout(int level)
	{
		mLevel = level;
		CurrentLevel = Levels[level];
		int width = (int)CurrentLevel.Size.x;
		int height = (int)CurrentLevel.Size.y;
		mBlockCount = width * height;
		while (mBlocks.Count < mBlockCount)
		{
			GameObject item = (GameObject)Instantiate(PrefabBlock);
			item.transform.parent = Board;
			mBlocks.Add(item.GetComponent<MineSweeperBlock>());
		}
		foreach (MineSweeperBlock block in mBlocks)
		{
			block.Initializ();
		}
		float boardWidth = width * BlockSize.x;
		float boardHeight = height * BlockSize.y;
		mScrollRange = new Vector2(Mathf.Max(0, boardWidth - ViewRect.width), Mathf.Max(0, boardHeight - ViewRect.height));
		mBoardOrigin = new Vector3(
			Mathf.Max(ViewRect.x, ViewRect.x + (ViewRect.width - boardWidth) / 2) + BlockSize.x / 2,
			Mathf.Min(ViewRect.y + ViewRect.height, ViewRect.y + (ViewRect.height + boardHeight) / 2) - BlockSize.y / 2,
			Board.localPosition.z);
		Board.localPosition = mBoardOrigin;
		for (int i = 0; i < mBlockCount; i++)
		{
			MineSweeperBlock block = mBlocks[i];
			block.Index = i;
			block.IsDisabled = false;
			block.gameObject.name = "Block" + i;
			block.transform.localPosition = new Vector3(i % width * BlockSize.x, -(i / width) * BlockSize.y, 0);
			// Only the block itself comes back; its number, flag and mouse children stay hidden.
			block.gameObject.active = true;
		}
		Rect referenceBound = new Rect(0, 0, mScrollRange.x, mScrollRange.y);
		Map.Initialize(referenceBound, CurrentLevel.Size);
		Scroll.Initialize(referenceBound);
	}
	/// <summary>
	/// A mouse counts 9; any other block counts the mice among its up to eight neighbours.
	/// </summary>
	void CountMice()
	{
		int width = (int)CurrentLevel.Size.x;
		int height = (int)CurrentLevel.Size.y;
		for (int i = 0; i < mBlockCount; i++)
		{
			MineSweeperBlock block = mBlocks[i];
			block.MineCount = 0;
			if (block.IsMine)
			{
				block.MineCount = 9;
				continue;
			}
			for (int row = i / width - 1; row <= i / width + 1; row++)
			{
				for (int col = i % width - 1; col <= i % width + 1; col++)
				{
					if (row >= 0 && row < height && col >= 0 && col < width && mBlocks[row * width + col].IsMine)
						block.MineCount++;
				}
			}
		}
	}
	void BeginGame()
	{
		IsGameOver = false;
		mIsGameRunning = true;
		mMousePressed = false;
		mClocking = 0;
		ShowTime.text = CardGenerator.FormatTime(mClocking);
		// The minimap is explained once, on the first board that has one.
		if (Map.HasMap && PlayerPrefs.GetInt("MineSweeperMapTutorial", 0) == 0)
		{
			PlayerPrefs.SetInt("MineSweeperMapTutorial", 1);
			Instantiate(Resources.Load("Prefab/MineSweeperMapTutorial"));
		}
	}
	/// <summary>
	/// Opens the block at index for a flood of zeros; indexes off the board and blocks already open
	/// or flagged are left alone.
	/// </summary>
	public void BlockOpen(int index)
	{
		if (index < 0 || index >= mBlockCount) return;
		MineSweeperBlock block = mBlocks[index];
		if (block.IsOpened || block.IsFlagged) return;
		block.Open();
	}
	void Update()
	{
		if (!mIsGameRunning) return;
		mClocking += Time.deltaTime;
		ShowTime.text = CardGenerator.FormatTime(mClocking);
		Vector3 inputPosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			mMousePressed = ViewRect.Contains(Camera.mainCamera.ScreenToWorldPoint(inputPosition) - transform.position);
			mDragging = false;
			mHoldDone = false;
			mPressTime = Time.time;
			mPressPosition = inputPosition;
			mTouchBlock = BlockAt(inputPosition);
		}
		else if (mMousePressed && Input.GetMouseButton(0))
		{
			// A press inside ViewRect, on a block or not, turns into a drag past DragLength; holding
			// still on a block for HoldTime flags or unflags it once.
			if (!mDragging && !mHoldDone && (inputPosition - mPressPosition).magnitude > DragLength)
			{
				mDragging = true;
			}
			if (mDragging)
			{
				ScrollBoard(inputPosition - mLastPosition);
			}
			else if (!mHoldDone && mTouchBlock != null && Time.time - mPressTime >= HoldTime)
			{
				mHoldDone = true;
				mTouchBlock.SetFlag(!mTouchBlock.IsFlagged, true, mTouchBlock.transform.position.x - transform.position.x);
			}
		}
		if (Input.GetMouseButtonUp(0) && mMousePressed)
		{
			mMousePressed = false;
			if (!mDragging && !mHoldDone && mTouchBlock != null)
			{
				OpenBlock(mTouchBlock);
			}
			mTouchBlock = null;
		}
		mLastPosition = inputPosition;
	}
	/// <summary>
	/// The block under a screen point, when it lies inside ViewRect.
	/// </summary>
	MineSweeperBlock BlockAt(Vector3 inputPosition)
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(inputPosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			MineSweeperBlock block = hit.collider.GetComponent<MineSweeperBlock>();
			if (block != null && !block.IsDisabled)
			{
				Vector3 position = block.transform.position - transform.position;
				if (position.x >= ViewRect.x && position.x <= ViewRect.x + ViewRect.width &&
					position.y >= ViewRect.y && position.y <= ViewRect.y + ViewRect.height)
					return block;
			}
		}
		return null;
	}
	/// <summary>
	/// Moves the board by a drag, kept within the overflow: left by up to mScrollRange.x, up by up
	/// to mScrollRange.y. The map and the bars get the offset from the start position.
	/// </summary>
	void ScrollBoard(Vector3 delta)
	{
		if (mScrollRange.x <= 0 && mScrollRange.y <= 0) return;
		Vector3 position = Board.localPosition + new Vector3(delta.x, delta.y, 0);
		position.x = Mathf.Clamp(position.x, mBoardOrigin.x - mScrollRange.x, mBoardOrigin.x);
		position.y = Mathf.Clamp(position.y, mBoardOrigin.y, mBoardOrigin.y + mScrollRange.y);
		Board.localPosition = position;
		Map.MoveTo(position - mBoardOrigin);
		Scroll.MoveTo(position - mBoardOrigin);
	}
	void OpenBlock(MineSweeperBlock block)
	{
		if (block.IsOpened || block.IsFlagged) return;
		block.Open();
		if (block.IsMine)
		{
			GameOver(block);
			return;
		}
		int opened = 0;
		for (int i = 0; i < mBlockCount; i++)
		{
			if (mBlocks[i].IsOpened) opened++;
		}
		if (opened == mBlockCount - CurrentLevel.Mine)
		{
			OnVictory();
		}
	}
	void GameOver(MineSweeperBlock block)
	{
		IsGameOver = true;
		mIsGameRunning = false;
		PlayerPrefs.SetInt("MineSweeperSave", 0);
		CountResult();
		foreach (Transform child in block.transform)
		{
			if (child.GetComponent<Mouse>() != null) Mouse = child.gameObject;
		}
		// Every other block shows what it hid: mice run out, numbers show, wrong flags are marked.
		for (int i = 0; i < mBlockCount; i++)
		{
			mBlocks[i].OpenFailed();
		}
		GameOverMessage.SetActiveRecursively(true);
		SoundController.PlaySE(SEClips.MINE_LOST);
	}
	/// <summary>
	/// Points of a lost game, counted before the board is revealed.
	/// </summary>
	void CountResult()
	{
		mResultOpen = mResultFlag = mResultFlagWrong = 0;
		for (int i = 0; i < mBlockCount; i++)
		{
			MineSweeperBlock block = mBlocks[i];
			if (block.IsFlagged)
			{
				if (block.IsMine) mResultFlag += FlagPoint;
				else mResultFlagWrong += WrongFlagPoint;
			}
			else if (block.IsOpened && !block.IsMine)
			{
				mResultOpen += OpenPoint;
			}
		}
	}
	public void ShowFailedGameResult()
	{
		int point = Mathf.Max(0, mResultOpen + mResultFlag + mResultFlagWrong) * (DoublePoint ? 2 : 1);
		if (DoublePoint)
			ResultDL.ShowMineSweeperFailed(mResultOpen, mResultFlag, mResultFlagWrong, point);
		else
			ResultL.ShowMineSweeperFailed(mResultOpen, mResultFlag, mResultFlagWrong, point);
	}
	void OnVictory()
	{
		IsGameOver = true;
		mIsGameRunning = false;
		PlayerPrefs.SetInt("MineSweeperSave", 0);
		ClearMessage.GetComponent<ClearMessage>().Emit();
		SoundController.PlaySE(SEClips.GAME_CLEAR);
		StartCoroutine(ShowVictoryResult());
	}
	IEnumerator ShowVictoryResult()
	{
		// The clear message plays before the result panel appears.
		yield return new WaitForSeconds(3);
		ClearMessage.SetActiveRecursively(false);
		int blockOpen = (mBlockCount - CurrentLevel.Mine) * OpenPoint;
		int mineCount = CurrentLevel.Mine * MousePoint;
		int point = (blockOpen + mBlockCount + mineCount + VictoryBonus) * (DoublePoint ? 2 : 1);
		if (DoublePoint)
			ResultDW.ShowMineSweeperVictory(blockOpen, mBlockCount, mineCount, VictoryBonus, point, true);
		else
			ResultW.ShowMineSweeperVictory(blockOpen, mBlockCount, mineCount, VictoryBonus, point, false);
	}
	/// <summary>
	/// Back(true) leaves at once (after a result); Back(false) asks first, and quitting a running
	/// game shows its failed result, whose ResultRoom then leaves.
	/// </summary>
	public void Back(bool iForce)
	{
		if (OnBack != null)
		{
			if (iForce)
			{
				OnBack();
			}
			else if (dialog == null)
			{
				dialog = GUIDialog.Show(this.transform, GameString.GetString("COMMON_GAME_STOP"), GUIDialog.GUIDialogButton.YesNo, true);
				dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
				{
					if (b == GUIDialog.GUIDialogButton.Yes)
					{
						PlayerPrefs.SetInt("MineSweeperSave", 0);
						if (mIsGameRunning)
						{
							IsGameOver = true;
							mIsGameRunning = false;
							CountResult();
							ShowFailedGameResult();
						}
						else
						{
							OnBack();
						}
					}
				};
			}
		}
	}
	/// <summary>
	/// Flags every mouse not yet flagged (the debug panel's where-is-mine).
	/// </summary>
	public void SetFlags()
	{
		for (int i = 0; i < mBlockCount; i++)
		{
			if (mBlocks[i].IsMine && !mBlocks[i].IsFlagged) mBlocks[i].SetFlag(true);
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
	/// A running game keeps its level, clock, ticket and one digit a block: 1 mouse, 2 open,
	/// 4 flagged.
	/// </summary>
	void SaveGame()
	{
		if (mIsGameRunning)
		{
			StringBuilder board = new StringBuilder();
			for (int i = 0; i < mBlockCount; i++)
			{
				MineSweeperBlock block = mBlocks[i];
				board.Append((char)('0' + (block.IsMine ? 1 : 0) + (block.IsOpened ? 2 : 0) + (block.IsFlagged ? 4 : 0)));
			}
			PlayerPrefs.SetInt("MineSweeperSave", 1);
			PlayerPrefs.SetInt("MineSweeperLevel", mLevel);
			PlayerPrefs.SetFloat("MineSweeperTime", mClocking);
			PlayerPrefs.SetInt("MineSweeperDoublePoint", DoublePoint ? 1 : 0);
			PlayerPrefs.SetString("MineSweeperBoard", board.ToString());
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Restores the saved game (GameManager sends it when "MineSweeperSave" is 1): open blocks are
	/// revealed silently, flags set again, and the clock goes on from the saved time.
	/// </summary>
	public void GameLoadRun()
	{
		string board = PlayerPrefs.GetString("MineSweeperBoard", string.Empty);
		Layout(PlayerPrefs.GetInt("MineSweeperLevel", 0));
		for (int i = 0; i < mBlockCount && i < board.Length; i++)
		{
			mBlocks[i].IsMine = ((board[i] - '0') & 1) != 0;
		}
		CountMice();
		for (int i = 0; i < mBlockCount && i < board.Length; i++)
		{
			int state = board[i] - '0';
			if ((state & 4) != 0) mBlocks[i].SetFlag(true);
			else if ((state & 2) != 0) mBlocks[i].OpenFailed();
		}
		DoublePoint = PlayerPrefs.GetInt("MineSweeperDoublePoint", 0) == 1;
		BeginGame();
		mClocking = PlayerPrefs.GetFloat("MineSweeperTime", 0);
	}
}
