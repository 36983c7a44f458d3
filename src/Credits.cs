/*
 * Draws the credits screen inside Menu's OnGUI: a background sized to the screen height and
 * centred, plus two image buttons. Each button plays the click sound and switches Menu's state,
 * either back to the main menu or forward to the second credits page.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
	
	public Texture2D background;
	public float backgroundAspect;
	public float backgroundHeight;
	
	public GUIStyle backButtonStyle;
	public Rect backButtonPosition;
	
	public GUIStyle moreCreditsButtonStyle;
	public Rect moreCreditsButtonPosition;
	
	private Menu menu;
	
	private MenuSoundManager mSoundManager;
	
	void Start () {
		menu = GetComponent<Menu>();
		mSoundManager = GetComponent<MenuSoundManager>();
	}
	
	public void DoGUI() {
		// Width is screen height times backgroundAspect, centred. For example, height 600, aspect
		// 1.6 and screen width 1000 give a 960-wide image at x 20.
		GUI.DrawTexture( new Rect( Screen.width*0.5f-Screen.height*backgroundAspect*0.5f, 0, Screen.height*backgroundAspect, Screen.height ), background );
		
			// Button rect fields are offsets from the screen centre, measured in screen heights.
			// The button height is Screen.height*rect.height/backgroundHeight, and rect.width
			// multiplies that height to give the width. For example, height 600, rect.height 60
			// and backgroundHeight 600 give 60 px, and a rect.width of 3 gives 180 px.
			if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*backButtonPosition.x, Screen.height*0.5f+Screen.height*backButtonPosition.y, Screen.height*backButtonPosition.height/backgroundHeight*backButtonPosition.width, Screen.height*backButtonPosition.height/backgroundHeight ), string.Empty, backButtonStyle ) )
			{
				mSoundManager.ButtonClick();
				menu.currentMenuState = Menu.MenuState.MainMenu;
			}
			
			if( GUI.Button( new Rect( Screen.width*0.5f+Screen.height*moreCreditsButtonPosition.x, Screen.height*0.5f+Screen.height*moreCreditsButtonPosition.y, Screen.height*moreCreditsButtonPosition.height/backgroundHeight*moreCreditsButtonPosition.width, Screen.height*moreCreditsButtonPosition.height/backgroundHeight ), string.Empty, moreCreditsButtonStyle ) )
			{
				mSoundManager.ButtonClick();
				menu.currentMenuState = Menu.MenuState.MoreCredits;
			}
	}
}
