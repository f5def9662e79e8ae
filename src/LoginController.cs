/*
 * Takes the current date from the Date header of an HTTP response to url, or from TestDate when
 * that is set. On the 2nd, 12th and 22nd it can show a special-day popup, and on other calls a
 * daily login bonus. Each event's last date is stored in PlayerPrefs as a yyyy/MM/dd string, so
 * each fires once per date, and both require PlayedOnce.
 */
using UnityEngine;
using System.Collections;

public class LoginController : MonoBehaviour {
	public static LoginController sInsntance;
	public System.DateTime AccurateDateTime;
	public string TestDate;
	public string url =
		"http://www.google.com/";
	
	private string mInviteCode = string.Empty;
	
	void Awake() {
		sInsntance = this;
	}
	
	/// <summary>
	/// Fetches the date again on resume unless TestDate fixes it.
	/// </summary>
	void OnApplicationPause(bool isPaused){
        Debug.Log("OnApplicationPause:" + isPaused);
        if (!isPaused) {
			if (TestDate.Length == 0) {
				GetDate();
			}
		}	
	}
	
	void Start() {
		// A non-empty TestDate is parsed and used in place of the server date; else Start
		// fetches the date when PlayedOnce is set.
		if (TestDate.Length > 0) {
			ReceivedWebDate(System.DateTime.Parse(TestDate));
		}
		else if (PlayerController.sInstance.PlayedOnce) {
			GetDate();
		}
	}
	
	public void GetDate() {
		StartCoroutine(IE_GetDate());
	}

	IEnumerator IE_GetDate()
	{
		WWW www = new WWW(url);
		yield return www;
		// If the DATE header is missing, nothing changes and no event fires.
		if (www.isDone && www.responseHeaders.ContainsKey("DATE"))
		{
			AccurateDateTime = System.DateTime.Parse(www.responseHeaders["DATE"]);
			ReceivedWebDate(AccurateDateTime);
		}
	}

	public void ReceivedWebDate(System.DateTime DateTime) {
        // On a special day not yet recorded, the method returns before the bonus check even
        // without PlayedOnce. A first call on the 12th shows the popup; a later call that day
        // finds the date stored and falls through to the daily bonus.
        if ((DateTime.Day == 2) || (DateTime.Day == 12) || (DateTime.Day == 22) ) {
            if (DateTime.ToString("yyyy/MM/dd") != PlayerPrefs.GetString("Neconohi", string.Empty)) {
                if (PlayerController.sInstance.PlayedOnce) {
                    PlayerPrefs.SetString("Neconohi", DateTime.ToString("yyyy/MM/dd"));
                    PlayerPrefs.Save();
                    
                    StartCoroutine(ShowNeconohi());
                }
                return;
            }
		}
		
        if (PlayerController.sInstance.PlayedOnce && PlayerPrefs.GetString("LastLoginDate", string.Empty) != DateTime.ToString("yyyy/MM/dd")) {
            PlayerPrefs.SetString("LastLoginDate", DateTime.ToString("yyyy/MM/dd"));
            PlayerPrefs.Save();
            StartCoroutine(ShowDailyBonus());
            Debug.Log("LastLoginDate");
            return;
        }
    }

    IEnumerator ShowNeconohi() {
        // Both popups are loaded from Resources by prefab path and appear after a two-second
        // delay.
        yield return new WaitForSeconds(2);
        Instantiate(Resources.Load("Prefab/Neconohi"));
    }

    IEnumerator ShowDailyBonus() {
        yield return new WaitForSeconds(2);
        GameObject dailyBonus = (GameObject)Instantiate(Resources.Load("Prefab/DailyLoginBonus"));
        dailyBonus.GetComponent<GUIRoomLoginBonusPanel>().IsBoot = true;
        dailyBonus.GetComponent<GUIPanel>().Show();
    }
}
