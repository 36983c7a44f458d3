// The host's part (what Unity's player does): reads typed commands and runs frames between them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host {

	// Runs commands from the reader until quit, its end, or Application.Quit; a command it can't read is reported.
	public static void Run(TextReader input) {
		string line;
		// The loop ends on Engine.QuitRequested, at the end of input where ReadLine gives null, or
		// when Execute returns false, which only the quit command does.
		while(!Engine.QuitRequested && (line = input.ReadLine()) != null) {
			try {
				if(!Execute(line))
					break;
			} catch(Exception e) when(e is IndexOutOfRangeException || e is ArgumentException || e is FormatException || e is OverflowException) {
				// Reached when a command lacks a word (wait with no number), names no KeyCode, or
				// holds a number float.Parse rejects; any other exception is not caught and leaves
				// Run.
				Engine.Print("bad command: " + line.Trim());
			}
		}
	}

	// One command; false at quit.
	public static bool Execute(string line) {
		// Only spaces separate words and runs of them collapse, so a tab stays inside a word.
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0 || words[0].StartsWith("#"))
			return true;
		// The words after the command, rejoined with single spaces: press followed by Jump with
		// extra spaces still gives Jump.
		string rest = string.Join(" ", words, 1, words.Length - 1);
		switch(words[0]) {
		case "wait":
			Engine.Run(Number(words[1]));
			break;
		case "press":
			Engine.SetButton(rest, true);
			// The button is down for this one Step and released after it; the release is first
			// seen by whatever runs frames next.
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
			// The last word is the value and the words between are the axis name: axis Mouse X 0.5
			// sets Mouse X to 0.5.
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
			// screen, gizmos and show only report and run no frame.
			Engine.Print("-- screen (" + Application.loadedLevelName + ", " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s) --");
			foreach(GuiCall call in Engine.Gui)
				Engine.Print(call.ToString());
			break;
		case "gizmos":
			Engine.DrawGizmos();
			break;
		case "show":
			Show(rest);
			break;
		case "quit":
			return false;
		default:
			Engine.Print("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	// One line for each object of that name, active or not: where it is and what it plays, filters and collides.
	static void Show(string name) {
		GameObject[] objects = Engine.Objects.Where(g => g.name == name).ToArray();
		if(objects.Length == 0)
			Engine.Print("no object named " + name);
		foreach(GameObject g in objects) {
			string line = g.name + ": " + (g.active ? "active" : "inactive") + ", position " + Text(g.transform.position)
				+ ", rotation " + Text(g.transform.eulerAngles);
			AudioSource audio = g.GetComponent<AudioSource>();
			if(audio != null)
				line += ", volume " + Text(audio.volume) + ", pitch " + Text(audio.pitch) + (audio.isPlaying ? ", playing" : ", not playing");
			AudioLowPassFilter filter = g.GetComponent<AudioLowPassFilter>();
			if(filter != null)
				line += ", low-pass " + (filter.enabled ? "on" : "off");
			if(g.collider != null)
				line += g.collider.isTrigger ? ", trigger" : ", solid";
			Engine.Print(line);
		}
	}

	static string Text(Vector3 v) {
		return "(" + Text(v.x) + ", " + Text(v.y) + ", " + Text(v.z) + ")";
	}

	static string Text(float value) {
		// Negative zero equals 0, so it prints as 0.00 without a sign.
		return (value == 0 ? 0f : value).ToString("F2", CultureInfo.InvariantCulture);
	}

	static float Number(string text) {
		// Invariant culture, so 0.5 parses the same whatever the machine's locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
