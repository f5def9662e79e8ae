/*
 * Builds the cat collection grid each time the panel opens: one group object per TreeList entry,
 * one icon per cat placed from IconPositions by group size, plus the rate text and a Complete
 * banner at 100%. Tapping an owned icon fills GUIRoomDetailPanel and switches to it. Dragging
 * scrolls with the same inertia and spring-back as the history list, and hiding clears all
 * new-icon flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIRoomCollectionPanel : GUIPanel {
	
	public exSoftClip ScrollView;
	public GameObject ScrollViewContent;
	public float mScrollYMin = 0;
	public float mScrollYMax = 800;
	public bool IsClear = false;
	
	Vector3 mScrollVelocity;
	
	public List<GameObject> CatGroupList = new List<GameObject>();
	public exSpriteFont CollectionRate;
	public GameObject Complete;
	public GameObject CatGroupPrefab;
	public GameObject CatIconPrefab;
	public List<exAtlas> CatIconAtlasList;
	
	[System.Serializable]
    public class CatIconPositions
    {
		public List<Vector3> positions;
	}
	/// <summary>
	/// Indexed by group size minus one; e.g. a 3-cat group uses IconPositions[2].positions[0..2].
	/// </summary>
	public List<CatIconPositions> IconPositions;

	public override void OnPreShow ()
	{
		base.OnPreShow ();
		// Old groups are destroyed first so reopening does not stack a second grid.
		if (CatGroupList.Count > 0)
		{
			foreach (GameObject group in CatGroupList)
			{
				Destroy(group);
			}
			CatGroupList.Clear();
		}
		
		float completeOffset = 0;
		
		// Exact 1.0 check; the banner pushes every group 50 units down.
		if (PlayerController.sInstance.GetCollectionRate() == 1.0f)
		{
			completeOffset = 50;
			Complete.active = true;
		}
		else
		{
			Complete.active = false;
		}
		
		// reset the "new" indicator
		GUIRoomFacePanel.sInstance.CollectionNew.active = false;
		
		if (PlayerController.sInstance.GetCollectionRate() == 1.0f)
		{
			CollectionRate.text = "100%";
		}
		else
		{
			// {0:F} uses the culture's default decimals, usually two, so 0.4567 shows as 45.67%.
			CollectionRate.text = string.Format("{0:F}%", PlayerController.sInstance.GetCollectionRate() * 100);
		}
		
		// serialId is a flat counter across all groups, indexing EngagedList and NewCatList by
		// tree order, while NewIconList is read by info.SerialId.
		int serialId = 0;
		int groupIdx = 0;
		foreach (CatInfoGroup group in CatInfoList.sInstance.TreeList)
		{
			GameObject emptyGroup = Utils.CreateObject(CatGroupPrefab, ScrollViewContent);
			int groupSize = CatInfoList.sInstance.TreeList[groupIdx].CatInfoList.Count;
			int iconIdx = 0;
			bool atLeastOne = false;
			bool allHave = true;
			foreach (CatInfo info in CatInfoList.sInstance.TreeList[groupIdx].CatInfoList)
			{
				GameObject cat = (GameObject)Instantiate(CatIconPrefab);
				cat.GetComponent<CatIcon>().SerialID = info.SerialId;
				// Owned cats get the full image, stars and a live collider; cats whose NewCatList
				// entry is false get a disabled question mark; the rest get a disabled shadow with
				// stars.
				if (PlayerController.sInstance.EngagedList[serialId])
				{
					cat.GetComponent<CatIcon>().SetImage(CatIconAtlasList[0], info.CatId);
					cat.GetComponent<CatIcon>().SetStarCount(info.Rarelity);
					cat.transform.parent = emptyGroup.transform;
					cat.name = info.CatId;
					cat.transform.localPosition = IconPositions[groupSize - 1].positions[iconIdx];
					atLeastOne = true;
					
					if (PlayerController.sInstance.NewIconList[info.SerialId])
					{
						cat.GetComponent<CatIcon>().SetNew();
					}
				}
				else if (!PlayerController.sInstance.NewCatList[serialId])
				{
					cat.GetComponent<CatIcon>().SetQuestion();
					cat.transform.parent = emptyGroup.transform;
					cat.name = info.CatId;
					cat.transform.localPosition = IconPositions[groupSize - 1].positions[iconIdx];
					cat.collider.enabled = false;
					allHave = false;
				}else{
					cat.GetComponent<CatIcon>().SetImageShadow(CatIconAtlasList[0], info.CatId);
					cat.GetComponent<CatIcon>().SetStarCount(info.Rarelity);
					cat.transform.parent = emptyGroup.transform;
					cat.name = info.CatId;
					cat.transform.localPosition = IconPositions[groupSize - 1].positions[iconIdx];
					cat.collider.enabled = false;
					allHave = false;
					atLeastOne = true;
				}
				iconIdx++;
				serialId++;
			}
			emptyGroup.GetComponent<CatGroup>().SetIndex(group.GroupId - 1, groupIdx + 1);
			// Groups holding only question marks hide their name; groups where every cat is owned
			// are marked complete.
			if (!atLeastOne)
			{
				emptyGroup.GetComponent<CatGroup>().HideGroupName();
			}
			if (allHave)
			{
				emptyGroup.GetComponent<CatGroup>().SetComplete();
			}
			// y = 120 - 160 x group index - offset, at z -1; e.g. the third group with the banner
			// sits at 120 - 320 - 50 = -250.
			emptyGroup.transform.localPosition = completeOffset * Vector3.down +
				Vector3.down * (160 * groupIdx) +
				Vector3.back + Vector3.up * 120;
			CatGroupList.Add(emptyGroup);
			
			
			
			groupIdx++;
			
		}
		ScrollView.UpdateClipList();
	}
	public override void OnPreHide ()
	{
		base.OnPreHide ();
	}
	
	public override void OnPostHide ()
	{
		base.OnPostHide ();
		// IsClear is set by the Close button, so groups survive when this panel hides to open the
		// detail panel.
		if (IsClear)
		{
			if (CatGroupList.Count > 0)
			{
				foreach (GameObject group in CatGroupList)
				{
					Destroy(group);
				}
				CatGroupList.Clear();
			}
		}
		
		
		// Every new badge is cleared once the panel hides, so each shows for one visit.
		for (int i = 0; i < PlayerController.sInstance.NewIconList.Length; i++)
		{
			PlayerController.sInstance.NewIconList[i] = false;
		}
	}
	
	public override void OnButtonPressed (Transform iTransform)
	{
		// Taps are ignored while a fling is faster than 10, and cat taps already above 5, so
		// ending a drag does not open details.
		if (mScrollVelocity.magnitude > 10)
			return;
		
		if (iTransform.name == "Close")
		{
			Hide();
			IsClear = true;
		}
		
		if (iTransform.name.StartsWith("Cat_"))
		{
			if (!iTransform.renderer.enabled)
				return;
			if (mScrollVelocity.magnitude > 5)
				return;
			GUIRoomDetailPanel p = (GUIRoomDetailPanel)GUIPanelManager.GetPanel("GUIRoomDetailPanel");
			p.CatId = iTransform.name;
			// Icon names come from CatId; splitting "Cat_A_B" on '_' yields the keys CAT_GROUP_A,
			// CAT_DESCRIPTION_A and CAT_NAME_A_B.
			string[] tokens = iTransform.name.Split(new char[]{'_'});
			p.TextCatGroupName.text = GameString.GetString("CAT_GROUP_" + tokens[1]);
			p.TextCatDescription.text = GameString.GetString("CAT_DESCRIPTION_" + tokens[1]);
			p.TextCatName.text = GameString.GetString("CAT_NAME_" + tokens[1] + "_" + tokens[2]);
			p.Rating = iTransform.GetComponent<CatIcon>().StarCount;
			p.SerialID = iTransform.GetComponent<CatIcon>().SerialID;
			iTransform.GetComponent<CatIcon>().HideNew();
			int sId = iTransform.GetComponent<CatIcon>().SerialID;
			if (sId > -1)
			{
				PlayerController.sInstance.NewIconList[sId] = false;	
			}
			// The detail panel's OnPreShow loads the model from CatId and lights stars from
			// Rating, so these are set before Show.
			p.Show();
			Hide();
		}
	}

	// Update is called once per frame
	public override void Update () {
		base.Update ();
		
		// Same inertia and spring-back as GUIRoomAshiatoPanel.Update.
		if (mScrollVelocity.magnitude > 1)
		{
			mScrollVelocity = Vector3.Slerp(mScrollVelocity, Vector3.zero, Time.deltaTime);
			
			if (ScrollViewContent.transform.localPosition.y <= mScrollYMin || ScrollViewContent.transform.localPosition.y >= mScrollYMax)
			{
				mScrollVelocity = Vector3.zero;
			}
			else
			{
				ScrollViewContent.transform.localPosition -= new Vector3(0, mScrollVelocity.y, 0);
			}
		}
		
		if (ScrollViewContent.transform.localPosition.y < mScrollYMin)
		{
			ScrollViewContent.transform.localPosition = Vector3.Lerp(ScrollViewContent.transform.localPosition,
				new Vector3(0, mScrollYMin, ScrollViewContent.transform.localPosition.z),
				Time.deltaTime * 2);
		}
		
		if (ScrollViewContent.transform.localPosition.y > mScrollYMax)
		{
			ScrollViewContent.transform.localPosition = Vector3.Lerp(ScrollViewContent.transform.localPosition,
				new Vector3(0, mScrollYMax, ScrollViewContent.transform.localPosition.z),
				Time.deltaTime * 2);
		}
	}
	
	public override void OnScroll (Vector2 currentPosition, Vector2 deltaPosition)
	{
		base.OnScroll (currentPosition, deltaPosition);
		
		ScrollViewContent.transform.Translate(new Vector2(0, deltaPosition.y * -1.0f));
	}
	
	public override void OnScrollFinished (Vector2 deltaPosition)
	{
		mScrollVelocity = deltaPosition;
	}
}
