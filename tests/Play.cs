using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene of the example as the program does and plays it with the host's commands.
public static class Play {
	/// <summary>
	/// Tests run one at a time (see the assembly attribute) because these statics and the engine's
	/// are shared.
	/// </summary>
	static bool sRegistered;
	static StringWriter sOut;

	public static void Start(string scene) {
		if(!sRegistered) {
			Scenes.Register();
			sRegistered = true;
		}
		// The game's statics as a fresh program has them.
		Menu.intialMenuState = Menu.MenuState.LanguageSelect;
		Menu.currentLanguage = Menu.Language.English;
		Persistance.playFirstBulletTutorial = Persistance.playFirstFlareTutorial = false;
		AudioListener.volume = 1f;
		Engine.WebPlayer = false;
		sOut = new StringWriter();
		Engine.Out = sOut;
		Engine.LastException = null;
		// A fixed seed makes random placements and picks repeat from run to run.
		Random.InitState(1);
		Engine.LoadLevel(scene);
	}

	// The level after its intro, controls given back.
	public static void Level() {
		Start(Scenes.Level);
		Do("wait 3.5");
	}

	public static void Do(params string[] commands) {
		foreach(string c in commands)
			Host.Execute(c);
		// Play.Start clears Engine.LastException, so this fails on any exception recorded while
		// these commands ran.
		Assert.Null(Engine.LastException);
	}

	// What was printed since the last call.
	public static string Output() {
		string s = sOut.ToString();
		sOut.GetStringBuilder().Clear();
		return s;
	}

	public static GameObject Find(string name) { return Engine.Objects.First(g => g.name == name); }
	public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	// Walks forward (north) for the given number of units at the normal speed.
	public static void Walk(float units) {
		Do("axis Vertical 1", "wait " + (units / 4f - Engine.DeltaTime).ToString(System.Globalization.CultureInfo.InvariantCulture), "axis Vertical 0");
	}
}
