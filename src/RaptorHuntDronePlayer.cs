using UnityEngine;

public class RaptorHuntDronePlayer : AbstractSoundManager {

	public AudioClip[] huntDrones;

	public float fadeTime = 2.0f;
	public float maxDroneVolume = 1.0f;

	private AudioSource mDronePlayer;

	private bool mDronePlaying = false;

	public bool playerIsHunted { get; private set; }

	// Use this for initialization
	void Start () 
	{
		mDronePlayer = GetComponent<AudioSource>();
		mDronePlayer.loop = true;
		playerIsHunted = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		playerIsHunted = isAnyRaptorHunting();

		if(!mDronePlaying && playerIsHunted)
		{
			Debug.Log("Starting Raptor Hunt Drone");

			// Setup and play the hunt drone
			mDronePlayer.volume = 0.0f;
			mDronePlayer.clip = huntDrones[Random.Range(0, huntDrones.Length)];
			mDronePlayer.Play();

			// Fade in
			StartCoroutine(fadeAudio(fadeTime, AudioFade.In, mDronePlayer, true, maxDroneVolume));

			mDronePlaying = true;
		}
		else if(mDronePlaying && !playerIsHunted)
		{
			Debug.Log("Stopping Raptor Hunt Drone");

			// Stop the hunt drone
			StartCoroutine(fadeAudio(fadeTime, AudioFade.Out, mDronePlayer, false, maxDroneVolume));

			mDronePlaying = false;
		}
	}

	// True while a raptor hunts or attacks the player
	private bool isAnyRaptorHunting()
	{
		foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			AiStateMachine stateMachine = enemy.GetComponent<AiStateMachine>();

			AiStateMachine.State state = stateMachine.CurrentState;

			if(state == AiStateMachine.State.Hunt || state == AiStateMachine.State.HuntFast || state == AiStateMachine.State.Attack)
				return true;
		}
		return false;
	}
}
