/*
 * Plays the ending sequence. When the player triggers it, it starts an animation on the player and
 * sets OutroPlayer movement speed to zero. After a wait it can fade the screen to black, disables
 * the listed objects, plays the music, and then fades the global volume out and loads the menu
 * scene. The fade runs in three phases: in, hold and out. FadeLogic drives it from Update, and
 * OnGUI draws it as a full-screen box whose one-pixel background texture StartFade and FadeLogic
 * recolour.
 */
using UnityEngine;
using System.Collections;

public class EndOutroTrigger : AbstractTrigger
{
		public bool doFade;

		public float timeBeforeFade;
		public float fadeTime;
		public float fadedInTime;

		public string animationToPlay;
		public AudioClip music;
		public AudioSource audioSource;
		public GameObject[] objectsToDisable;

		public float audioFadeInSpeed;
		public float audioFadeOutSpeed;


		public bool doStartFade;
		public float startFadeInTime;



		private Color mFadeColor;
		private float mFadeInTime;
		private float mFadeOutTime;
		private float mTimeFadedIn;
		private bool mCanQuitToMenu;

		private bool mFadeAudioIn;
		private bool mFadeAudioOut;

		private GameObject mPlayer;



		private bool fadingShow;
		private float fadeCounter;
		private bool mFadeInDone;


		// GUI
		private Rect fullScreenRect;
		private GUIStyle mFadeBox;

		void Start ()
		{
				fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
				// The box starts fully transparent; StartFade and FadeLogic later recolour this
				// style's texture, so it must exist before either runs.
				mFadeBox = CreateGuiBox(new Color(0,0,0,0));

				mPlayer = GameObject.FindGameObjectWithTag ("Player");
				fadingShow = false;
				mCanQuitToMenu = false;

				mFadeAudioIn = true;
				mFadeAudioOut = false;

				// Global volume starts silent and climbs in Update at audioFadeInSpeed per second
				// while mFadeAudioIn is set.
				AudioListener.volume = 0;

				if (doStartFade) {
						// With inTime and hold both 0, FadeLogic skips the fade-in, spends one
						// frame in the hold phase, then fades the white out over startFadeInTime
						// seconds.
						StartFade (0.0f, startFadeInTime , 0.0f, Color.white);
				}
		
		}

		void Update ()
		{
				// Resize...
				if (Screen.width != fullScreenRect.width || Screen.height != fullScreenRect.height) {
						// Rebuilt on resize so the fade box keeps covering the whole window.
						fullScreenRect = new Rect (0, 0, Screen.width, Screen.height);
				}

				FadeLogic ();

				if(mCanQuitToMenu){
						if(Input.anyKey){
								// Once the music has started, any key begins the audio fade-out,
								// which ends by loading the menu.
								mFadeAudioOut = true;
						}
				}

				// Audio Fade
				if(mFadeAudioIn){
						AudioListener.volume += audioFadeInSpeed * Time.deltaTime;
						if(AudioListener.volume > 1.0f){
								AudioListener.volume = 1.0f;
								mFadeAudioIn = false;
						}
				}else if(mFadeAudioOut){
						// Because this is an else branch, a fade-out requested while the volume is
						// still fading in waits until the fade-in is finished.
						AudioListener.volume -= audioFadeOutSpeed * Time.deltaTime;
						if(AudioListener.volume < 0f){
								mFadeAudioOut = false;
								// When the volume passes below zero, the menu opens on the main
								// menu and timeScale is set back to 1 before the scene loads.
								Menu.intialMenuState = Menu.MenuState.MainMenu;
								Time.timeScale = 1;
								mCanQuitToMenu = false;
								Application.LoadLevel("Menu");
						}
				}
		
		}

		public override void DoOnTrigger (Collider trigger)
		{

				// Only the player starts the outro, whatever objectTrigger is set to.
				if (trigger.tag == "Player") {
						StartCoroutine (EndOutro ());
				}
		}




