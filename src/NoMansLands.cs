/*
 * Plays random clips from points inside this object's BoxCollider on a self-restarting timer. It
 * also registers itself with the AmbienceSoundManager found by tag, so that manager can switch it
 * on or off and muffle it along with the rest of the ambience.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoMansLands : AbstractSoundManager
{
    public AudioClip[] noMansLandSounds;

    public float noMansLandMinimumRepeat = 1.0f;
    public float noMansLandMaximumRepeat = 2.0f;

    private AmbienceSoundManager mAmbientSoundManager;

    private GameObject mNoMansLandObject;

    private BoxCollider mNoMansLandBox;

    private AudioSource mNoMansLandSource;

    private AudioLowPassFilter mNoMansLandFilter;

    private bool mNoMansLandIsPlaying;
    private bool mPlayNoMansLand = true;

    private void Start()
    {
        // Create our No Mans Lands sounds and register with the Ambient Sound Manager
        mAmbientSoundManager = GameObject.FindWithTag("AmbientSound").GetComponent<AmbienceSoundManager>();
        // Registration relies on the manager having created its list in Awake.
        mAmbientSoundManager.noMansLands.Add(this);

        mNoMansLandBox = GetComponent<BoxCollider>();

        mNoMansLandObject = transform.FindChild("NoMansLandSource").gameObject;
        mNoMansLandSource = mNoMansLandObject.GetComponent<AudioSource>();
        mNoMansLandFilter = mNoMansLandObject.GetComponent<AudioLowPassFilter>();
    }

    private void Update()
    {
        if (mPlayNoMansLand && !mNoMansLandIsPlaying)
        {
            float t = Random.Range(noMansLandMinimumRepeat, noMansLandMaximumRepeat);

            // The coroutine is started by name so StopCoroutine can end the chain; each pass
            // restarts itself, so the playing flag stays true.
            StartCoroutine("NoMansLandPlayer", t);

            mNoMansLandIsPlaying = true;
        }
        else if (!mPlayNoMansLand)
        {
            StopCoroutine("NoMansLandPlayer");
            mNoMansLandIsPlaying = false;
        }
    }

    /// <summary>
    /// This only sets the flag; Update starts or stops the coroutine on the next frame.
    /// </summary>
    public void ToggleNoMansLand(bool value)
    {
        mPlayNoMansLand = value;
    }

    public void MuffleNoMansLand(bool value)
    {
        mNoMansLandFilter.enabled = value;
    }

    private IEnumerator NoMansLandPlayer(float playNoMansLandIn)
    {
        yield return new WaitForSeconds(playNoMansLandIn);

        // The source is moved to a random point within the box before each clip, and the next
        // delay begins only after the time returned by playRandomSoundOnSource.
        mNoMansLandObject.transform.position = MathUtils.RandomPositionInCube(mNoMansLandBox);
        yield return new WaitForSeconds(playRandomSoundOnSource(mNoMansLandSource, noMansLandSounds));

        float random = Random.Range(noMansLandMinimumRepeat, noMansLandMaximumRepeat);

        StartCoroutine("NoMansLandPlayer", random);
    }
}
