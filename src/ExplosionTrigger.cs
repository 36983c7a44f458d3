/*
 * On its first trigger, emits from every child ParticleEmitter, plays the explosion clip on the
 * child AudioSource and schedules this object's destruction in 3 seconds. On every trigger while
 * the object lives, the player may react: in the outro by crossfading the raw clips directly,
 * otherwise through PlayerAnimationManager.
 */
using UnityEngine;

public class ExplosionTrigger : AbstractTrigger
{
		public AudioClip ExplosionSound;

		private ParticleEmitter[] emitters;
		private AudioSource audioSource;
		private bool delete;

		private PlayerAnimationManager mPlayerAnimationMgr;
		private GameObject mPlayerGO;

		public bool reactToExplosion = true;
		public bool isOutro;

		// Use this for initialization
		void Start ()
		{
				emitters = GetComponentsInChildren<ParticleEmitter> ();
				audioSource = GetComponentInChildren<AudioSource> ();
				delete = false;

				mPlayerGO = GameObject.FindGameObjectWithTag ("Player");
				mPlayerAnimationMgr = mPlayerGO.GetComponent<PlayerAnimationManager> ();
		}

		public override void DoOnTrigger (Collider trigger)
		{
				// The delete flag limits particles and sound to one play while further triggers
				// keep arriving during the 3 second delay.
				if (!delete) {
						foreach (ParticleEmitter p in emitters) {
								p.Emit ();
						}

						audioSource.PlayOneShot (ExplosionSound);
						delete = true;

						Destroy (this.gameObject, 3.0f);
				}

				if (reactToExplosion) {
						if (isOutro) {
								mPlayerGO.GetComponentInChildren<Animation> ().CrossFade ("reactToEnvironment");
								// The queued run cycle takes over when the reaction clip ends.
								mPlayerGO.GetComponentInChildren<Animation> ().CrossFadeQueued ("runCycle");
						} else {
								mPlayerAnimationMgr.PlayAnimation (PlayerAnimationManager.PlayerAnimation.ReactToEnvironment, 1.0f);
						}
				}
		}

		void OnDrawGizmos ()
		{
				Gizmos.color = new Color (0.4f, 0.2f, 0.1f);
		
				Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
		}
}
