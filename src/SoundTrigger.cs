/*
 * Plays clips from sounds on the child AudioSource each time DoOnTrigger is called, in one of
 * three modes, until timesToPlay plays are used up. It can also play a child Animation. Random and
 * Sequence play one clip per call, while PlayAllInSequence plays clip 0 and then Update chains the
 * remaining clips one after another. A new call is ignored while the source is still playing.
 */
using UnityEngine;

public class SoundTrigger : AbstractTrigger {
    
    #region Vars
	
	public enum PlaySoundMode {
		Random, Sequence, PlayAllInSequence
	}
	
	public PlaySoundMode playMode;
	
	public AudioClip[] sounds;
	
	private AudioSource mAudioSource;
	
	private Animation mAnimation;
	
	/// <summary>
	/// In Sequence mode this is the next clip to play; in PlayAllInSequence it is the clip
	/// currently playing.
	/// </summary>
	private int mSoundIndex;
	
	private int mTimesPlayed;
	
	public int timesToPlay;
	
	public bool playAnimation;

	private bool mPlayAllInSequence;

	#endregion

	#region Methods

	private void Start () {
		mAnimation = (Animation)GetComponentInChildren(typeof(Animation));
		mAudioSource = (AudioSource)GetComponentInChildren(typeof(AudioSource));
		mSoundIndex = 0;
		mTimesPlayed = 0;
		mPlayAllInSequence = false;
	}
	
	/// <summary>
	/// When a chained clip ends, moves to the next one. After the last clip it resets the index to
	/// 0 and stops chaining.
	/// </summary>
	private void Update () {
		if( mPlayAllInSequence ) {
			if( !mAudioSource.isPlaying ) {
				mSoundIndex++;
				if( mSoundIndex >= sounds.Length ) {
					mSoundIndex = 0;
					mPlayAllInSequence = false;
				} else {
					mAudioSource.PlayOneShot( sounds[ mSoundIndex ] );
				}
			}
		}
	}

	public override void DoOnTrigger( Collider trigger ) {		
		if( mTimesPlayed < timesToPlay && !mAudioSource.isPlaying && sounds.Length > 0 ) {
		
			if( playMode == SoundTrigger.PlaySoundMode.Random ) {
				int soundIndex = Random.Range( 0, sounds.Length );
				mAudioSource.PlayOneShot( sounds[ soundIndex ] );
				if( playAnimation )
					mAnimation.Play();
				mTimesPlayed++;
			} else if( playMode == SoundTrigger.PlaySoundMode.Sequence ) {
				mAudioSource.PlayOneShot( sounds[ mSoundIndex ] );
				if( playAnimation )
					mAnimation.Play();
				mSoundIndex++;
				// In Sequence mode one completed pass through all clips counts as one play. With 3
				// clips and timesToPlay 2, six calls play 0,1,2,0,1,2 and later calls play
				// nothing.
				if( mSoundIndex >= sounds.Length ) {
					mSoundIndex = 0;
					mTimesPlayed++;
				}
			} else if( playMode == SoundTrigger.PlaySoundMode.PlayAllInSequence ) {
				mAudioSource.PlayOneShot( sounds[ 0 ] );
				if( playAnimation )
					mAnimation.Play();
				mPlayAllInSequence = true;
				// The whole chain counts as one play.
				mTimesPlayed++;
			}
		}
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);
	}
    #endregion
}
