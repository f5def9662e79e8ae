// The start: the console stand-in for the Unity player. Reads one command a line from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		var player = new Player();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs") player.PrefsFile = args[++i];
			else if (args[i] == "--seed") player.Seed = int.Parse(args[++i]);
			else if (args[i] == "--date-url") player.DateUrl = args[++i];
			else if (args[i] == "--debug") player.DebugPanel = true;
			else if (args[i] == "--capture") player.Capture = true;
			else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
		}
		player.Start();
		string line;
		while (!player.Quitted && !UnityEngine.Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try { Console.Write(player.Run(line)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		if (!player.Quitted && !UnityEngine.Host.QuitRequested) player.Quit();   // end of input quits as quit does
		return 0;
	}
}
