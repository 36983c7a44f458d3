/*
 * Plays a looping drone while the player holds any gas. It fades the drone in when the gas count
 * becomes nonzero and fades it out when the count drops to zero.
 */
using UnityEngine;

public class GasDronePlayer : AbstractSoundManager {

    public AudioClip[] gasDrones;

    public float fadeTime = 2.0f;
    public float maxDroneVolume = 1.0f;

    private Player mPlayer;

    private AudioSource mDronePlayer;

    private bool mDronePlaying = false;

	// Use this for initialization
	void Start () 
    {
        mPlayer = GameObject.FindWithTag("Player").GetComponent<Player>();
        mDronePlayer = GetComponent<AudioSource>();
        mDronePlayer.loop = true;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // mDronePlaying makes each branch run once per transition rather than every frame.
        if(!mDronePlaying && mPlayer.playerGas.Count > 0)
        {
            Debug.Log("Starting Gas Drone");

            // Setup and play the gas drone
            mDronePlayer.volume = 0.0f;
            // A new clip is picked at random on each start; the int overload of Random.Range
            // excludes the upper bound.
            mDronePlayer.clip = gasDrones[Random.Range(0, gasDrones.Length)];
            mDronePlayer.Play();

            // Fade in
            StartCoroutine(fadeAudio(fadeTime, AudioFade.In, mDronePlayer, true, maxDroneVolume));

            mDronePlaying = true;
        }
        else if(mDronePlaying && mPlayer.playerGas.Count == 0)
        {
            Debug.Log("Stopping Gas Drone");

            // Stop the gas drone
            StartCoroutine(fadeAudio(fadeTime, AudioFade.Out, mDronePlayer, false, maxDroneVolume));

            mDronePlaying = false;
        }
	}
}
