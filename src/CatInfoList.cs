/*
 * Holds the cat catalog as serialized groups and in Start flattens it into CatList, copying each
 * group's ids onto its cats and giving each a running serial and a generated CatId. Awake
 * publishes the singleton, and CatList stays empty until Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CatInfoGroup
{
	public string GroupName;
	public int GroupId;
	public int PrimaryRoomId;
	public List<CatInfo> CatInfoList = new List<CatInfo>();
}
[System.Serializable]
public class CatInfo
{
	public int SerialId;
	public string CatId;
	public string CatName;
	public int GroupId;
	public int TypeId;
	public int Rarelity;
	public int PrimaryRoomId;
	public float Size;
	public int MaxFriendship;
	public int Level;
}

public class RoomEncontingList
{
};

public class CatInfoList : MonoBehaviour
{
	public static CatInfoList sInstance;
	public List<CatInfoGroup> TreeList = new List<CatInfoGroup>();
	public List<CatInfo> CatList = new List<CatInfo>();
	// Use this for initialization
	void Awake ()
	{
		sInstance = this;
	}

	void Start()
	{
		// Serials run from 0 across all groups, so each SerialId equals the cat's index in
		// CatList.
		int aSerial = 0;
		foreach (CatInfoGroup aCatInfoGroup in TreeList)
		{
			int j = 1;
			foreach (CatInfo aCatInfo in aCatInfoGroup.CatInfoList)
			{
				aCatInfo.SerialId = aSerial;
				aCatInfo.GroupId = aCatInfoGroup.GroupId;
				aCatInfo.PrimaryRoomId = aCatInfoGroup.PrimaryRoomId;
				// Group 3's second cat gets Cat_03_2.
				aCatInfo.CatId = string.Format("Cat_{0:00}_{1:0}", aCatInfo.GroupId, j);
				CatList.Add(aCatInfo);
				++j;
				++aSerial;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
