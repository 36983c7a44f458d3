/*
 * Draws the language choice screen. Each of its two image buttons sets the static
 * Menu.currentLanguage, plays the click sound and returns to the main menu, where Help and
 * MainMenu read the language to choose their backgrounds.
 */
using UnityEngine;

public class LanguageSelect : MonoBehaviour {
	
	public Texture2D background;
	public float backgroundHeight;
	public float backgroundAspect;
	
	public GUIStyle dkButtonStyle;
	public Rect dkButtonPosition;
	
	public GUIStyle engButtonStyle;
	public Rect engButtonPosition;
	
	private Menu menu;
	
	private MenuSoundManager mSoundManager;
	
	// Use this for initialization
	void Start () {
		menu = GetComponent<Menu>();
		mSoundManager = GetComponent<MenuSoundManager>();
	}
	
	public void DoGUI() {
		
		// Unlike Help and MainMenu, this background does not change with the language.
		GUI.DrawTexture( new Rect( Screen.width*0.5f-Screen.height*backgroundAspect*0.5f, 0, Screen.height*backgroundAspect, Screen.height ), background );
			
		if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*dkButtonPosition.x, Screen.height*0.5f+Screen.height*dkButtonPosition.y, Screen.height*dkButtonPosition.height/backgroundHeight*dkButtonPosition.width, Screen.height*dkButtonPosition.height/backgroundHeight ), string.Empty, dkButtonStyle ) )
		{
			mSoundManager.ButtonClick();
			// currentLanguage is static, so the choice outlives this Menu instance and survives
			// scene loads.
			Menu.currentLanguage = Menu.Language.Danish;
			menu.currentMenuState = Menu.MenuState.MainMenu;
		}
		
		if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*engButtonPosition.x, Screen.height*0.5f+Screen.height*engButtonPosition.y, Screen.height*engButtonPosition.height/backgroundHeight*engButtonPosition.width, Screen.height*engButtonPosition.height/backgroundHeight ), string.Empty, engButtonStyle ) )
		{
			mSoundManager.ButtonClick();
			Menu.currentLanguage = Menu.Language.English;
			menu.currentMenuState = Menu.MenuState.MainMenu;
		}
	}
}
