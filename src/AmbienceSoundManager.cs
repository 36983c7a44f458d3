/*
 * Drives the scene's background audio. Rain loops on a source that is parented to the player.
 * Thunder, dinosaur, gunshot and speech-and-explosion sounds each play from their own child
 * object, which is moved to a random spot around the player before every clip. Start looks up the
 * five named children with their sources and low-pass filters, and Update starts or stops one
 * self-restarting coroutine per sound type according to the public play flags. NoMansLands
 * instances add themselves to the shared noMansLands list, so ToggleNoMandsLands and
 * MuffleAmbience also reach them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AmbienceSoundManager : AbstractSoundManager
{
    public AudioClip rainSound;
    public AudioClip[] thunderSounds;
    public AudioClip[] ambientDinoSounds;
    public AudioClip[] ambientGunShotSounds;
    public AudioClip[] ambientSpeakBoomSounds;

    /// <summary>
    /// Each min/max pair bounds the random delay, in seconds, before the next clip of that type;
    /// with 10 and 20 the wait is drawn anywhere from 10 to 20.
    /// </summary>
    public float thunderMinimumRepeat = 10.0f;
    public float thunderMaximumRepeat = 20.0f;

    /// <summary>
    /// Thunder uses this horizontal spread with a fixed height, whereas the other types draw their
    /// height from 0 to their delta height.
    /// </summary>
    public float thunderDeltaHorizontal = 50.0f;
    public float thunderHeight = 10.0f;

    public float gunshotMinimumRepeat = 10.0f;
    public float gunshotMaximumRepeat = 20.0f;

    public float gunshotDeltaHorizontal = 50.0f;
    public float gunshotDeltaHeight = 10.0f;

    public float dinoMinimumRepeat = 10.0f;
    public float dinoMaximumRepeat = 20.0f;

    public float dinoDeltaHorizontal = 50.0f;
    public float dinoDeltaHeight = 10.0f;

    public float speakBoomMinimumRepeat = 10.0f;
    public float speakBoomMaximumRepeat = 20.0f;

    public float speakBoomDeltaHorizontal = 50.0f;
    public float speakBoomDeltaHeight = 10.0f;

    /// <summary>
    /// Update reads these every frame; clearing one stops that sound type, and setting it again
    /// starts a fresh timer.
    /// </summary>
    public bool playThunder = true;
    public bool playRain = true;
    public bool playGunshots = true;
    public bool playDinos = true;
    public bool playSpeakAndExplosions = true;

    private GameObject mPlayer;

    /// <summary>
    /// These flags are set once a type's coroutine chain has started, so Update does not start a
    /// second chain each frame.
    /// </summary>
    private bool mThunderIsPlaying;

    private bool mRainIsPlaying;

    private bool mGunshotsIsPlaying;

    private bool mDinosIsPlaying;

    private bool mSpeakAndExplosionsIsPlaying;

    private GameObject mThunderObject;

    private GameObject mRainObject;

    private GameObject mAmbientGunShotObject;

    private GameObject mAmbientDinoObject;

    private GameObject mAmbientSpeakBoomObject;

    private AudioLowPassFilter mThunderFilter;

    private AudioLowPassFilter mRainFilter;

    private AudioLowPassFilter mAmbientGunShotFilter;

    private AudioLowPassFilter mAmbientDinoFilter;

    private AudioLowPassFilter mAmbientSpeakBoomFilter;

    public AudioSource thunderSource { get; private set; }

    public AudioSource ambientGunShotSource { get; private set; }

    public AudioSource ambientDinoSource { get; private set; }

    public AudioSource ambientSpeakBoomSource { get; private set; }
   
    public AudioSource rainSource { get; private set; }

    public List<NoMansLands> noMansLands { get; set; }

    private void Awake()
    {
        // The list is created in Awake so it exists before any NoMansLands Start adds itself to
        // it.
        noMansLands = new List<NoMansLands>();
    }

    private void Start()
    {
        // Players and Sounds
        mPlayer = GameObject.FindWithTag("Player");

        // Find our Thunder artificial audio source
        mThunderObject = transform.FindChild("Thunder").gameObject;
        thunderSource = mThunderObject.GetComponent<AudioSource>();
        mThunderFilter = mThunderObject.GetComponent<AudioLowPassFilter>();

        // Find our Rain artificial audio source
        mRainObject = transform.FindChild("Rain").gameObject;
        // Reparenting the rain to the player at the local origin makes the looping rain follow the
        // player instead of staying at the manager.
        mRainObject.transform.parent = mPlayer.transform;
        mRainObject.transform.localPosition = new Vector3(0, 0, 0);
        rainSource = mRainObject.GetComponent<AudioSource>();
        mRainFilter = mRainObject.GetComponent<AudioLowPassFilter>();
        rainSource.clip = rainSound;
        rainSource.loop = true;

        // Find our Ambient GunShot object
        mAmbientGunShotObject = transform.FindChild("Gunshots").gameObject;
        ambientGunShotSource = mAmbientGunShotObject.GetComponent<AudioSource>();
        mAmbientGunShotFilter = mAmbientGunShotObject.GetComponent<AudioLowPassFilter>();

        // Find our Ambient Dino object
        mAmbientDinoObject = transform.FindChild("Dinosaur").gameObject;
        ambientDinoSource = mAmbientDinoObject.GetComponent<AudioSource>();
        mAmbientDinoFilter = mAmbientDinoObject.GetComponent<AudioLowPassFilter>();

        // Find our Ambient SpeakBoom object
        mAmbientSpeakBoomObject = transform.FindChild("SpeakAndExplosions").gameObject;
        ambientSpeakBoomSource = mAmbientSpeakBoomObject.GetComponent<AudioSource>();
        mAmbientSpeakBoomFilter = mAmbientSpeakBoomObject.GetComponent<AudioLowPassFilter>();

        // Every filter starts switched off, including those of any No Man's Land already
        // registered, so the ambience begins unmuffled.
        MuffleAmbience(false);
    }

    private void Update()
    {
        float t;

        // The coroutine is started by name so StopCoroutine with the same name can end it. Each
        // pass restarts itself by name, so the playing flag stays true and Update does not start
        // another.
        if (playSpeakAndExplosions && !mSpeakAndExplosionsIsPlaying)
        {
            t = Random.Range(speakBoomMinimumRepeat, speakBoomMaximumRepeat);

            StartCoroutine("AmbientSpeakBoomPlayer", t);

            mSpeakAndExplosionsIsPlaying = true;
        }
        else if (!playSpeakAndExplosions)
        {
            StopCoroutine("AmbientSpeakBoomPlayer");
            mSpeakAndExplosionsIsPlaying = false;
        }

        if (playDinos && !mDinosIsPlaying)
        {
            t = Random.Range(dinoMinimumRepeat, dinoMaximumRepeat);

            StartCoroutine("AmbientDinoPlayer", t);

            mDinosIsPlaying = true;
        }
        else if (!playDinos)
        {
            StopCoroutine("AmbientDinoPlayer");
            mDinosIsPlaying = false;
        }

        if (playGunshots && !mGunshotsIsPlaying)
        {
            t = Random.Range(gunshotMinimumRepeat, gunshotMaximumRepeat);

            StartCoroutine("GunshotPlayer", t);

            mGunshotsIsPlaying = true;
        }
        else if (!playGunshots)
        {
            StopCoroutine("GunshotPlayer");
            mGunshotsIsPlaying = false;
        }

        if (playThunder && !mThunderIsPlaying)
        {
            t = Random.Range(thunderMinimumRepeat, thunderMaximumRepeat);

            StartCoroutine("ThunderPlayer", t);

            mThunderIsPlaying = true;
        }
        else if (!playThunder)
        {
            StopCoroutine("ThunderPlayer");
            mThunderIsPlaying = false;
        }

        // Rain needs no coroutine because its clip loops; Play is called only on the transition to
        // playing.
        if (playRain && !mRainIsPlaying)
        {
            rainSource.Play();
            mRainIsPlaying = true;
        }
        else if (!playRain)
        {
            rainSource.Stop();
            mRainIsPlaying = false;
        }
    }

    public void ToggleNoMandsLands(bool setting)
    {
        foreach (NoMansLands nml in noMansLands)
        {
            nml.ToggleNoMansLand(setting);
        }
    }

    /// <summary>
    /// Passing true enables all five low-pass filters and those of every registered No Man's Land;
    /// passing false disables them.
    /// </summary>
    public void MuffleAmbience(bool setting)
    {
        mThunderFilter.enabled = setting;
        mRainFilter.enabled = setting;
        mAmbientGunShotFilter.enabled = setting;
        mAmbientDinoFilter.enabled = setting;
        mAmbientSpeakBoomFilter.enabled = setting;

        foreach (NoMansLands nml in noMansLands)
        {
            nml.MuffleNoMansLand(setting);
        }
    }

    /// <summary>
    /// Waits the given delay, then moves the source to a random point around the player with its
    /// height drawn from 0 to speakBoomDeltaHeight. It then waits the time returned by
    /// playRandomSoundOnSource before scheduling the next pass with a new random delay. The
    /// dinosaur, gunshot and thunder players follow the same pattern.
    /// </summary>
    private IEnumerator AmbientSpeakBoomPlayer(float playSpeakBoomIn)
    {
        yield return new WaitForSeconds(playSpeakBoomIn);

        mAmbientSpeakBoomObject.transform.position = MathUtils.RandomPositionInCircle(speakBoomDeltaHorizontal, new Vector3(mPlayer.transform.position.x, Random.Range(0, speakBoomDeltaHeight), mPlayer.transform.position.z));
        yield return new WaitForSeconds(playRandomSoundOnSource(ambientSpeakBoomSource, ambientSpeakBoomSounds));

        float random = Random.Range(speakBoomMinimumRepeat, speakBoomMaximumRepeat);

        StartCoroutine("AmbientSpeakBoomPlayer", random);
    }

    private IEnumerator AmbientDinoPlayer(float playAmbientDinoIn)
    {
        yield return new WaitForSeconds(playAmbientDinoIn);

        mAmbientDinoObject.transform.position = MathUtils.RandomPositionInCircle(dinoDeltaHorizontal, new Vector3(mPlayer.transform.position.x, Random.Range(0, dinoDeltaHeight), mPlayer.transform.position.z));
        yield return new WaitForSeconds(playRandomSoundOnSource(ambientDinoSource, ambientDinoSounds));

        float random = Random.Range(dinoMinimumRepeat, dinoMaximumRepeat);

        StartCoroutine("AmbientDinoPlayer", random);
    }

    private IEnumerator GunshotPlayer(float playGunshotIn)
    {
        yield return new WaitForSeconds(playGunshotIn);

        mAmbientGunShotObject.transform.position = MathUtils.RandomPositionInCircle(gunshotDeltaHorizontal, new Vector3(mPlayer.transform.position.x, Random.Range(0, gunshotDeltaHeight), mPlayer.transform.position.z));
        yield return new WaitForSeconds(playRandomSoundOnSource(ambientGunShotSource, ambientGunShotSounds));

        float random = Random.Range(gunshotMinimumRepeat, gunshotMaximumRepeat);

        StartCoroutine("GunshotPlayer", random);
    }

    private IEnumerator ThunderPlayer(float playThunderIn)
    {
        yield return new WaitForSeconds(playThunderIn);

        // Thunder uses the fixed thunderHeight instead of a random height.
        mThunderObject.transform.position = MathUtils.RandomPositionInCircle(thunderDeltaHorizontal, new Vector3(mPlayer.transform.position.x, thunderHeight, mPlayer.transform.position.z));
        yield return new WaitForSeconds(playRandomSoundOnSource(thunderSource, thunderSounds));

        float random = Random.Range(thunderMinimumRepeat, thunderMaximumRepeat);

        StartCoroutine("ThunderPlayer", random);
    }
}
