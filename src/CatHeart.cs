/*
 * Heart gauge popup whose fill is Gauge's x scale set to a 0..1 rate. SetValue tweens the fill,
 * adds small hearts unless full and punches the heart; Finished then pops MaxHeart when the target
 * is exactly 1, shrinks the popup after 2 s and calls ToDestroy, which at full friendship plays a
 * sound, spawns the FriendMax prefab, punches the collection button and destroys the popup.
 * SetProcessValue shows a fixed rate and destroys it after 12 s.
 */
using UnityEngine;
using System.Collections;

public class CatHeart : MonoBehaviour {

	public GameObject Gauge;
	public GameObject SmallHeart;
	public GameObject MaxHeart;

	public float ToRate;
	private GameObject mMaxFriendHeart;

	// Use this for initialization
	void Start ()
	{
		MaxHeart.active = false;
	}

	public void SetFromValue(float fromRate)
	{
		// Only x follows the rate: 0.3 gives scale (0.3, 1, 1).
		Gauge.transform.localScale = Vector3.up + Vector3.forward + Vector3.right * (fromRate);
		// No tween; goes straight to Finished with whatever ToRate was stored earlier, 0 by
		// default.
		Finished();
	}

	public void SetValue(float fromRate, float aToRate)
	{
		ToRate = aToRate;
		Gauge.transform.localScale = Vector3.up + Vector3.forward + Vector3.right * (fromRate);
		iTween.ScaleTo(Gauge, iTween.Hash("x", ToRate, "time", 1.0f, "easetype", iTween.EaseType.easeInOutCirc));

		// HeartGenerate

		if (ToRate != 1)
		GenerateHeart(Random.Range(5, 10), false);

		iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 1.2f, "oncomplete", "Finished"));
	}

	void GenerateHeart(int Count, bool IsMoved)
	{
		for(int i = 0; i < Count; i++)
		{
			GameObject aSmallHeart = (GameObject)Instantiate(SmallHeart, transform.position + Vector3.forward * 10, Quaternion.identity);
			if (IsMoved)
			{
				aSmallHeart.GetComponent<SmallCatHeart>().IsMoveToRoom = IsMoved;
			}
		}
	}

	void OnDestroySmallHeart(GameObject aGameObject)
	{
		Destroy(aGameObject);
	}

	void Finished()
	{
		// Exact float comparison, so only a target of exactly 1 shows MaxHeart.
		if (ToRate == 1)
		{
			MaxHeart.transform.localScale = Vector3.zero;
			MaxHeart.active = true;
			iTween.ScaleTo(MaxHeart, iTween.Hash("scale", Vector3.one * 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		}
		iTween.ScaleTo(gameObject, iTween.Hash("scale",Vector3.one * 0.01f, "delay", 2.0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCirc, "oncomplete", "ToDestroy"));
	}

	void ToDestroy()
	{
		if (ToRate == 1.0f)
		{
			SoundController.PlaySE(SEClips.GAME_CAT);
			mMaxFriendHeart = (GameObject)Instantiate(Resources.Load("prefab/FriendMax"),
				Vector3.back + Vector3.up*100, Quaternion.identity);
			iTween.PunchScale(CatGenerator.GetCollectionMenuButton(), iTween.Hash("amount",Vector3.one * 1.5f,"delay",5.0f, "time",0.5f,"easetype",iTween.EaseType.easeInOutCirc));
		}
		Destroy(gameObject);
	}

	void ToDestroyMaxHeart()
	{
		Destroy(mMaxFriendHeart);
	}

	public void SetProcessValue(float fromRate)
	{
		Debug.Log("Rate:" + fromRate);
		Gauge.transform.localScale = Vector3.up + Vector3.forward + Vector3.right * fromRate;
		StartCoroutine(ToDestroy(12.0f));
	}

	IEnumerator ToDestroy(float aWaitTime)
	{
		yield return new WaitForSeconds(aWaitTime);
		ToDestroy();
	}
}
