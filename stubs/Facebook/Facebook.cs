// Stand-in for Prime31's Facebook plug-in (FacebookAndroid, Facebook): a sign-in service that reaches no server.
// Logging in makes the session valid; postImage answers its completion handler on the next frame.
using System;
using System.Collections;
using UnityEngine;

public static class FacebookAndroid
{
	internal static bool loggedIn;

	/// <summary>Starts the service logged out.</summary>
	public static void init(string appId)
	{
		loggedIn = false;
		Debug.Log("[Facebook] init(" + appId + ")");
	}

	public static bool isSessionValid() { return loggedIn; }

	public static void loginWithRequestedPermissions(string[] permissions)
	{
		loggedIn = true;
		Debug.Log("[Facebook] login(" + string.Join(", ", permissions) + ")");
	}
}

public class Facebook
{
	static readonly Facebook sInstance = new Facebook();
	public static Facebook instance { get { return sInstance; } }

	/// <summary>Answers completionHandler(error, result) on the next frame: no error while the session is valid.</summary>
	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] postImage(" + (image != null ? image.Length : 0) + " bytes, \"" + message + "\")");
		string error = FacebookAndroid.loggedIn ? null : "session not valid";
		var runner = new GameObject("Facebook runner").AddComponent<Runner>();
		runner.StartCoroutine(runner.Answer(error, completionHandler));
	}

	// A hidden object whose coroutine answers a post one frame later and then goes.
	class Runner : MonoBehaviour
	{
		public IEnumerator Answer(string error, Action<string, object> completionHandler)
		{
			yield return null;
			Destroy(gameObject);
			if (completionHandler != null) completionHandler(error, error == null ? "posted" : null);
		}
	}
}
