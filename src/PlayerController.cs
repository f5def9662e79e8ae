/*
 * The player's save, wallet and collection. Awake loads everything from PlayerPrefs under the
 * names of Keys, with per-item, per-room and per-cat arrays sized for what the scene holds, and
 * SaveGame writes it all back (also on pause and quit). Free coins recover one each CoinUpOnline
 * seconds of play and one each CoinUpOffline seconds away, never past MaxDefaultCoinCount; bought
 * coins have no cap. A player who never played gets the opening panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the player's state on one scene instance that the static helpers reach through sInstance.
/// Awake runs Load, which reads every value and then credits coin time for the gap since the last
/// save. Update then checks RecoverCoin each frame and saves only when a free coin was added. Coin
/// progress lives in two fields: OnlineCoinCalcrateTime holds the seconds carried, and
/// LastCoinAddDate holds the Time.time of the last check, so any reader must add the time since
/// LastCoinAddDate. RemoveCoin, AddCoin and AddPoint save at once and refresh the room face panel
/// if one exists.
/// </summary>
public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Each member's name, through ToString, is the PlayerPrefs key of its value, so renaming a
	/// member leaves the old saved value unread.
	/// </summary>
	public enum Keys
	{
		Point,
		Coin1,
		Coin2,
		CoinTime,
		SaveDate,
		DoublePoint,
		ItemCount,
		ItemUsage,
		SelectedItemIndex,
		Rooms,
		RoomUse,
		RoomLastCatSerialID,
		EngagedList,
		NewCatList,
		NewIconList,
		FirendShipList,
		CatHistoryList,
		PlayedOnce,
		IsAdsremoved,
		InvitationSuccess,
		SolitariePlayCount,
		SE,
		BGM,
	}

	public static PlayerController sInstance;

	/// <summary>
	/// Every per-room array is sized to this count on load, whatever length was saved.
	/// </summary>
	public const int RoomCount = 5;

	public int CoinUpOnline = 300;
	/// <summary>
	/// Seconds away per free coin. RecoverCoin scales away time by CoinUpOnline / CoinUpOffline, so
	/// with 300 and 600 an hour away counts as 1800 seconds of play, which is six coins.
	/// </summary>
	public int CoinUpOffline = 600;

	[System.NonSerialized]
	public int Point;
	[System.NonSerialized]
	public int DoublePoint;
	[System.NonSerialized]
	public int[] ItemCount;
	[System.NonSerialized]
	public int[] ItemUsage;
	[System.NonSerialized]
	public int SelectedItemIndex;
	[System.NonSerialized]
	public int[] Rooms;
	[System.NonSerialized]
	public int[] RoomUse;
	[System.NonSerialized]
	public int[] RoomLastCatSerialID;
	[System.NonSerialized]
	public bool[] EngagedList;
	[System.NonSerialized]
	public bool[] NewCatList;
	[System.NonSerialized]
	public bool[] NewIconList;
	[System.NonSerialized]
	public int[] FirendShipList;
	[System.NonSerialized]
	public List<int> CatHistoryList;
	[System.NonSerialized]
	public bool PlayedOnce;
	[System.NonSerialized]
	public bool IsAdsremoved;
	[System.NonSerialized]
	public bool InvitationSuccessed;

	// 次のコインまでの経過時間 = Time.time + OnlineCoinCalcrateTime - LastCoinAddDate
	[System.NonSerialized]
	public float OnlineCoinCalcrateTime;
	[System.NonSerialized]
	public float LastCoinAddDate;

	private int mCoin1;
	private int mCoin2;
	private int mSolitariePlayCount;
	/// <summary>
	/// MinValue marks that no pause is pending, so a resume credits away time only after a recorded
	/// pause.
	/// </summary>
	private System.DateTime mPauseDate = System.DateTime.MinValue;

	public int MaxDefaultCoinCount
	{
		get { return Property.MaxCoinCount; }
	}

	void Awake()
	{
		sInstance = this;
		Load();
		// Only a save without PlayedOnce set to 1 gets the opening panel, which is placed under
		// the GUIGroupManage object.
		if (PlayedOnce == false)
		{
			GameObject aOpening = (GameObject)Instantiate(Resources.Load("GUI/GUIOpeningPanel"));
			aOpening.transform.parent = GameObject.Find("GUIGroupManage").transform;
		}
	}

	void Update()
	{
		// With no away time, this counts only play since the last check; saving and refreshing
		// wait until a coin is actually added.
		if (RecoverCoin(0))
		{
			SaveGame();
			RefreshFace();
		}
	}

	void OnApplicationPause(bool iPaused)
	{
		if (iPaused)
		{
			mPauseDate = System.DateTime.Now;
			SaveGame();
		}
		else if (mPauseDate != System.DateTime.MinValue)
		{
			// The whole time since the pause goes in as away time, so it is scaled by the offline
			// rate.
			RecoverCoin((System.DateTime.Now - mPauseDate).TotalSeconds);
			mPauseDate = System.DateTime.MinValue;
			SaveGame();
			RefreshFace();
		}
	}

	void OnApplicationQuit()
	{
		SaveGame();
	}

	//=========================================================================================
	// コイン
	//=========================================================================================

	public int GetCoin()
	{
		return mCoin1 + mCoin2;
	}

	public int GetCoin1()
	{
		return mCoin1;
	}

	public void SetCoin1(int iCoin)
	{
		mCoin1 = iCoin;
	}

	public int GetCoin2()
	{
		return mCoin2;
	}

	public void SetCoin2(int iCoin)
	{
		mCoin2 = iCoin;
	}

	public static bool RemoveCoin(int iCount)
	{
		// Fails without any change when the total is short.
		if (sInstance.GetCoin() < iCount) return false;
		// Free coins are spent first. With 3 free and 10 bought, removing 5 leaves 0 free and 8
		// bought.
		int aFree = Mathf.Min(sInstance.mCoin1, iCount);
		sInstance.mCoin1 -= aFree;
		sInstance.mCoin2 -= iCount - aFree;
		SaveGame();
		RefreshFace();
		return true;
	}

	public static void AddCoin(int iCount)
	{
		// Added coins go to the bought pool, which has no cap and which recovery never touches.
		sInstance.mCoin2 += iCount;
		SaveGame();
		RefreshFace();
	}

	public static void AddPoint(int iPoint)
	{
		sInstance.Point += iPoint;
		SaveGame();
		RefreshFace();
	}

	// 経過時間（オフラインはCoinUpOffline秒で1枚の割合）で無料コインを回復する
	private bool RecoverCoin(double iAwaySeconds)
	{
		int aOldCoin = mCoin1;
		// Progress is the carried seconds, plus play since the last check, plus scaled away time.
		// Carrying 100 s and returning after 1800 s away at 300/600 gives 100 + 900 = 1000, which
		// adds three coins and carries 100 s.
		float aTime = Time.time + OnlineCoinCalcrateTime - LastCoinAddDate + (float)(iAwaySeconds * CoinUpOnline / CoinUpOffline);
		while (mCoin1 < MaxDefaultCoinCount && aTime >= CoinUpOnline)
		{
			mCoin1++;
			aTime -= CoinUpOnline;
		}
		// At the cap the progress is dropped, so the first coin after spending takes a full
		// CoinUpOnline.
		if (mCoin1 >= MaxDefaultCoinCount) aTime = 0;
		OnlineCoinCalcrateTime = aTime;
		LastCoinAddDate = Time.time;
		return mCoin1 != aOldCoin;
	}

	private static void RefreshFace()
	{
		if (GUIRoomFacePanel.sInstance != null) GUIRoomFacePanel.sInstance.Refresh();
	}

	//=========================================================================================
	// コレクション
	//=========================================================================================

	public int GetCollectionCount()
	{
		int aCount = 0;
		foreach (bool aEngaged in EngagedList)
		{
			if (aEngaged) aCount++;
		}
		return aCount;
	}

	public float GetCollectionRate()
	{
		// An empty collection rates 0 instead of dividing by zero.
		if (EngagedList.Length == 0) return 0;
		return (float)GetCollectionCount() / (float)EngagedList.Length;
	}

	// 称号はHonorBackgroundのフレーム数だけあり、全部集めると最後の称号になる
	public int GetHonorIndex()
	{
		if (EngagedList.Length == 0 || GUIRoomFacePanel.sInstance == null) return 0;
		int aHonorCount = GUIRoomFacePanel.sInstance.HonorBackground.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos.Count;
		// Integer division maps the share of engaged cats onto frames 0 to frames-1, reaching the
		// last only when all cats are engaged. With 10 frames and 50 cats, 25 engaged gives
		// 25*9/50 = 4.
		return GetCollectionCount() * (aHonorCount - 1) / EngagedList.Length;
	}

	public string GetHonor()
	{
		// String keys start at HONOR_1 for index 0.
		return GameString.GetString("HONOR_" + (GetHonorIndex() + 1));
	}

	public int GetCurrentRoomIndex()
	{
		// The first room marked 1 is the current one. Load keeps at least one room marked, and 0
		// is the fallback.
		for (int i = 0; i < RoomUse.Length; i++)
		{
			if (RoomUse[i] == 1) return i;
		}
		return 0;
	}

	public static void AddSolitariePlayCount()
	{
		sInstance.mSolitariePlayCount++;
	}

	//=========================================================================================
	// セーブ・ロード
	//=========================================================================================

	public static void SaveGame()
	{
		// Does nothing before Awake has set the instance.
		if (sInstance == null) return;
		PlayerController p = sInstance;
		PlayerPrefs.SetInt(Keys.Point.ToString(), p.Point);
		PlayerPrefs.SetInt(Keys.Coin1.ToString(), p.mCoin1);
		PlayerPrefs.SetInt(Keys.Coin2.ToString(), p.mCoin2);
		// Stores the progress toward the next free coin, not a clock time. Load reads it back as
		// carried seconds and adds the gap since SaveDate as away time.
		PlayerPrefs.SetFloat(Keys.CoinTime.ToString(), Time.time + p.OnlineCoinCalcrateTime - p.LastCoinAddDate);
		// Ticks are kept as text, since PlayerPrefs holds only int, float and string.
		PlayerPrefs.SetString(Keys.SaveDate.ToString(), System.DateTime.Now.Ticks.ToString());
		PlayerPrefs.SetInt(Keys.DoublePoint.ToString(), p.DoublePoint);
		PlayerPrefs.SetString(Keys.ItemCount.ToString(), Join(p.ItemCount));
		PlayerPrefs.SetString(Keys.ItemUsage.ToString(), Join(p.ItemUsage));
		PlayerPrefs.SetInt(Keys.SelectedItemIndex.ToString(), p.SelectedItemIndex);
		PlayerPrefs.SetString(Keys.Rooms.ToString(), Join(p.Rooms));
		PlayerPrefs.SetString(Keys.RoomUse.ToString(), Join(p.RoomUse));
		PlayerPrefs.SetString(Keys.RoomLastCatSerialID.ToString(), Join(p.RoomLastCatSerialID));
		PlayerPrefs.SetString(Keys.EngagedList.ToString(), Join(p.EngagedList));
		PlayerPrefs.SetString(Keys.NewCatList.ToString(), Join(p.NewCatList));
		PlayerPrefs.SetString(Keys.NewIconList.ToString(), Join(p.NewIconList));
		PlayerPrefs.SetString(Keys.FirendShipList.ToString(), Join(p.FirendShipList));
		PlayerPrefs.SetString(Keys.CatHistoryList.ToString(), Join(p.CatHistoryList.ToArray()));
		PlayerPrefs.SetInt(Keys.PlayedOnce.ToString(), p.PlayedOnce ? 1 : 0);
		PlayerPrefs.SetInt(Keys.IsAdsremoved.ToString(), p.IsAdsremoved ? 1 : 0);
		PlayerPrefs.SetInt(Keys.InvitationSuccess.ToString(), p.InvitationSuccessed ? 1 : 0);
		PlayerPrefs.SetInt(Keys.SolitariePlayCount.ToString(), p.mSolitariePlayCount);
		PlayerPrefs.SetInt(Keys.SE.ToString(), SoundController.sIsSEEnabled ? 1 : 0);
		PlayerPrefs.SetInt(Keys.BGM.ToString(), SoundController.sIsBGMEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	private void Load()
	{
		int aCatCount = 0;
		// The cat count is the sum over every group of the scene's first CatInfoList; without one,
		// the cat arrays load empty.
		CatInfoList aCatInfoList = FindInScene<CatInfoList>();
		if (aCatInfoList != null)
		{
			foreach (CatInfoGroup aGroup in aCatInfoList.TreeList) aCatCount += aGroup.CatInfoList.Count;
		}
		ItemController aItemController = FindInScene<ItemController>();
		// Without an ItemController in the scene, both item arrays load empty.
		int aItemCount = aItemController != null ? aItemController.Items.Length : 0;

		Point = PlayerPrefs.GetInt(Keys.Point.ToString(), 0);
		// A save with no stored value starts with free coins at the cap.
		mCoin1 = PlayerPrefs.GetInt(Keys.Coin1.ToString(), MaxDefaultCoinCount);
		mCoin2 = PlayerPrefs.GetInt(Keys.Coin2.ToString(), 0);
		DoublePoint = PlayerPrefs.GetInt(Keys.DoublePoint.ToString(), 0);
		ItemCount = SplitInt(Keys.ItemCount, aItemCount, 0);
		ItemUsage = SplitInt(Keys.ItemUsage, aItemCount, 0);
		SelectedItemIndex = PlayerPrefs.GetInt(Keys.SelectedItemIndex.ToString(), -1);
		Rooms = SplitInt(Keys.Rooms, RoomCount, 0);
		// The first room is always owned, whatever the save says.
		Rooms[0] = 1;
		RoomUse = SplitInt(Keys.RoomUse, RoomCount, 0);
		// If no room is in use, the first one becomes current.
		if (System.Array.IndexOf(RoomUse, 1) < 0) RoomUse[0] = 1;
		RoomLastCatSerialID = SplitInt(Keys.RoomLastCatSerialID, RoomCount, -1);
		EngagedList = SplitBool(Keys.EngagedList, aCatCount);
		NewCatList = SplitBool(Keys.NewCatList, aCatCount);
		NewIconList = SplitBool(Keys.NewIconList, aCatCount);
		FirendShipList = SplitInt(Keys.FirendShipList, aCatCount, 0);
		// A size of -1 keeps as many entries as were saved.
		CatHistoryList = new List<int>(SplitInt(Keys.CatHistoryList, -1, 0));
		PlayedOnce = PlayerPrefs.GetInt(Keys.PlayedOnce.ToString(), 0) == 1;
		IsAdsremoved = PlayerPrefs.GetInt(Keys.IsAdsremoved.ToString(), 0) == 1;
		InvitationSuccessed = PlayerPrefs.GetInt(Keys.InvitationSuccess.ToString(), 0) == 1;
		mSolitariePlayCount = PlayerPrefs.GetInt(Keys.SolitariePlayCount.ToString(), 0);
		SoundController.SetAudioConfig(PlayerPrefs.GetInt(Keys.SE.ToString(), 1) == 1, PlayerPrefs.GetInt(Keys.BGM.ToString(), 1) == 1);

		// 前回のセーブからの時間はオフラインとして回復する
		OnlineCoinCalcrateTime = PlayerPrefs.GetFloat(Keys.CoinTime.ToString(), 0);
		// Load starts the progress clock at the current Time.time, so only the saved progress and
		// the away time count toward the first check.
		LastCoinAddDate = Time.time;
		long aTicks;
		double aAway = 0;
		if (long.TryParse(PlayerPrefs.GetString(Keys.SaveDate.ToString(), string.Empty), out aTicks))
		{
			// Away time never goes negative, even when the device clock reads earlier than the
			// saved date.
			aAway = System.Math.Max(0, (System.DateTime.Now - new System.DateTime(aTicks)).TotalSeconds);
		}
		RecoverCoin(aAway);
	}

	private static T FindInScene<T>() where T : Object
	{
		Object[] aObjects = FindSceneObjectsOfType(typeof(T));
		// Returns the first object found, or null when the scene has none of that type.
		return aObjects.Length > 0 ? (T)aObjects[0] : null;
	}

	private static string Join(int[] iValues)
	{
		string[] aTexts = new string[iValues.Length];
		for (int i = 0; i < iValues.Length; i++) aTexts[i] = iValues[i].ToString();
		return string.Join(",", aTexts);
	}

	private static string Join(bool[] iValues)
	{
		int[] aValues = new int[iValues.Length];
		for (int i = 0; i < iValues.Length; i++) aValues[i] = iValues[i] ? 1 : 0;
		return Join(aValues);
	}

	// iSize < 0 なら保存された数のまま
	private static int[] SplitInt(Keys iKey, int iSize, int iDefault)
	{
		string aText = PlayerPrefs.GetString(iKey.ToString(), string.Empty);
		string[] aTexts = aText.Length == 0 ? new string[0] : aText.Split(',');
		// A saved list longer than iSize is cut and a shorter one is padded with iDefault. Saved
		// "1,2" at size 4 with default 0 gives 1,2,0,0.
		int[] aValues = new int[iSize < 0 ? aTexts.Length : iSize];
		for (int i = 0; i < aValues.Length; i++)
		{
			aValues[i] = i < aTexts.Length ? int.Parse(aTexts[i]) : iDefault;
		}
		return aValues;
	}

	private static bool[] SplitBool(Keys iKey, int iSize)
	{
		int[] aValues = SplitInt(iKey, iSize, 0);
		bool[] aResult = new bool[iSize];
		// Only a stored 1 reads as true.
		for (int i = 0; i < iSize; i++) aResult[i] = aValues[i] == 1;
		return aResult;
	}
}
