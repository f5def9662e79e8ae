// Starts the Player for a test: a fresh scene, empty PlayerPrefs (or a save file), the log kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tests
{
	public static class Play
	{
		public static List<string> Log = new List<string>();

		/// <summary>The Player on a fresh scene; a returning player unless told otherwise.</summary>
		public static Player Start(bool returning = true, Action prepare = null, string prefs = null, int seed = 0, string dateUrl = null)
		{
			Log = new List<string>();
			Host.Log = line => Log.Add(line);
			Player player = new Player();
			player.PrefsFile = prefs;
			player.Seed = seed;
			if (dateUrl != null) player.DateUrl = dateUrl;
			player.Prepare = delegate
			{
				if (returning) PlayerPrefs.SetInt("PlayedOnce", 1);
				if (prepare != null) prepare();
			};
			player.Start();
			return player;
		}

		public static bool Logged(string part)
		{
			return Log.Exists(line => line.Contains(part));
		}

		public static bool Errors()
		{
			return Log.Exists(line => line.StartsWith("[error]"));
		}
	}
}
