using UnityEngine;

public class EnemySoundManager : AbstractSoundManager
{
    /// <summary>
    /// Each value indexes mAudioSources, which has exactly ten slots, so adding a value means
    /// enlarging the array.
    /// </summary>
    private enum mAudioSourceTypes {
        Step,
        WaterStep,
        Collide,
        TakeDamage,
        Death,
        AwareOfPlayer,
        HuntScream,
        Attack,
        ScaredByFlare,
        Continuous
    };

    public AudioSource attackAudioSource;
    public AudioSource awareOfPlayerAudioSource;
    public AudioSource damageAudioSource;
    public AudioSource scaredByFlareAudioSource;
    public AudioSource stepAudioSource;
    public AudioSource stepWaterAudioSource;
    public AudioSource mouthAudioSource;
    public AudioSource huntAudioSource;
    public AudioSource continuousAudioSource;
    public AudioSource collidingAudioSource;

    public AudioClip[] stepSounds;
    public AudioClip[] stepWaterSounds;
    public AudioClip[] collidingSounds;
    public AudioClip[] damageSounds;
    public AudioClip[] attackSounds;
    public AudioClip[] continuousSounds;
    public AudioClip awareOfPlayerSound;
    public AudioClip huntingScreamSound;
    public AudioClip huntingFastScreamSound;
    public AudioClip scaredByFlareSound;

    public float continuousSoundsCooldown;
    public float huntScreamMaxPitch;
    public float huntScreamPitchStepSize;
    public float huntScreamCooldown;

    public bool doMuffleRaptorCheck;

    private bool mHunting;
    private bool mHuntingFast;

    private float mNextBreathTime;
    private float mNextHuntScreamTime;

    private int aggroLayerMask;

    private AudioSource[] mAudioSources = new AudioSource[10];

    private AudioLowPassFilter[] mMuffleFilters;

    private GameObject mPlayerObject;

    public bool WaterStep { get; set; }

    private void Start()
    {
        // Link our audiosource array to the editor world - LinkAudioSources
        mAudioSources[(int)mAudioSourceTypes.Step] = stepAudioSource;
        mAudioSources[(int)mAudioSourceTypes.WaterStep] = stepWaterAudioSource;
        mAudioSources[(int)mAudioSourceTypes.Collide] = collidingAudioSource;
        mAudioSources[(int)mAudioSourceTypes.TakeDamage] = damageAudioSource;
        // Death sounds play through the mouth source.
        mAudioSources[(int)mAudioSourceTypes.Death] = mouthAudioSource;
        mAudioSources[(int)mAudioSourceTypes.AwareOfPlayer] = awareOfPlayerAudioSource;
        mAudioSources[(int)mAudioSourceTypes.HuntScream] = huntAudioSource;
        mAudioSources[(int)mAudioSourceTypes.Attack] = attackAudioSource;
        mAudioSources[(int)mAudioSourceTypes.ScaredByFlare] = scaredByFlareAudioSource;
        mAudioSources[(int)mAudioSourceTypes.Continuous] = continuousAudioSource;

        WaterStep = false;

        // Get our audio fileters
        mMuffleFilters = mGameObject.GetComponentsInChildren<AudioLowPassFilter>();
        mPlayerObject = GameObject.FindGameObjectWithTag("Player");

        // Turn off Hunting - Fixes raptors from being muffled right off the bat.
        mHunting = false;
        mHuntingFast = false;

        // Use the same layer mask used in the HuntCircle observer
        //  Found in Prefabs -> Observers -> HuntCircle.prefab -> Child "HuntCircle" -> Observer
        int layerMask1 = 1 << 8; // Terrain
        int layerMask2 = 1 << 14; // Immovable
        // (1 << 8) | (1 << 14) = 256 + 16384 = 16640.
        aggroLayerMask = layerMask1 | layerMask2;
    }

    private void Update()
    {
        updateContinuousSound();

        if (mHunting || mHuntingFast)
        {
            updateHuntScream();
        }

        // Check "isMuffling && checkSight"
        // Turned off by self because Continuous breath and Colliding sound play a major role in keeping a Raptor dynamic.
        // Logic:
        // What: Muffles the enemy's surround sounds when there is an object between them and the player
        // Step 1: Check if the player is facing the enemy or the enemy is facing the player
        // Step 2: If they are facing each other, cast a ray between them to see if an object is between them, making them indirectly facing each other
        // Step 3: Mute other Raptors game objects, effectively muffling the enemy's sounds.
        // Note since we are using Low pass filters and Cones, the sound effect is more like a wall between the player and the raptors. You can still see them.
        if (doMuffleRaptorCheck)
        {
            // Step 1:
            if (MathUtils.DotBetweenGameObjects(mGameObject, mPlayerObject) > 0.0f
                || MathUtils.DotBetweenGameObjects(mPlayerObject, mGameObject) > 0.0f)
            {
                // Reached when either object faces the other. A true linecast result clears the
                // muffle, and a false one applies it.
                if (MathUtils.LinecastHitTestXZPlane(mGameObject, mPlayerObject, "Player" ,aggroLayerMask))
                {
                    // Step 3:
                    toggleEnemyMuffle(false);
                }
                else
                {
                    toggleEnemyMuffle(true);
                }
            }
            else
            {
                // Step 3:
                toggleEnemyMuffle(true);
            }
        }
        else
        {
            // With the check off, the filters are forced off on every frame.
            toggleEnemyMuffle(false);
        }
    }

