/*
 * Shows one cat: opening spawns that cat's prefab under Locator and lights Rating stars; Call
 * spawns the cat in the room unless the generator is full, and every hide reopens the collection
 * panel.
 */
using UnityEngine;

public class GUIRoomDetailPanel : GUIPanel {
	
	public static GUIRoomDetailPanel sInstance;
	
	public exSpriteFont TextCatGroupName;
	public exSpriteFont TextCatName;
	public exSpriteFont TextCatDescription;
	public GameObject Locator;
	
	public string CatId;
	public int Rating;
	public int SerialID;
	
	GameObject mCat;
	public GameObject[] Stars;

	// Use this for initialization
	public void Awake () {
		// Each Awake overwrites sInstance, so the latest instance wins.
		sInstance = this;
	}
	
	public void SetIndex(int aIndex)
	{
	}
	
	public override void OnPreShow ()
	{
		base.OnPreShow ();
		
		if (mCat != null)
		{
			Destroy(mCat);
		}
		
		// Loads the resource "Cat/" + CatId, so CatId must name a prefab there.
		mCat = (GameObject)Instantiate(Resources.Load("Cat/" + CatId));
		mCat.transform.parent = Locator.transform;
		mCat.transform.localPosition = Vector3.forward * 10;
		CatController c = mCat.GetComponent<CatController>();
		c.IsTest = true;
		CatInfo info = CatInfoList.sInstance.CatList[c.SerialID];
		
		foreach (GameObject star in Stars)
		{
			star.gameObject.active = false;
		}
		
		// Rating must not exceed Stars.Length.
		for (int i = 0; i < Rating; i++)
		{
			Stars[i].gameObject.active = true;
		}
	}
	
	public override void OnPostHide ()
	{
		base.OnPostHide ();
		
		if (mCat != null)
		{
			Destroy(mCat);
			// Nulling mCat lets the next OnPreShow skip the destroy.
			mCat = null;
		}
	}
	
	public override void OnButtonPressed (Transform iTransform)
	{
		base.OnButtonPressed (iTransform);
		
		if (iTransform.name == "Close")
		{
			Hide();
		}
		
		if (iTransform.name == "Call")
		{
			if (CatGenerator.sInstance.CatList.Count >= CatGenerator.sInstance.MaxCount)
			{
				GUIDialog.Show(this.transform, GameString.GetString("CAT_MAX_WARNING"), GUIDialog.GUIDialogButton.Ok, true);
				return;
			}
			
			CatGenerator.sInstance.GenerateCatPeek(SerialID);
			Hide();
		}
	}
	
	public override void OnPreHide ()
	{
		base.OnPreHide ();
		// Runs for Close and Call alike, returning the player to the collection.
		GUIPanelManager.GetPanel("GUIRoomCollectionPanel").Show();
	}
}