		IEnumerator EndOutro ()
		{

				mPlayer.GetComponentInChildren<Animation> ().CrossFade (animationToPlay);

				mPlayer.GetComponent<OutroPlayer> ().movementSpeed = 0.0f;

				yield return new WaitForSeconds (timeBeforeFade);

				if (doFade) {
						// Black fades in over fadeTime and then holds for fadeTime + music.length
						// + fadedInTime + 1 seconds before a 10 second fade-out. For example,
						// fadeTime 2, music 30 and fadedInTime 5 give a 38 second hold.
						StartFade (fadeTime, 10.0f, fadeTime + (music.length + fadedInTime) + 1, Color.black);
				}

				foreach (GameObject go in objectsToDisable) {
						
						go.SetActiveRecursively (false);
						
				}
				
				yield return new WaitForSeconds (fadeTime);
				// The music starts only after the screen has fully faded in.
				audioSource.PlayOneShot (music);

				mCanQuitToMenu = true;
				// Fading out from volume 1 takes 1/audioFadeOutSpeed seconds, so it is started
				// that long early. With music 30, fadedInTime 5 and speed 0.5, this waits 33 s,
				// and the menu loads about 35 s after the music begins.
				yield return new WaitForSeconds (fadedInTime + music.length - (1.0f/audioFadeOutSpeed));
				mFadeAudioOut = true;


		}

		// GUI Fading

		private void StartFade(float inTime, float outTime, float fadedIn, Color color){
				
				// inTime is the fade-in length, outTime the fade-out length and fadedIn the hold
				// length; the full colour is written at once.
				mFadeColor = color;
				
				mFadeInTime = inTime;
				mFadeOutTime = outTime;
				mTimeFadedIn = fadedIn;
				fadeCounter = 0.0f;
				mFadeInDone = false;
				fadingShow = true;
				Texture2D tempTexture = mFadeBox.normal.background;
				
				tempTexture.SetPixel(0,0,mFadeColor);
				
				tempTexture.Apply();
		}

		
		/// <summary>
		/// A 1x1 texture is enough because GUI.Box stretches the style background over the whole
		/// rect.
		/// </summary>
		private GUIStyle CreateGuiBox(Color color){
				GUIStyle guibox = new GUIStyle();
				guibox.stretchWidth = true;
				
				Texture2D tempGUITexture = new Texture2D(1,1);
				
				tempGUITexture.SetPixel(0,0,new Color(color.r, color.g, color.b, color.a));
				tempGUITexture.Apply();
				
				guibox.normal.background = tempGUITexture;
				
				
				return guibox;
		}

		
		private void FadeLogic(){
				
				// Example with in 2, hold 3 and out 4: alpha rises from 0 to full over 0 to 2 s,
				// holds until 5 s, falls back to 0 by 9 s, and then drawing stops.
				if(fadingShow){
						fadeCounter += Time.deltaTime;
						
						if(fadeCounter < mFadeInTime){

								Texture2D tempTexture = mFadeBox.normal.background;
								float value = Mathf.Lerp(0.0f, mFadeColor.a, (fadeCounter / mFadeInTime));
								Color newColor = new Color(mFadeColor.r ,mFadeColor.g ,mFadeColor.b, value);
								tempTexture.SetPixel(0,0, newColor);
								tempTexture.Apply();
								
						}else if(!mFadeInDone || fadeCounter < (mFadeInTime + mTimeFadedIn)){
								// The !mFadeInDone test guarantees at least one frame in the hold
								// phase even when the hold is 0.
								mFadeInDone = true;
						
						}else if(fadeCounter < (mFadeInTime + mTimeFadedIn + mFadeOutTime)){
								
								Texture2D tempTexture = mFadeBox.normal.background;
								// Fade-out progress is measured from the end of the hold, so alpha
								// falls from full to 0 over mFadeOutTime.
								float value = Mathf.Lerp(0.0f, mFadeColor.a, ((fadeCounter-mTimeFadedIn-mFadeInTime) / mFadeOutTime));
								Color newColor = new Color(mFadeColor.r ,mFadeColor.g ,mFadeColor.b, mFadeColor.a - value);
								tempTexture.SetPixel(0,0, newColor);
								tempTexture.Apply();
								
						}else{
								fadingShow = false;
						}
						
				}
				
		}
		
		
		void OnGUI(){
				if(fadingShow){
						// Empty content means only the coloured background of the style is drawn.
						GUI.Box(fullScreenRect, new GUIContent(string.Empty), mFadeBox);
				}
		}

		void OnDrawGizmos ()
		{
				Gizmos.color = new Color (0.4f, 0.2f, 0.7f);
		
				Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
		}
}
