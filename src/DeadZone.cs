/*
 * Fades all five ambience sources toward silence as the player nears this object. Inside
 * muteVolumeRadius they are set to zero, and between that and startVolumeAdjustmentRadius they are
 * scaled from the volumes captured on the first frame.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
    public float startVolumeAdjustmentRadius;
    public float muteVolumeRadius;

    private GameObject mPlayerGO;
    private AmbienceSoundManager mAmbSndMgr;
    private float mInitThunderVol;
    private float mInitAmbDinoVol;
    private float mInitAmbGunVol;
    private float mInitAmbSBVol;
    private float mInitRainVol;
    private bool mInitialized = false;

    private void Start()
    {
        mPlayerGO = GameObject.FindWithTag("Player" );
        mAmbSndMgr = GameObject.FindWithTag( "AmbientSound" ).GetComponent<AmbienceSoundManager>();
    }

    private void Update()
    {
        // Initial volumes are read in the first Update rather than in Start, because the manager
        // assigns its source properties in its own Start, which has run by the first Update.
        if (!mInitialized)
        {
            mInitThunderVol = mAmbSndMgr.thunderSource.volume;
            mInitAmbDinoVol = mAmbSndMgr.ambientDinoSource.volume;
            mInitAmbGunVol = mAmbSndMgr.ambientGunShotSource.volume;
            mInitAmbSBVol = mAmbSndMgr.ambientSpeakBoomSource.volume;
            mInitRainVol = mAmbSndMgr.rainSource.volume;
            mInitialized = true;
        }

        // This is the squared distance, so it is compared against squared radii without taking a
        // square root.
        float dist = (transform.position - mPlayerGO.transform.position).sqrMagnitude;

        if ( dist < muteVolumeRadius * muteVolumeRadius )
        {
            mAmbSndMgr.thunderSource.volume = 0.0f;
            mAmbSndMgr.ambientDinoSource.volume = 0.0f;
            mAmbSndMgr.ambientGunShotSource.volume = 0.0f;
            mAmbSndMgr.ambientSpeakBoomSource.volume = 0.0f;
            mAmbSndMgr.rainSource.volume = 0.0f;
        }
        else if ( dist <  startVolumeAdjustmentRadius * startVolumeAdjustmentRadius) {
            // Interpolates over squared distance. With mute 10 and start 20, a player 15 away
            // gives (225 − 100) / (400 − 100) ≈ 0.42 of the initial volume, not half.
            float volumeFraction = (dist - muteVolumeRadius * muteVolumeRadius)/(startVolumeAdjustmentRadius * startVolumeAdjustmentRadius - muteVolumeRadius * muteVolumeRadius);

            mAmbSndMgr.thunderSource.volume = Mathf.Lerp(0.0f, mInitThunderVol, volumeFraction);
            mAmbSndMgr.ambientDinoSource.volume = Mathf.Lerp(0.0f, mInitAmbDinoVol, volumeFraction);
            mAmbSndMgr.ambientGunShotSource.volume = Mathf.Lerp(0.0f, mInitAmbGunVol, volumeFraction);
            mAmbSndMgr.ambientSpeakBoomSource.volume = Mathf.Lerp(0.0f, mInitAmbSBVol, volumeFraction);
            mAmbSndMgr.rainSource.volume = Mathf.Lerp(0.0f, mInitRainVol, volumeFraction);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, startVolumeAdjustmentRadius);
        Gizmos.DrawWireSphere(transform.position, muteVolumeRadius);
    }
}
