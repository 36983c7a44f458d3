/*
 * Draws full-screen colour overlays and drives camera and neck effects for the player: timed
 * fades, the intro sequence, the outro tilt, a gas mask overlay and hurt animations. StartFade
 * stores the timings and arms the fade. The following Update makes it visible, and FadeLogic then
 * moves a counter through the fade-in, hold and fade-out phases, writing the alpha into a 1×1
 * texture that OnGUI stretches over the screen. The intro tilt reads that same counter. Safe zone
 * events are raised only for fades started through SafeZoneFade.
 */
using UnityEngine;
using System.Collections;
using System;

public class GuiEffects : MonoBehaviour {
	
	// Tweakable
	public Color takeDamageColor;
	public float takeDamageTime;
	
	public Color safeZoneFadeColor;
	public float safeZoneFadeInTime;
	public float safeZoneFadeOutTime;
	public float safeZoneTimeFadedIn;
	
	public Color introFadeColor;
	public float introFadedIn;
	public float introFadeOutTime;
	public float introGivePlayerControlTime;
	public float introStartAngle;
	public float introCameraTiltOffset;
	public GameObject introBodyMesh;
	public GameObject introMissionMesh;
	public float introMeshSwithTime;
	
	public Texture2D GasMaskTexture;
	
	// Non-tweakable
	private Player mPlayer;
	GUIStyle takeDamageBox;
	/// <summary>
	/// Its 1×1 background texture is recoloured on every fade frame; each style owns its own
	/// texture.
	/// </summary>
	GUIStyle mFadeBox;
	bool showTakeDamage;
	bool fadingShow;
	/// <summary>
	/// Seconds since the current fade became visible; TiltCameraLogic also reads it.
	/// </summary>
	float fadeCounter;
	/// <summary>
	/// Makes sure OnSafeZoneFadedIn is raised only once per fade, even though the hold phase runs
	/// on many frames.
	/// </summary>
	bool fadeEventFired;
	bool mFadeInDone;
	bool mDoTilt;
	private Camera mCamera;
	Transform mNeck;
	public event EventHandler OnSafeZoneFadedIn;
	public event EventHandler OnSafeZoneFadedDone;
    /// <summary>
    /// Set only by SafeZoneFade and cleared by the other fade starters that set it, so only safe
    /// zone fades raise the two events.
    /// </summary>
    bool mSafeZoneEvents;
	
	// For waiting a frame before making fade visible
	bool startFadeNextFrame;
	Rect fullScreenRect;
	
	// Outro camera tilting
	bool doOutroTilt;
	Vector3 mOutroTiltStart;
	Vector3 mOutroTiltEnd;
	float mOutroTiltTimer;
	float mOutroTiltTime;
	
	// Intro camera tilting
	Quaternion mTiltStartRotation;
	Quaternion mTiltEndRotation;
	
	// Fade values
	Color mFadeColor;
	float mFadeInTime;
	float mFadeOutTime;
	float mTimeFadedIn;
	
	bool mShowGasMask;
	
