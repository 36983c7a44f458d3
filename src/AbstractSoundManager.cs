/*
 * Shared audio helpers for sound manager components. Subclasses call the protected methods to play
 * a random or given clip as a one-shot on an AudioSource, stop a source, or set a random pitch.
 * They can also run coroutines that ramp a source's volume, the global listener volume or a
 * source's pitch. The play and stop helpers first pass their inputs through the test methods,
 * which log a warning and make the caller return early with 0 or nothing. The ramp coroutines only
 * run when the caller starts them with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public abstract class AbstractSoundManager : MonoBehaviour {
	
	protected enum AudioFade {
		In, Out
	}
	
	/// <summary>
	/// Cached in Awake so subclasses can reach the owning GameObject through a field.
	/// </summary>
	protected GameObject mGameObject;
	
	void Awake() {
		mGameObject = gameObject;
	}
	
	void Start () {
	
	}
	
	/// <summary>
	/// Returns the played clip's length in seconds, or 0 when the array is empty or the chosen clip
	/// or the source is unset. Random.Range with int arguments excludes the upper bound, so every
	/// index from 0 to Length-1 can be picked.
	/// </summary>
	protected float playRandomSoundOnSource( AudioSource source, AudioClip[] soundDB ) {
		if( testAudioArrayClip( soundDB ) ) {
			return playSpecificSoundOnSource( source, soundDB[ Random.Range( 0, soundDB.Length ) ] );
		}
		return 0;
	}
	
	/// <summary>
	/// The returned length lets a caller wait for the clip to finish. PlayOneShot lets clips
	/// overlap on one source.
	/// </summary>
	protected float playSpecificSoundOnSource( AudioSource source, AudioClip sound ) {
		if( !testAudioSource( source ) )
			return 0;
		
		if( !testAudioClip( sound ) ) 
			return 0;
		
		source.PlayOneShot( sound );
		
		return sound.length;
	}
	
	protected void stopSoundFromSource( AudioSource source ) {
		if( !testAudioSource( source ) )
			return;
		source.Stop();
	}
	
	/// <summary>
	/// counter rises by deltaTime/fadeTime on each resume, so with fadeTime 2 the ramp spans about
	/// 2 seconds of frame time. Mathf.Lerp clamps its parameter at 1, so the last step lands
	/// exactly on end.
	/// </summary>
	protected IEnumerator fadeAudio( float fadeTime, AudioFade fadeType, AudioSource source, bool stopAfterFadeOut, float maxVolume ) {
		float counter = 0;
		float stepSize = 1f/fadeTime;
		
		float start;
		float end;
		
		if( fadeType == AudioFade.In ) {
			start = 0;
			end = maxVolume;
		} else {
			start = maxVolume;
			end = 0;
		}
		
		while( counter <= 1f ) {
			counter = counter + stepSize * Time.deltaTime;
			source.volume = Mathf.Lerp( start, end, counter );
			yield return new WaitForSeconds( stepSize * Time.deltaTime );
		}
		
		// After a fade-out the volume goes back to maxVolume, so the stopped source plays at full
		// level next time.
		if( fadeType == AudioFade.Out && stopAfterFadeOut ) {
			stopSoundFromSource( source );
			source.volume = maxVolume;
		}
	}
	
	/// <summary>
	/// Fades the global listener from its current volume to 0 over about fadeTime seconds.
	/// Menu.Start sets it back to 1.
	/// </summary>
	public IEnumerator fadeAudioListener( float fadeTime ) {
		
		float start = AudioListener.volume;
		float end = 0;
		float counter = 0;
		float stepSize = 1f/fadeTime;
		
		while( counter <= 1f ) {
			counter = counter + stepSize * Time.deltaTime;
			AudioListener.volume = Mathf.Lerp( start, end, counter );
			yield return new WaitForSeconds( stepSize * Time.deltaTime );
		}
	}
	
	/// <summary>
	/// Moves pitch from 1 toward minMax. stepSize is a rate, so 0.5 takes about 2 seconds.
	/// </summary>
	protected IEnumerator pitchAudioSourceOverTime( AudioSource source, float minMax, float stepSize ) {
		float counter = 0;
		while( counter <= 1f ) {
			counter = counter + stepSize * Time.deltaTime;
			float pitch = Mathf.Lerp( 1, minMax, counter );
			source.pitch = pitch;
			yield return new WaitForSeconds( stepSize * Time.deltaTime );
		}
	}
	
	protected void pitchAudioSource( AudioSource source, float min, float max ) {
		if( !testAudioSource( source ) )
			return;
		source.pitch = Random.Range( min, max );
	}
	
	protected bool testAudioSource( AudioSource source ) {
		if( source == null ) {
			Debug.LogWarning( "SoundManager :: Warn, the audio source has not been initilized." );
			return false;
		}
		return true;
	}
	
	protected bool testAudioArrayClip( AudioClip[] clips ) {
		if( clips.Length <= 0 ) {
			Debug.LogWarning( "SoundManager :: Warn, there are no sounds in the sound array played." );
			return false;
		}
		return true;
	}
	
	protected bool testAudioClip( AudioClip clip ) {
		if( clip == null ) {
			Debug.LogWarning( "SoundManager :: Warn, the sound has not been set." );
			return false;
		}
		return true;
	}
}
