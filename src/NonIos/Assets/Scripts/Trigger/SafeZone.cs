/*
 * Plays ambient sound for a sheltered area while the player is near. Drips play at random, and the
 * wind clip repeats with a pitch sweep each time. WalkThroughDoor picks the enter or exit door
 * sound from the player's current inSafeZone flag.
 */
using UnityEngine;

public class SafeZone : AbstractSoundManager {
	
	public Transform teleportInPosition;
	public Transform teleportOutPosition;

	public ParticleEmitter Rain;


	public AudioSource doorAudioSource;
	public AudioSource dripAudioSource;
	public AudioSource windAudioSource;

	public AudioClip[] drippingSounds;
	public AudioClip enterSafeZone;
	public AudioClip exitSafeZone;
	public AudioClip windSound;

	public float timeBetweenDrips;
	public float windMaxPitch;
	public float windPitchStepSize;


	
	private GameObject mPlayerGo;
	private Player mPlayer;

	private float mNextDripTime;
	private float mLastDripTime;
	private float mNextWindTime;

	void Start () {
		mPlayerGo = GameObject.FindGameObjectWithTag("Player");

		mPlayer = mPlayerGo.GetComponent<Player>();
	}
	
	// Update is called once per frame
	void Update () {

        // A squared distance under 40 means within about 6.32 units.
        if ((mPlayer.transform.position - transform.position).sqrMagnitude < 40)
        {
            updateDrips();
            updateWinds();
        }
	}

	public void WalkThroughDoor(){
		if (mPlayer.inSafeZone) {
			playSpecificSoundOnSource(doorAudioSource, exitSafeZone);
		}else{
			playSpecificSoundOnSource(doorAudioSource, enterSafeZone);
		}
	}

	void updateDrips(){

		if(Time.time > mNextDripTime && Time.time > mLastDripTime + timeBetweenDrips){
			mLastDripTime = Time.time;
			// Both waits must pass. For example, a drip at 10 s with timeBetweenDrips 2 and a
			// returned 0.5 allows the next drip after 12 s, so the larger wait wins.
			mNextDripTime = mLastDripTime + playRandomSoundOnSource(dripAudioSource, drippingSounds);

		}

	}

	void updateWinds(){
		
		if(Time.time > mNextWindTime){
			// The next wind sound waits for the value the play call returns, and a pitch coroutine
			// starts with each play.
			mNextWindTime = Time.time + playSpecificSoundOnSource(windAudioSource, windSound);
			StartCoroutine(pitchAudioSourceOverTime(windAudioSource, windMaxPitch , windPitchStepSize));
		}
		
	}
}
