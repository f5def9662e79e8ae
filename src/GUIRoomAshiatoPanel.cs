/*
 * Scrollable history list: CreateList builds one row per CatHistoryList entry, newest first, and
 * the drag, fling and spring-back logic keeps the content between mScrollYMin and mScrollYMax.
 */
using UnityEngine;

public class GUIRoomAshiatoPanel : GUIPanel {

	public GameObject Ashiato;
	public exSpriteAnimClip Border;
	public exSoftClip ScrollView;
	public GameObject ScrollViewContent;
	
	Vector3 mScrollVelocity;
	
	public float mScrollYMin = 0;
	public float mScrollYMax = 800;

	public override void Update ()
	{
		base.Update ();
		
		// Fling inertia: velocity decays toward zero each frame and moves the content until an
		// edge is reached, where it is cut to zero.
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
		
		// Past an edge, the content eases back to the bound by a factor of 2 x deltaTime per
		// frame.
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
		// The last drag delta becomes the fling velocity that Update applies.
		mScrollVelocity = deltaPosition;
	}
	
	public void CreateList()
	{
		// Rows sit 77 apart; the bound uses 80 per row minus 250, floored at 250: 10 entries give
		// 550, 3 give 250.
		mScrollYMax = Mathf.Max(250, PlayerController.sInstance.CatHistoryList.Count * 80 - 250);
		
		int c = 0;
		for (int i = PlayerController.sInstance.CatHistoryList.Count - 1; i >= 0; i--)
		{
			exSprite el = ((GameObject)Instantiate(Ashiato)).GetComponent<exSprite>();
			int serialId = PlayerController.sInstance.CatHistoryList[i];
			
			CatInfo info = CatInfoList.sInstance.CatList[serialId];
			
			// Even rows take the first frame of Border, giving alternating row backgrounds.
			if (c % 2 == 0)
			{
				el.SetSprite(Border.frameInfos[0].atlas, Border.frameInfos[0].index);
			}
			exSpriteFont number = el.transform.Find("Number").GetComponent<exSpriteFont>();
			// From the tenth row on (c > 8) the two-digit number is shifted and halved in scale.
			if (c > 8)
			{
				number.transform.localPosition = new Vector3(-141, -7, -1);
				number.scale = Vector2.one * 0.5f;
			}
			exSpriteFont text = el.transform.Find("Name").GetComponent<exSpriteFont>();
			text.text = GameString.GetString(string.Format("CAT_GROUP_{0:00}", info.GroupId));
			
			// Long names are squeezed horizontally: more than 15 characters to 0.43, 13-15
			// characters to 0.47.
			if (text.text.Length > 15)
				text.scale = new Vector2(0.43f, text.scale.y);
			else if (text.text.Length > 12)
				text.scale = new Vector2(0.47f, text.scale.y);
			
			number.text = (c + 1).ToString();
			
			exSprite photo = el.transform.Find("Photo").GetComponent<exSprite>();
			int idx = photo.atlas.GetIndexByName(info.CatId);
			photo.SetSprite(photo.atlas, idx);
			
			el.transform.parent = ScrollViewContent.transform;
			el.transform.localPosition = Vector3.down * 77 * c;
			c++;
		}
		
		// Rows are added without removing earlier children; the soft clip is refreshed so it clips
		// the new sprites.
		ScrollView.UpdateClipList();
	}
}
