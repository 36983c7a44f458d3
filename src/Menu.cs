/*
 * Menu state machine: each frame OnGUI calls DoGUI on the sibling screen component that matches
 * currentMenuState, and those screens change the state to move between pages. The starting state
 * comes from the static intialMenuState, and currentLanguage is static so it persists between
 * scene loads. All six screens must sit on the same GameObject, or GetComponent returns null for
 * the missing one.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {

	public enum MenuState {
		LanguageSelect, MainMenu, Loading, Credits, MoreCredits, Help
	}
	
	public enum Language {
		Danish, English
	}
	
	public static MenuState intialMenuState;
	public static Language currentLanguage = Language.English;
	
	public MenuState currentMenuState;
	
	private LanguageSelect mLanguageSelect;
	private Loading mLoading;
	private MainMenu mMainMenu;
	private Credits mCredits;
	private MoreCredits mMoreCredits;
	private Help mHelp;
	
	void Start () {
		
		mLanguageSelect = GetComponent<LanguageSelect>();
		mLoading = GetComponent<Loading>();
		mMainMenu = GetComponent<MainMenu>();
		mCredits = GetComponent<Credits>();
		mMoreCredits = GetComponent<MoreCredits>();
		mHelp = GetComponent<Help>();
		
		// Starts at LanguageSelect, the first enum value, unless other code has set
		// intialMenuState.
		currentMenuState = intialMenuState;
		
		// Restores full listener volume, which fadeAudioListener may have taken down to 0.
		AudioListener.volume = 1f;
	}
	
	/// <summary>
	/// Sets both Persistance tutorial flags to true before loading, then shows the loading screen.
	/// </summary>
	public void StartLevel1() {
		Persistance.playFirstBulletTutorial = true;
		Persistance.playFirstFlareTutorial = true;
		StartCoroutine( LoadLevel1() );
		currentMenuState = MenuState.Loading;
	}
	
	IEnumerator LoadLevel1() {
		AsyncOperation asyncLevel1 = Application.LoadLevelAsync( mMainMenu.LevelToLoad );
		yield return asyncLevel1;
	}
	
	void Update () {
		
	}
	
	void OnGUI() {
		switch( currentMenuState ) {
			case MenuState.LanguageSelect:
				mLanguageSelect.DoGUI();
			break;
			case MenuState.MainMenu:
				mMainMenu.DoGUI();
			break;
			case MenuState.Loading:
				mLoading.DoGUI();
			break;
			case MenuState.Credits:
				mCredits.DoGUI();
			break;
			case MenuState.MoreCredits:
				mMoreCredits.DoGUI();
			break;
			case MenuState.Help:
				mHelp.DoGUI();
			break;
		}
	}
}
