/*
 * Plays the opening animation with the main GUI and cat spawner off; its button starts the closing
 * animation, restores the GUI and spawns the main tutorial.
 */
using UnityEngine;

public class GUIOpeningPanel : GUIPanel {
	

	// Use this for initialization
	void Start () {
		animation.Play("OpeningStart");
		GameManager.HideGUI();
		SoundController.PlaySE(SEClips.ITEM_MATATABI);
		CatGenerator.sInstance.enabled = false;
	}

	public override void OnButtonPressed (Transform iTransform)
	{
		if (iTransform.name == "Button")
		{
			animation.Play("OpeningDisposer");
			GameManager.ShowGUI();
			// Blocks further presses so the tutorial prefab is spawned only once.
			InputActive = false;
			SoundController.PlaySE(SEClips.CAT_CALL1);
			Instantiate(Resources.Load("Prefab/MainTutorial"));
		}
	}
	
	public void OnAnimationFinished()
	{
		RoomController.sInstance.DeployRoomItem();
		Destroy(this.gameObject);
	}
	
	public override void OnEscape ()
	{
	}
}
