// The example host: starts the game as the engine would, with the game's own headless AI match mode.
// usage: dotnet run --project example [numberOfGames]
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		CatGameGlobalSettings.AITest = true;
		CatGameGlobalSettings.NumAIGames = args.Length > 0 ? int.Parse(args[0]) : 20;
		Host.Start("CatGame");
		return Host.RunUntilDone(100000) ? 0 : 1;
	}
}
