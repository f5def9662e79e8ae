/*
 * Debug panel that maps button names to test actions. These include adding coins, points, an item
 * or a random cat; engaging every cat; changing the time scale; toggling the ads flag; deleting
 * tutorial and save keys; calling SetFlags on a mine sweeper controller; feeding the login
 * controller a date; and spawning the ending. Each name is checked in its own if, and only the
 * block matching the pressed name runs.
 */
using UnityEngine;
using System;

public class GUIDebugPanel : GUIPanel 
{	
	public override void OnButtonPressed (Transform iTransform)
	{
		base.OnButtonPressed (iTransform);
		if(iTransform.name == "COIN")
		{	
			PlayerController.AddCoin(100);
		}
		if(iTransform.name == "POINT")
		{	
			PlayerController.AddPoint(10000);
		}
		if(iTransform.name == "CAT_NEW")
		{
			// Int Random.Range excludes the upper bound, so the index runs from 0 to CatList.Count
			// - 1.
			CatGenerator.sInstance.GenerateCat(UnityEngine.Random.Range(0, CatInfoList.sInstance.CatList.Count));
		}
		if(iTransform.name == "MATATABI")
		{
			PlayerController.sInstance.ItemCount[4] ++;
		}
		if(iTransform.name == "DOUBLE_POINT")
		{
			PlayerController.sInstance.DoublePoint ++;
		}
		if(iTransform.name == "Close")
		{
			Destroy(gameObject);
		}
		if(iTransform.name == "INIT")
		{
			// Erases every saved preference and calls Save so the deletion is written before the
			// application quits.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Application.Quit();
		}
		if(iTransform.name == "ALL_CAT")
		{
			for(int i = 0;i <PlayerController.sInstance. EngagedList.Length; i++)
			{
				PlayerController.sInstance.EngagedList[i]= true; 
			}
		}
		if(iTransform.name == "TIME_1")
		{
			// The time scale changes the speed of everything driven by scaled time, such as
			// WaitForSeconds.
			Time.timeScale = 1;
			Hide();
		}
		if(iTransform.name == "TIME_2")
		{
			Time.timeScale = 2;
			Hide();

		}
		if(iTransform.name == "TIME_10")
		{
			Time.timeScale = 10;
			Hide();
		}
		if(iTransform.name == "REMOVEADS")
		{
			PlayerController.sInstance.IsAdsremoved = ! PlayerController.sInstance.IsAdsremoved;
		}
		if(iTransform.name == "MINESWEEPERTUTO")
		{


			 PlayerPrefs.DeleteKey( "MineSweeperTutorial" );
			 PlayerPrefs.DeleteKey( "MineSweeperSave" );
			
		}
		if(iTransform.name == "SORITARIETUTO")
		{
			
			
			PlayerPrefs.DeleteKey( "SolitarieTutorial" );
			PlayerPrefs.DeleteKey( "SolitaireSave" );
			
		}
		if(iTransform.name == "WHEREISMINE")
		{
			// Acts only on the first controller found, and does nothing if there is none.
			var aMineControllers = FindSceneObjectsOfType(typeof(MineSweeperController));
			if(aMineControllers.Length > 0 )
			{
				MineSweeperController aMineController = aMineControllers[0] as MineSweeperController;
				if(aMineController != null)
				{
					aMineController.SetFlags();
				}
			}
		}
		if(iTransform.name == "NEKONOHI")
		{
			// Builds a date on day 2 of the current month and year and passes it to
			// LoginController.ReceivedWebDate.
			DateTime aDateTime = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 2 );
			GameObject.Find("GUIGroupManage").GetComponent<LoginController>().ReceivedWebDate(aDateTime);


		}
		if(iTransform.name == "ENDING")
		{
			Instantiate(Resources.Load("Prefab/Ending"));
			Hide();
		}
		
	}
}
