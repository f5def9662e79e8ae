// Stand-in for the game's Android plug-in bridge (Native): reaches no store or server. The store answers unpaid
// (a purchase completes nothing), invite and serial-number calls go nowhere; every call is logged.
using UnityEngine;

public static class Native
{
	static void Log(string call) { Debug.Log("[Native] " + call); }

	public static void RequestPurchase(int index) { Log("RequestPurchase(" + index + "): no store here, nothing bought"); }
	public static void SetShopMenuButton(bool show) { Log("SetShopMenuButton(" + show + ")"); }
	public static void RequestInviteCheck() { Log("RequestInviteCheck(): no server here"); }
	public static void RequestInviteCreate() { Log("RequestInviteCreate(): no server here"); }
	public static void ShowInviteInput() { Log("ShowInviteInput(): no server here"); }
	public static void ShowSerialNumberInput() { Log("ShowSerialNumberInput(): no server here"); }
	public static void TrackPageView(string page) { Log("TrackPageView(" + page + ")"); }
	public static void goReview() { Log("goReview()"); }
	public static void goDeveloperSite() { Log("goDeveloperSite()"); }

	/// <summary>0: the sound may resume.</summary>
	public static int getSoundResume() { return 0; }
}
