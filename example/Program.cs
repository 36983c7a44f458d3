// Starts the game as Unity's player would: registers the build's scenes, loads one (Menu unless named),
// then runs frames from the commands typed on standard input.
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Scenes.Register();
		Engine.LoadLevel(args.Length > 0 ? args[0] : "Menu");
		Host.Run(System.Console.In);
	}
}
