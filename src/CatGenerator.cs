/*
 * Spawns cats into the current room and tracks the live ones in CatList. While the game state is
 * MAIN, Update attempts a spawn at most once per MinimumGenerateSpan seconds and only when no cat
 * is present, reusing the room's last recorded serial right after a room change. GenerateCatIndex
 * draws a rarity-weighted serial, GenerateCat or GenerateCatPeek filter it, and CallCat
 * instantiates and configures the cat, records it in the player's history and the room's
 * last-serial slot, then appends it to CatList. Static helpers attach status icons above a cat and
 * rely on sInstance, which Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class CatGenerator : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; every static member here dereferences it, so none may run before this
	/// component has awoken.
	/// </summary>
	public static CatGenerator sInstance;
	/// <summary>
	/// Oldest cat first, since CallCat appends; GenerateAfterGame and GenerateCatPeek act on the
	/// front entries.
	/// </summary>
	public List<CatController> CatList = new List<CatController>();
	public int MaxCount = 4;
	public GameObject EmotionHeart;
	public GameObject MaxFriendship;
	public GameObject NewIcon;
	public GameObject ZzzIcon;
	public Thread aThread;

	// Use this for initialization
	void Awake ()
	{
		sInstance = this;
	}
	
	// Update is called once per frame
	float mGenerateTime = -1;
	public float MinimumGenerateSpan;
	public List<string> IgnoreGenerateList = new List<string>();
	/// <summary>
	/// When set, the next empty-room spawn reuses the room's last cat before drawing randomly; it
	/// is cleared only inside that branch.
	/// </summary>
	public bool IsRoomChangedNow;
	void Update ()
	{
		if (GameManager.sInstance.State != GameState.MAIN)
			return;

		// Example: with a span of 5 and a last attempt at 10 s, the next comes after 15 s; the
		// timestamp resets even when the draw yields -1 and nothing spawns.
		if (mGenerateTime == -1 || Time.time - mGenerateTime > MinimumGenerateSpan)
		{
			mGenerateTime = Time.time;
			if (CatList.Count == 0)
			{
				int aGenerateCatIndex = -1;
				if (IsRoomChangedNow)
				{
					// A room with no recorded cat holds -1 here, which falls back to a random
					// draw.
					aGenerateCatIndex = PlayerController.sInstance.RoomLastCatSerialID[PlayerController.sInstance.GetCurrentRoomIndex()];
					if (aGenerateCatIndex == -1)
					{
						aGenerateCatIndex = GenerateCatIndex();
					}

					IsRoomChangedNow = false;
				}
				else
				{
					aGenerateCatIndex = GenerateCatIndex();
				}
				GenerateCat(aGenerateCatIndex);
			}
		}
	}

	public List<int> aCatList;
	/// <summary>
	/// Spawns even while cats are present: at MaxCount the oldest cat gets Outgoing, and
	/// GenerateCatPeek, which skips the capacity check, adds the new one.
	/// </summary>
	public void GenerateAfterGame()
	{
		if (GameManager.sInstance.State != GameState.MAIN)
			return;

		if (CatList.Count >= MaxCount)
		{
			CatList[0].Outgoing();
		}
		mGenerateTime = Time.time;

		int aGenerateCatIndex = -1;
		aGenerateCatIndex = GenerateCatIndex();

		GenerateCatPeek(aGenerateCatIndex);
	}

	/// <summary>
	/// Builds a pool where each current-room cat whose Level is at most the collection count
	/// appears 6 - Rarelity times, so rarity 1 gets 5 entries and rarity 5 gets 1; rarity 6 or more
	/// never appears. Returns -1 when the pool is empty or the drawn cat is already on screen,
	/// without redrawing.
	/// </summary>
	public int GenerateCatIndex()
	{
		int aCollectionCount = PlayerController.sInstance.GetCollectionCount();
		aCatList = new List<int>();
		foreach (CatInfo aCatInfo in CatInfoList.sInstance.CatList)
		{
			if (aCatInfo.PrimaryRoomId == PlayerController.sInstance.GetCurrentRoomIndex())
			{
				int aCatWight = 6 - aCatInfo.Rarelity;

				if (aCatInfo.Level <= aCollectionCount)
				{
					for (int i = 0; i < aCatWight; i++)
					{
						aCatList.Add(aCatInfo.SerialId);
					}
				}
			}
		}

		if (aCatList.Count == 0)
			return -1;

		int aIndex = UnityEngine.Random.Range(0, aCatList.Count);
		foreach (CatController aCat in CatList)
		{
			if (aCat.SerialID == aCatList[aIndex])
			{
				return -1;
			}
		}

		return aCatList[aIndex];
	}

	/// <summary>
	/// A draw of -1 leaves the room empty; otherwise the new cat's position is set to the origin.
	/// </summary>
	public void GenerateInitialCat()
	{
		if (CatList.Count == 0)
		{
			int aActiveCatIndex = GenerateCatIndex();
			GenerateCat(aActiveCatIndex);

			if (CatList.Count == 1)
			{
				CatList[0].transform.position = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Rolling history capped at 20: at 20 entries the oldest is dropped before appending, and
	/// repeats are kept.
	/// </summary>
	public static void AddCatHistoryIndex(int aIndex)
	{
		if (PlayerController.sInstance.CatHistoryList.Count >= 20)
		{
			PlayerController.sInstance.CatHistoryList.RemoveAt(0);
		}
		PlayerController.sInstance.CatHistoryList.Add(aIndex);
	}

	/// <summary>
	/// Spawns only for a non-negative serial, while CatList is below MaxCount and that cat is not
	/// already present.
	/// </summary>
	public void GenerateCat(int aCatIndex)
	{
		if (aCatIndex < 0)
		{
			return;
		}

		if (CatList.Count >= MaxCount)
		{
			return;
		}
		foreach (CatController aCat in CatList)
		{
			if (aCat.SerialID == aCatIndex)
			{
				return;
			}
		}
		CallCat(aCatIndex);
	}

	/// <summary>
	/// No capacity check before spawning; afterwards the front Count - MaxCount cats get Alertness
	/// -1. Example: MaxCount 4 and 6 cats marks entries 0 and 1; at exactly 4 cats nothing is
	/// marked.
	/// </summary>
	public void GenerateCatPeek(int aCatIndex)
	{
		if (aCatIndex < 0)
		{
			return;
		}

		foreach (CatController aCat in CatList)
		{
			if (aCat.SerialID == aCatIndex)
			{
				return;
			}
		}

		CallCat(aCatIndex);

		if (CatList.Count >= MaxCount)
		{
			for (int i = 0; i < CatList.Count - MaxCount; i++)
				CatList[i].Alertness = -1;
		}
	}


	/// <summary>
	/// Places the cat directly at aPosition and calls Call, without the collider, incoming path,
	/// icons, history or room record that CallCat sets up, and without duplicate or capacity
	/// checks.
	/// </summary>
	public void GenerateEndingCat(int aCatIndex, Vector3 aPosition)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Cat/" + CatInfoList.sInstance.CatList[aCatIndex].CatId)); 
		CatController aCatComp = go.GetComponent<CatController>();
		aCatComp.IsTest = false;
		aCatComp.SerialID = aCatIndex;
		aCatComp.MaxFriendship = CatInfoList.sInstance.CatList[aCatIndex].MaxFriendship;
		aCatComp.IsEngaged = PlayerController.sInstance.EngagedList[aCatIndex];
		// Rarity 1 gives 7, rarity 5 gives 3.
		aCatComp.Alertness = 8 - CatInfoList.sInstance.CatList[aCatIndex].Rarelity;
		aCatComp.CatSize = CatInfoList.sInstance.CatList[aCatIndex].Size;
		go.transform.parent = RoomController.sInstance.transform;
		aCatComp.transform.position = aPosition;
		aCatComp.Call();
		CatList.Add(go.GetComponent<CatController>());
	}

	/// <summary>
	/// The serial indexes CatInfoList.CatList directly; the prefab is loaded from Resources at
	/// "Cat/" plus its CatId.
	/// </summary>
	public void CallCat(int aCatIndex)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Cat/" + CatInfoList.sInstance.CatList[aCatIndex].CatId), Vector3.forward * 1000, Quaternion.identity); 
		// To avoid conflict between click cat and collection cat, set renderer as disabled
		go.renderer.enabled = false;
		CatController aCatComp = go.GetComponent<CatController>();
		aCatComp.IsTest = false;
		aCatComp.SerialID = aCatIndex;
		aCatComp.MaxFriendship = CatInfoList.sInstance.CatList[aCatIndex].MaxFriendship;
		aCatComp.IsEngaged = PlayerController.sInstance.EngagedList[aCatIndex];
		aCatComp.Alertness = 8 - CatInfoList.sInstance.CatList[aCatIndex].Rarelity;
		aCatComp.CatSize = CatInfoList.sInstance.CatList[aCatIndex].Size;

		// Unity reports trigger events only when one side has a Rigidbody; FreezeAll keeps physics
		// from moving the cat.
		go.AddComponent<SphereCollider>();
		SphereCollider aCollider = go.GetComponent<SphereCollider>();
		aCollider.isTrigger = true;
		aCollider.radius = 200;
		aCollider.center = new Vector3(-100, 250, -10);
		go.AddComponent<Rigidbody>();
		go.rigidbody.constraints = RigidbodyConstraints.FreezeAll;

		go.transform.position = Vector3.up * 2000;
		go.name = go.name.Replace("(Clone)", string.Empty);
		go.transform.parent = RoomController.sInstance.transform;
		iTweenPath aPath = RoomController.GetIncomingPath();
		// The cat starts at the first node of the room's incoming path and Incoming takes it from
		// there.
		go.transform.position = aPath.nodes[0];
		aCatComp.Incoming(aPath);

		// First sighting marks the cat seen and shows a New icon with one star per rarity point; a
		// seen, unengaged cat shows friendship progress instead, e.g. 3 of 10 gives 0.3; seen
		// engaged cats get no icon.
		if (PlayerController.sInstance.NewCatList[aCatIndex] == false)
		{
			PlayerController.sInstance.NewCatList[aCatIndex] = true;
			GameObject aNewIcon = GenerateNew(aCatComp.IconLocator.transform);
			
			aNewIcon.GetComponent<FriendshipIcon>().SetStarCount(CatInfoList.sInstance.CatList[aCatIndex].Rarelity);
		}
		else if (PlayerController.sInstance.EngagedList[aCatIndex] == false)
		{
			GameObject aHeart = GenerateProcessHeart(aCatComp.IconLocator.transform);
			float aValue = (float)PlayerController.sInstance.FirendShipList[aCatIndex] / (float)CatInfoList.sInstance.CatList[aCatIndex].MaxFriendship;
			aHeart.GetComponent<CatHeart>().SetProcessValue(aValue);
		}

		AddCatHistoryIndex(go.GetComponent<CatController>().SerialID);
		// Update reads this slot after a room change to bring back the same cat.
		PlayerController.sInstance.RoomLastCatSerialID[PlayerController.sInstance.GetCurrentRoomIndex()] = aCatComp.SerialID;

		CatList.Add(go.GetComponent<CatController>());
	}

	public static void PauseAllCats()
	{
		foreach (CatController aCatController in sInstance.CatList)
		{
			aCatController.Pause();
		}
	}

	public static void ResumeAllCats()
	{
		// Indexed from the end, so unlike the foreach in PauseAllCats it does not throw if CatList
		// changes during a Resume call.
		for (int i = sInstance.CatList.Count - 1; i >= 0; --i)
		{
			sInstance.CatList[i].Resume();
		}
	}

	/// <summary>
	/// Removes only the locator's first child, and Unity defers Destroy to the end of the frame;
	/// the new heart sits 50 units below the locator and 10 along -z, parented to it.
	/// </summary>
	public static GameObject GenerateProcessHeart(Transform iTransform)
	{
		if (iTransform.GetChildCount() > 0)
			Destroy(iTransform.GetChild(0).gameObject);

		Vector3 aPosition = new Vector3(0, -50, -10);
		GameObject aEmotion = (GameObject)Instantiate(sInstance.EmotionHeart, iTransform.position + aPosition, Quaternion.identity);
		aEmotion.transform.parent = iTransform;
		return aEmotion;
	}
	
	public static GameObject GenerateHeart(Transform iTransform)
	{
		if (iTransform.GetChildCount() > 0)
			Destroy(iTransform.GetChild(0).gameObject);
		
		Vector3 aPosition = new Vector3(0, -50, -10);
		GameObject aEmotion = (GameObject)Instantiate(sInstance.EmotionHeart, iTransform.position + aPosition, Quaternion.identity);
		aEmotion.transform.parent = iTransform;
		return aEmotion;
	}

	public static GameObject GenerateNew(Transform iTransform)
	{
		if (iTransform.GetChildCount() > 0)
			Destroy(iTransform.GetChild(0).gameObject);
		
		Vector3 aPosition = new Vector3(0, -50, -0.1f);
		GameObject aEmotion = (GameObject)Instantiate(sInstance.NewIcon, iTransform.position + aPosition, Quaternion.identity);
		aEmotion.transform.parent = iTransform;
		return aEmotion;
	}
	
	public static GameObject GenerateZzz(Transform iTransform)
	{
		if (iTransform.GetChildCount() > 0)
			Destroy(iTransform.GetChild(0).gameObject);
		
		Vector3 aPosition = new Vector3(0, -80, -0.1f);
		GameObject aEmotion = (GameObject)Instantiate(sInstance.ZzzIcon, iTransform.position + aPosition, Quaternion.identity);
		aEmotion.transform.parent = iTransform;
		return aEmotion;
	}

	public static GameObject GenerateMaxFriendship(Transform iTransform)
	{
		if (iTransform.GetChildCount() > 0)
			Destroy(iTransform.GetChild(0).gameObject);
		Vector3 aPosition = new Vector3(0, -50, -0.1f);
		GameObject aEmotion = (GameObject)Instantiate(sInstance.MaxFriendship, iTransform.position + aPosition, Quaternion.identity);
		aEmotion.transform.parent = iTransform;
		return aEmotion;
	}

	/// <summary>
	/// Stops each cat's iTween animations before destroying it, then empties the list.
	/// </summary>
	public static void ClearAllCat()
	{
		foreach (CatController aCat in sInstance.CatList)
		{
			iTween.Stop(aCat.gameObject);
			Destroy(aCat.gameObject);
		}
		sInstance.CatList.Clear();
	}

	public static void DestroyCat(CatController iCat)
	{
		// Runs backwards so RemoveAt does not shift unvisited entries; every entry equal to iCat
		// is removed.
		for (int i = sInstance.CatList.Count - 1; i >= 0; --i)
		{
			CatController aCat = sInstance.CatList[i];
			if (aCat == iCat)
			{
				sInstance.CatList.RemoveAt(i);
				Destroy(aCat.gameObject);
			}
		}
	}

	public GameObject CollectionMenuButton;
	public bool IsBoot;
	public static GameObject GetCollectionMenuButton()
	{
		return sInstance.CollectionMenuButton;
	}
}
