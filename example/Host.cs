// The host's part (what Unity's player does): reads typed commands and runs frames between them.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host {

	// Runs commands from the reader until quit, its end, or Application.Quit.
	public static void Run(TextReader input) {
		string line;
		while(!Engine.QuitRequested && (line = input.ReadLine()) != null) {
			if(!Execute(line))
				break;
		}
	}

	// One command; false at quit.
	public static bool Execute(string line) {
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0 || words[0].StartsWith("#"))
			return true;
		string rest = string.Join(" ", words, 1, words.Length - 1);
		switch(words[0]) {
		case "wait":
			Engine.Run(Number(words[1]));
			break;
		case "press":
			Engine.SetButton(rest, true);
			Engine.Step();
			Engine.SetButton(rest, false);
			break;
		case "hold":
			Engine.SetButton(rest, true);
			Engine.Step();
			break;
		case "release":
			Engine.SetButton(rest, false);
			Engine.Step();
			break;
		case "axis":
			Engine.SetAxis(string.Join(" ", words, 1, words.Length - 2), Number(words[words.Length - 1]));
			Engine.Step();
			break;
		case "key":
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
			Engine.Step();
			break;
		case "click":
			Engine.Click(Number(words[1]), Number(words[2]));
			Engine.Step();
			break;
		case "screen":
			Engine.Print("-- screen (" + Application.loadedLevelName + ", " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s) --");
			foreach(GuiCall call in Engine.Gui)
				Engine.Print(call.ToString());
			break;
		case "gizmos":
			Engine.DrawGizmos();
			break;
		case "quit":
			return false;
		default:
			Engine.Print("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
