/*
 * Draws the main menu inside Menu's OnGUI: a language-dependent background and five image buttons.
 * Start game loads the level named by LevelToLoad through Menu.StartLevel1. Credits, language and
 * help switch Menu's state, and exit quits the application. Each button plays the click sound
 * before acting.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	/// <summary>
	/// Scene name that Menu.LoadLevel1 passes to Application.LoadLevelAsync.
	/// </summary>
	public string LevelToLoad;
	
	public Texture2D dkBackground;
	public Texture2D engBackground;
	
	public float backgroundHeight;
	public float backgroundAspect;
	
	public GUIStyle startButtonStyle;
	public Rect startButtonPosition;
	
	public GUIStyle creditsButtonStyle;
	public Rect creditsButtonPosition;
	
	public GUIStyle languageButtonStyle;
	public Rect languageButtonPosition;
	
	public GUIStyle helpButtonStyle;
	public Rect helpButtonPosition;
	
	public GUIStyle exitButtonStyle;
	public Rect exitButtonPosition;
	
	private Menu menu;
	
	private MenuSoundManager mSoundManager;
	
	void Start () {
		menu = GetComponent<Menu>();
		mSoundManager = GetComponent<MenuSoundManager>();
		// The cursor is unlocked and shown so the mouse can reach the buttons.
		Screen.lockCursor = false;
		Screen.showCursor = true;
	}
	
	public void DoGUI() {
		
		if( Menu.currentLanguage == Menu.Language.Danish ) {
			GUI.DrawTexture( new Rect( Screen.width*0.5f-Screen.height*backgroundAspect*0.5f, 0, Screen.height*backgroundAspect, Screen.height ), dkBackground );
		} else {
			GUI.DrawTexture( new Rect( Screen.width*0.5f-Screen.height*backgroundAspect*0.5f, 0, Screen.height*backgroundAspect, Screen.height ), engBackground );
		}
		
		// GUI.Button returns true only in the frame the button is clicked, so each action runs
		// once per click.
		if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*startButtonPosition.x, Screen.height*0.5f+Screen.height*startButtonPosition.y, Screen.height*startButtonPosition.height/backgroundHeight*startButtonPosition.width, Screen.height*startButtonPosition.height/backgroundHeight ), string.Empty, startButtonStyle ) )
		{
			mSoundManager.ButtonClick();
			// StartLevel1 starts the async load and switches the state to Loading, so later frames
			// draw the loading screen instead of this menu.
			menu.StartLevel1();
		}
		
		if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*creditsButtonPosition.x, Screen.height*0.5f+Screen.height*creditsButtonPosition.y, Screen.height*creditsButtonPosition.height/backgroundHeight*creditsButtonPosition.width, Screen.height*creditsButtonPosition.height/backgroundHeight ), string.Empty, creditsButtonStyle ) )
		{
			mSoundManager.ButtonClick();
			menu.currentMenuState = Menu.MenuState.Credits;
		}
		
		if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*languageButtonPosition.x, Screen.height*0.5f+Screen.height*languageButtonPosition.y, Screen.height*languageButtonPosition.height/backgroundHeight*languageButtonPosition.width, Screen.height*languageButtonPosition.height/backgroundHeight ), string.Empty, languageButtonStyle ) )
		{
			mSoundManager.ButtonClick();
			menu.currentMenuState = Menu.MenuState.LanguageSelect;
		}
		
		if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*helpButtonPosition.x, Screen.height*0.5f+Screen.height*helpButtonPosition.y, Screen.height*helpButtonPosition.height/backgroundHeight*helpButtonPosition.width, Screen.height*helpButtonPosition.height/backgroundHeight ), string.Empty, helpButtonStyle ) )
		{
			mSoundManager.ButtonClick();
			menu.currentMenuState = Menu.MenuState.Help;
		}
		
		// The exit button is not drawn at all when running in the web player.
		if( !Application.isWebPlayer ) {
			if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*exitButtonPosition.x, Screen.height*0.5f+Screen.height*exitButtonPosition.y, Screen.height*exitButtonPosition.height/backgroundHeight*exitButtonPosition.width, Screen.height*exitButtonPosition.height/backgroundHeight ), string.Empty, exitButtonStyle ) )
			{
				mSoundManager.ButtonClick();
				Application.Quit();
			}
		}
	}
}
