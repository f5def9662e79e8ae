/*
 * One cell of the cat collection grid, showing a cat sprite looked up by CatId, a dark silhouette
 * or a placeholder, plus rarity stars and a New badge.
 */
using UnityEngine;

public class CatIcon : MonoBehaviour
{
	public exSpriteAnimation Star;
	public exSprite Image;
	public exSprite NewImage;
	public int SerialID;
	public int StarCount;
	/// <summary>
	/// Applied to the badge only in Start, so SetNew must come before Start to show it.
	/// </summary>
	bool mIsNew = false;


	void Start()
	{
		NewImage.gameObject.active = mIsNew;
	}

	public void SetImage(exAtlas atlas, string aCatId)
	{
		Image.SetSprite(atlas, atlas.GetIndexByName(aCatId));
		Image.transform.localPosition = new Vector3(-2,11,-1);
	}

	public void SetNew()
	{
		mIsNew = true;
	}

	public void HideNew()
	{
		NewImage.gameObject.active = false;
	}

	public void SetImageShadow(exAtlas atlas, string aCatId)
	{
		// The silhouette is the same sprite tinted black at 0.3 alpha.
		Image.color = new Color(0, 0, 0, 0.3f);
		Image.SetSprite(atlas, atlas.GetIndexByName(aCatId));
		Image.transform.localPosition = new Vector3(-2,11,-1);
	}

	public void SetQuestion()
	{
		Star.gameObject.active = false;
		Image.transform.localPosition = new Vector3(-2,12,-0.1f);
		Image.SetSprite(Image.atlas, Image.atlas.GetIndexByName("no_date"));
	}

	public void SetImageAtIndex(int aIndex)
	{
		Image.SetSprite(Image.atlas, Image.atlas.GetIndexByName(CatInfoList.sInstance.CatList[aIndex].CatId));
	}

	public void SetStarCount(int n)
	{
		// n is 1-based: 3 stars selects frame index 2, and n below 1 is out of range.
		exSpriteAnimClip.FrameInfo aInfo = Star.defaultAnimation.frameInfos[n - 1];
		Star.GetComponent<exSprite>().SetSprite(aInfo.atlas, aInfo.index);
		StarCount = n;
	}
}
