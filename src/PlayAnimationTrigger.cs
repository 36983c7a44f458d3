/*
 * When triggered, crossfades the clip on the first Animation under objectToPlayAnim. With
 * playOnlyOnce, later triggers are ignored and the trigger destroys itself on the next Update.
 */
using UnityEngine;

public class PlayAnimationTrigger : AbstractTrigger
{
		public GameObject objectToPlayAnim;
		public AnimationClip animationToPlay;
		public bool playOnlyOnce;

		private bool mPlayedOnce;



		void Start ()
		{
				mPlayedOnce = false;
		}

		void Update ()
		{
				if (playOnlyOnce && mPlayedOnce) {
						Destroy (this.gameObject);
				}
		}
	
		public override void DoOnTrigger (Collider trigger)
		{
		
				if (playOnlyOnce && mPlayedOnce) {
						return;
				} else {

						// Only the clip's name is used, so the Animation component must already
						// hold a clip by that name.
						objectToPlayAnim.GetComponentInChildren<Animation> ().CrossFade (animationToPlay.name);
						mPlayedOnce = true;
				}
		}

		void OnDrawGizmos ()
		{
				Gizmos.color = new Color (1.0f, 0.5f, 0.5f);

				if (objectToPlayAnim != null) {
						Gizmos.DrawLine (transform.position, objectToPlayAnim.transform.position);
				}
				Gizmos.DrawWireCube (transform.position, gameObject.GetComponent<BoxCollider> ().size);
		}
	
	
}