	// Use this for initialization
	void Start () 
	{
		mPlayer = GetComponent<Player>();
		takeDamageBox = CreateGuiBox(takeDamageColor);
		mFadeBox = CreateGuiBox(safeZoneFadeColor);
		mCamera = Camera.mainCamera;
		// The neck is taken as the camera's grandparent transform, so the camera needs at least
		// two ancestors.
		mNeck = mCamera.transform.parent.parent;
		showTakeDamage = false;
		fadingShow = false;
		startFadeNextFrame = false;
		mDoTilt = false;
		mShowGasMask = false;
		
		doOutroTilt = false;
		
		// Cached for OnGUI and rebuilt in Update whenever the screen size changes.
		fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		
		// Intro
		if (mPlayer.playIntro)
		{
			IntroFadeIn();
			// Set directly so the intro overlay is drawn from the first frame instead of after the
			// usual one-frame delay.
			fadingShow = true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (startFadeNextFrame)
		{
			fadingShow = true;
			startFadeNextFrame = false;
		}
		
		FadeLogic();
		
		TiltCameraLogic();
		
		OutroTilt();
		
		if(Screen.width != fullScreenRect.width ||
		   Screen.height != fullScreenRect.height)
		{
			fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		}
	}
	
	public void TakeDamage()
	{
		// Rewinding first makes the clip restart from the beginning if it is already playing; at
		// health 2, 1 or 0 the same clip plays, and at other values nothing plays.
		mCamera.animation.Rewind("playerHurt1");
		
		if(mPlayer.currentHealth == 2)
		{
			mCamera.animation.Play("playerHurt1");
		}
		if(mPlayer.currentHealth == 1)
		{
			mCamera.animation.Play("playerHurt1");
		}
		if(mPlayer.currentHealth == 0)
		{
			mCamera.animation.Play("playerHurt1");
		}
	}
	
	public IEnumerator TakeDamageOldCoroutine()
	{
		showTakeDamage = true;
		// This must be run with StartCoroutine; the red box then shows for takeDamageTime seconds.
		yield return new WaitForSeconds(takeDamageTime);
		showTakeDamage = false;
	}
	
	public void SafeZoneFade()
	{
        mSafeZoneEvents = true;
		StartFade(safeZoneFadeInTime, safeZoneFadeOutTime, safeZoneTimeFadedIn, safeZoneFadeColor);
	}
	
	public void IntroFadeIn()
	{
		mDoTilt = true;
		
        mSafeZoneEvents = false;
		// The neck starts rotated introStartAngle degrees about the left axis and is slerped back
		// to its current rotation.
		mTiltStartRotation = mNeck.rotation * Quaternion.AngleAxis(introStartAngle, Vector3.left);
		mTiltEndRotation = mNeck.rotation;
		
		// No player control until the intro gives it back
		GetComponent<Player>().ToggleControls(false);
		
		// Switch player meshes and play the intro animation
		if(introBodyMesh != null && introMissionMesh != null)
		{
			// play intro animation
			introMissionMesh.animation.Play();
			
			introBodyMesh.SetActiveRecursively(false);
			introMissionMesh.SetActiveRecursively(true);
			// Invoke calls the method by its string name, so renaming IntroSwitchMesh or
			// GivePlayerControl would silently stop these calls.
			Invoke("IntroSwitchMesh", introMeshSwithTime);
		}
		Invoke("GivePlayerControl", introGivePlayerControlTime);
		
		// With a fade-in time of 0, FadeLogic skips straight to the hold phase, so the screen
		// starts fully covered for introFadedIn seconds and then clears over introFadeOutTime.
		StartFade(0.0f, introFadeOutTime, introFadedIn, introFadeColor);
	}
	
	void IntroSwitchMesh()
	{
		introBodyMesh.SetActiveRecursively(true);
		introMissionMesh.SetActiveRecursively(false);
	}
	
	void GivePlayerControl()
	{
		mPlayer.ToggleControls(true);
	}
	
	public void FadeOut(float fadeOutTime, float fadedInTime)
	{
        mSafeZoneEvents = false;
		// The first argument is passed as the fade-in duration and the second as the fade-out
		// duration, with no hold between them.
		StartFade(fadeOutTime, fadedInTime, 0.0f, Color.black);
	}
	
	public void Fade(float fadeOutTime, float fadedInTime, float fadeIn, Color color)
	{
        mSafeZoneEvents = false;
		StartFade(fadeOutTime, fadedInTime, fadeIn, color);
	}
	
	public void OutroFadeOut(float fadeOutTime, float fadedInTime, float rotationAngle, float tiltTime)
	{
		mOutroTiltTime = tiltTime;
		doOutroTilt = true;
		mOutroTiltTimer = 0.0f;
		mOutroTiltStart = mNeck.localEulerAngles;
		// localEulerAngles reports x in the 0 to 360 range, so a downward tilt shows up as a value
		// near 360. For example, start 350 and angle -20 give an end of 340, so the lerp moves 10
		// degrees instead of sweeping from 350 to -20.
		if(mNeck.localEulerAngles.x >= 300) // if head tilted down, go from 360
		{
			mOutroTiltEnd = new Vector3(360+rotationAngle, mNeck.localEulerAngles.y, 0.0f);
		}
		else
		{
			mOutroTiltEnd = new Vector3(rotationAngle, mNeck.localEulerAngles.y, 0.0f);
		}
        mSafeZoneEvents = false;
		StartFade(fadeOutTime, fadedInTime, 0.0f, Color.white);
	}
	
	public IEnumerator ShowGasMask(bool value)
	{
		mSafeZoneEvents = false;
		StartFade(1.0f, 1.0f, 0.5f, Color.black);
		yield return new WaitForSeconds(1.0f);
		// The switch happens 1 second in, when the 1-second fade-in has just reached full cover,
		// so the change is hidden behind the black overlay.
		mShowGasMask = value;
	}
	
	public void StartFade(float inTime, float outTime, float fadedIn, Color color)
	{
		mFadeColor = color;
		mFadeInTime = inTime;
		mFadeOutTime = outTime;
		mTimeFadedIn = fadedIn;
		
		fadeCounter = 0.0f;
		mFadeInDone = false;
		fadeEventFired = false;
		startFadeNextFrame = true;
		
		// Set color of the box texture
		Texture2D tempBackground = mFadeBox.normal.background;
		// This sets the colour at once, but drawing only begins on the next frame, when FadeLogic
		// takes over the alpha.
		tempBackground.SetPixel(0, 0, mFadeColor);
		tempBackground.Apply();
	}
	
	void FadeLogic()
	{
		if (fadingShow)
		{
			fadeCounter += Time.deltaTime;
			
			// Fade in
			if(fadeCounter < mFadeInTime)
			{
				Texture2D tempBackground = mFadeBox.normal.background;
				// Alpha rises linearly; for example, alpha 1, a 2 s fade-in and 0.5 s elapsed give
				// 0.25.
				float tempA = Mathf.Lerp(0.0f, mFadeColor.a, (fadeCounter)/(mFadeInTime));
				Color tempColor = new Color(mFadeColor.r, mFadeColor.g, mFadeColor.b, tempA);
				tempBackground.SetPixel(0, 0, tempColor);
				tempBackground.Apply();
			}
			// Faded in
			else if( !mFadeInDone || (fadeCounter < mFadeInTime + mTimeFadedIn) )
			{
				mFadeInDone = true;
				if(mSafeZoneEvents && OnSafeZoneFadedIn != null && !fadeEventFired)
				{
					OnSafeZoneFadedIn(this, new EventArgs());
					fadeEventFired = true;
				}
			}
			// Fade out
			else if(fadeCounter < mFadeInTime + mTimeFadedIn + mFadeOutTime)
			{
				Texture2D tempBackground = mFadeBox.normal.background;
				// The alpha removed grows linearly. With alpha 1, fade-in 1, hold 2 and fade-out
				// 2, at 4 s the fraction is (4-2-1)/2 = 0.5, leaving 0.5.
				float tempA = Mathf.Lerp(0.0f, mFadeColor.a , (fadeCounter - mTimeFadedIn - mFadeInTime)/(mFadeOutTime));
				Color tempColor = new Color(mFadeColor.r, mFadeColor.g, mFadeColor.b, mFadeColor.a - tempA);
				tempBackground.SetPixel(0, 0, tempColor);
				tempBackground.Apply();
			}
			// Fade logic done
			else
			{
				if(mSafeZoneEvents && OnSafeZoneFadedDone != null)
				{
					OnSafeZoneFadedDone(this, new EventArgs());
				}
				// Stops OnGUI drawing the overlay; the counter is not reset until the next
				// StartFade.
				fadingShow = false;
			}
		}
	}
	
	// Tilts the player mNeck up or down (same as before)
	void OutroTilt()
	{
		if(doOutroTilt)
		{
			// The fraction is taken before the timer advances, and Vector3.Lerp clamps it, so the
			// last frame lands exactly on the end angles before the tilt stops.
			float tempTimeFrac = mOutroTiltTimer/mOutroTiltTime;
			mNeck.localEulerAngles = Vector3.Lerp(mOutroTiltStart, mOutroTiltEnd, tempTimeFrac);
			mOutroTiltTimer += Time.deltaTime;
			
			if(tempTimeFrac > 1.0f)
			{
				doOutroTilt = false;
			}
		}
	}
	
	// Tilt the player's mNeck to give it a tilting effect at the beginning
	void TiltCameraLogic()
	{
		if(mDoTilt)
		{
			// The tilt spans the hold time, the fade-out time and the extra offset;
			// Quaternion.Slerp clamps a fraction above 1 to the end rotation.
			float fraction = fadeCounter / (introFadeOutTime + introFadedIn + introCameraTiltOffset);
			mNeck.rotation = Quaternion.Slerp(mTiltStartRotation, mTiltEndRotation, fraction);
			if (fraction > 1.0f)
			{
				mDoTilt = false;
			}
		}
	}
	
	GUIStyle CreateGuiBox(Color color)
	{
		GUIStyle tempBox = new GUIStyle();
		tempBox.stretchWidth = true;
		
		// A single pixel, stretched by GUI.Box, colours the whole rectangle.
		Texture2D tempTexture = new Texture2D(1, 1);
		tempTexture.SetPixel(0,0, color);
		tempTexture.Apply();
		
		tempBox.normal.background = tempTexture;
		
		return tempBox;
	}
	
	void OnGUI()
	{
		if (showTakeDamage)
		{
			GUI.Box(fullScreenRect, new GUIContent(""), takeDamageBox);
		}
		
		if(fadingShow)
		{
			// Drawn after the damage box, so the fade covers it; the gas mask is drawn last, on
			// top of both.
			GUI.Box(fullScreenRect, new GUIContent(""), mFadeBox);
		}
		// Show gas mask
		if(mShowGasMask)
		{
			// Gas mask is drawn centered, as high as the screen and twice as wide
			Rect tempRect = new Rect( 
					Screen.width * 0.5f - Screen.height * 2 * 0.5f,
					0, 
					Screen.height * 2, 
					Screen.height);
			
			// On a 1920×1080 screen the mask is 2160 wide with x at -120, overhanging both sides
			// equally.
			GUI.DrawTexture(tempRect, GasMaskTexture);
		}
	}
}