    public void TakeStep()
    {
        if(WaterStep)
        {
            Debug.Log("EnemySoundManager :: A Raptor Jesus walks ON WATER!!");

            playRandomSoundOnSource(mAudioSourceTypes.WaterStep, stepWaterSounds);
        }
        else
        {
            playRandomSoundOnSource(mAudioSourceTypes.Step, stepSounds);
        }
    }

    public void Collide()
    {
        playRandomSoundOnSource(mAudioSourceTypes.Collide, collidingSounds);
    }

    public void TakeDamage()
    {
        playRandomSoundOnSource(mAudioSourceTypes.TakeDamage, damageSounds);
    }

    public void AwareOfPlayer()
    {
        playSpecificSoundOnSource(mAudioSourceTypes.AwareOfPlayer, awareOfPlayerSound);
    }

    public void HuntScream()
    {
        mHunting = true;
        playSpecificSoundOnSource(EnemySoundManager.mAudioSourceTypes.HuntScream, huntingScreamSound);

        // Each call starts another pitch coroutine, and earlier ones are not stopped here.
        StartCoroutine(pitchAudioSourceOverTime(mAudioSources[(int)mAudioSourceTypes.HuntScream], huntScreamMaxPitch, huntScreamPitchStepSize));
    }

    public void StopHuntScream()
    {
        mHunting = false;
        mHuntingFast = false;

        stopSoundFromSource(EnemySoundManager.mAudioSourceTypes.HuntScream);

        // Pitch stays at 0 until something raises it again.
        mAudioSources[(int)mAudioSourceTypes.HuntScream].pitch = 0;
    }

    public void HuntFastScream()
    {
        mHuntingFast = true;
        playSpecificSoundOnSource(EnemySoundManager.mAudioSourceTypes.HuntScream, huntingFastScreamSound);

        StartCoroutine(pitchAudioSourceOverTime(mAudioSources[(int)mAudioSourceTypes.HuntScream], huntScreamMaxPitch, huntScreamPitchStepSize));
    }

    public void Attack()
    {
        playRandomSoundOnSource(EnemySoundManager.mAudioSourceTypes.Attack, attackSounds);
    }

    public void ScaredByFlare()
    {
        playSpecificSoundOnSource(mAudioSourceTypes.ScaredByFlare, scaredByFlareSound);
    }

    private void updateContinuousSound()
    {
        // mNextBreathTime holds the end of the last clip, so the gap is the clip length plus the
        // cooldown. A 2 s clip started at 5 s with a cooldown of 3 plays again after 10 s. Because
        // the time starts at 0, the first breath fires once Time.time passes the cooldown.
        if(Time.time > mNextBreathTime + continuousSoundsCooldown)
        {
            mNextBreathTime = Time.time + playRandomSoundOnSource(EnemySoundManager.mAudioSourceTypes.Continuous, continuousSounds);
        }
    }

    private void updateHuntScream()
    {
        if(Time.time > mNextHuntScreamTime + huntScreamCooldown)
        {
            // Fast screaming takes precedence when both flags are set.
            if (mHuntingFast)
            {
                mNextHuntScreamTime = Time.time + playSpecificSoundOnSource(EnemySoundManager.mAudioSourceTypes.HuntScream, huntingFastScreamSound);
            }
            else if(mHunting)
            {
                mNextHuntScreamTime = Time.time + playSpecificSoundOnSource(EnemySoundManager.mAudioSourceTypes.HuntScream, huntingScreamSound);
            }
        }
    }

    private void toggleEnemyMuffle(bool enabled)
    {
        foreach (AudioLowPassFilter lowPassFilter in mMuffleFilters)
        {
            lowPassFilter.enabled = enabled;
        }
    }
    
    /// <summary>
    /// These overloads map an enum value to its source and pass the call on to the base class
    /// versions.
    /// </summary>
    private float playRandomSoundOnSource(mAudioSourceTypes sourceType, AudioClip[] soundDB)
    {
        return playRandomSoundOnSource(mAudioSources[(int)sourceType], soundDB);
    }

    private float playSpecificSoundOnSource(mAudioSourceTypes sourceType, AudioClip sound)
    {
       return playSpecificSoundOnSource(mAudioSources[(int)sourceType], sound);
    }

    private void stopSoundFromSource(mAudioSourceTypes sourceType){

        stopSoundFromSource(mAudioSources[(int)sourceType]);

    }
}
