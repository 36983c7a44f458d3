/*
 * Draws a single loading image while Menu is in its Loading state.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	
	public Texture2D loading;
	public Rect loadingPosition;
	
	void Start () {
		
	}
	
	public void DoGUI() {
		// Unlike the buttons, the size is not divided by a background height: the height is
		// Screen.height times loadingPosition.height.
		GUI.DrawTexture( new Rect( Screen.width*0.5f+Screen.height*loadingPosition.x, Screen.height*0.5f+Screen.height*loadingPosition.y, Screen.height*loadingPosition.height*loadingPosition.width, Screen.height*loadingPosition.height ), loading );
	}
}
