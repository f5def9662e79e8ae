/*
 * Plays a coin reward: the first coin pulses for a second, then all three fly to the coin icon 0.2
 * s apart, each arrival adding one coin, refreshing the panel and playing a sound; the third
 * arrival saves prefs and destroys the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CoinAddEffect : MonoBehaviour
{
	public List<GameObject> Coins;

	// Use this for initialization
	void Start ()
	{
		// Coins needs at least three entries; 1 and 2 stay hidden until the flight.
		for (int i = 1; i < 3; i++)
		{
			Coins[i].active = false;
		}
		iTween.ScaleBy(Coins[0], iTween.Hash("amount", 3 * Vector3.one, "time", 0.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutBack));
		StartCoroutine(MoveCoins());

	}

	IEnumerator MoveCoins()
	{
		yield return new WaitForSeconds(1f);
		iTween.Stop(Coins[0]);
		for (int i = 0; i < 3 ; i++)
		{
			Coins[i].active = true;
			iTween.MoveTo(Coins[i], iTween.Hash("position", GUIRoomFacePanel.sInstance.IconCoin.transform.position + Vector3.back, "time", 0.5f, "delay", i * 0.2f, "oncomplete", "OnCompleteCoin", "oncompletetarget", gameObject, "oncompleteparams", i));
		}
	}

	public void OnCompleteCoin(int i)
	{
		PlayerController.sInstance.SetCoin1(PlayerController.sInstance.GetCoin1()+1);
		GUIRoomFacePanel.sInstance.Refresh();
		SoundController.PlaySE(SEClips.COIN);
		Destroy(Coins[i]);

		// Only the first arrival moves tutorial step 4 to 5; later coins then see 5.
		if (GUIMainTutoPanel.sInstance != null && GUIMainTutoPanel.sInstance.StateIndex == 4)
		{
			GUIMainTutoPanel.sInstance.StateIndex++;
			GUIMainTutoPanel.sInstance.ShowDialog();
		}

		if (i == 2)
		{
			PlayerPrefs.Save();
			Destroy(gameObject);
		}
	}
}
