/*
 * Tests the menu and outro scenes. Each menu test starts the scene, sets the Menu's static
 * starting page and language, and clicks at screen points. It then checks the printed click sound
 * and the page name printed after a rect ending in 768, that is, a full-screen 1024 by 768 page.
 */
using UnityEngine;
using Xunit;

public class MenuTests {
	/// <summary>
	/// These are statics, so every test sets both rather than relying on whatever value is left.
	/// </summary>
	static void Open(Menu.MenuState state, Menu.Language language) {
		Play.Start("Menu");
		Menu.intialMenuState = state;
		Menu.currentLanguage = language;
	}

	// Clicks a point; returns what was printed and the page drawn the frame after.
	static string Click(string at) {
		Play.Output();
		Play.Do("click " + at, "wait 0.02", "screen");
		return Play.Output();
	}

	[Fact]
	public void LanguageButtonsOpenTheMainMenuInThatLanguage() {
		Open(Menu.MenuState.LanguageSelect, Menu.Language.English);
		// The left button at x 358 gives the Danish main menu and the right one at 665 the English
		// one, whatever language was set before.
		string s = Click("358 499");
		Assert.Contains("[sound] Buttons: click", s);
		Assert.Contains("768) main-menu-dk", s);
		Open(Menu.MenuState.LanguageSelect, Menu.Language.Danish);
		s = Click("665 499");
		Assert.Contains("[sound] Buttons: click", s);
		Assert.Contains("768) main-menu-en", s);
	}

	[Fact]
	public void MenuPagesOpenAndTheirBackButtonsReturn() {
		Open(Menu.MenuState.MainMenu, Menu.Language.Danish);
		// Pairs of click point and expected page: credits, more credits, back twice to the main
		// menu, then help and back.
		string[] steps = { "512 307", "credits", "857 691", "more-credits", "166 691", "credits",
			"166 691", "main-menu-dk", "512 537", "help-dk", "166 691", "main-menu-dk" };
		for(int i = 0; i < steps.Length; i += 2) {
			string s = Click(steps[i]);
			Assert.Contains("[sound] Buttons: click", s);
			Assert.Contains("768) " + steps[i + 1], s);
		}
		Open(Menu.MenuState.Help, Menu.Language.English);
		Play.Do("wait 0.02", "screen");
		Assert.Contains("768) help-en", Play.Output());
	}

	[Fact]
	public void ExitQuitsButNotInAWebPlayer() {
		Open(Menu.MenuState.MainMenu, Menu.Language.English);
		Engine.WebPlayer = true;
		// In a web player the exit button at (397, 614) is not drawn, and clicking there does not
		// quit.
		Assert.DoesNotContain("button (397, 614", Click("512 653"));
		Assert.False(Engine.QuitRequested);
		Open(Menu.MenuState.MainMenu, Menu.Language.English);
		Play.Do("click 512 653");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void StartArmsTheTutorialsShowsLoadingAndLoadsTheLevel() {
		Open(Menu.MenuState.MainMenu, Menu.Language.English);
		// The start button arms both tutorial flags, shows the loading page and loads the level
		// scene.
		string s = Click("512 192");
		Assert.True(Persistance.playFirstBulletTutorial && Persistance.playFirstFlareTutorial);
		Assert.Contains(") loading", s);
		Assert.Equal(Scenes.Level, Application.loadedLevelName);
	}

	[Fact]
	public void OutroRunsToTheEndAndAnyKeyReturnsToTheMainMenu() {
		Play.Start("Outro");
		OutroPlayer player = Play.Get<OutroPlayer>("OutroPlayer");
		Play.Output();
		// Timeline from the outro's start: reaction at 2.1 s, running by 3.1, and stopped between
		// z 13 and 15 looking at the sky by 5.1. The rain is off by 6.1, followed by music and a
		// black screen.
		Play.Do("wait 2.1");
		Assert.Contains("[anim] OutroBody: reactToEnvironment", Play.Output());
		Play.Do("wait 1");
		Assert.Contains("[anim] OutroBody: runCycle", Play.Output());
		Play.Do("wait 2");
		Assert.Equal(0f, player.movementSpeed);
		float z = player.transform.position.z;
		Assert.InRange(z, 13f, 15f);
		Assert.Contains("[anim] OutroBody: lookAtSky", Play.Output());
		Play.Do("wait 1");
		Assert.False(Play.Find("OutroRain").active);
		Play.Do("wait 1", "screen");
		string s = Play.Output();
		Assert.Contains("[sound] OutroMusic: outro-music", s);
		Assert.Contains("box (0, 0, 1024, 768) RGBA(0.00, 0.00, 0.00, 1.00)", s);
		Assert.Equal(z, player.transform.position.z);
		Assert.Equal(1f, AudioListener.volume);
		// Pressing Use fades the listener volume, and about 1.5 seconds after the press the menu
		// is loaded on its main page.
		Play.Do("press Use", "wait 0.5");
		Assert.InRange(AudioListener.volume, 0.2f, 0.8f);
		Play.Do("wait 1");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(Menu.MenuState.MainMenu, Play.Get<Menu>("Menu").currentMenuState);
	}
}
