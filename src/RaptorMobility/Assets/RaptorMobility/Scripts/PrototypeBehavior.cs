/*
 * Supplies the transition rules for the enemy's state machine. Start adds physics settings on top
 * of the base setup. Update first lets the base class run the current state, then examines the
 * world through Transition checks and sets NextState, which the base class applies on the
 * following frame. Within each state the checks form a priority chain in which the first check
 * that holds wins. In every state that reacts to damage, damage is checked first.
 */
using UnityEngine;

public class PrototypeBehavior: AiStateMachine {

    protected override void Start()
    {
        base.Start();

        // Enemies pass through objects on the Item, CutFlesh and Decoration layers; each layer is
        // looked up by name, so these names must exist in the project's layer settings.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Item"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("CutFlesh"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Decoration"));
    }

    /* The transition logic is here for the first prototype */
    protected override void Update() 
	{
		/* We must first call the base class implementation to handle
        state behavior */
        base.Update();

        /* State transition with logic */ 
		switch (CurrentState) 
		{
	    /********************************************************************/
		case State.Idle:
			// From Idle, damage, a flare and nearby flesh take priority. Trigger zones are then
			// tried in the fixed order Hunt, HuntFast, Roaming, RoamingFast, ScareHunt, ScareRoam.
			// Only if none applies do hearing, smell and sight make the enemy aware of the player.
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
            else if (Transition.FlareOnPath(this.gameObject))
            {
                NextState = State.ScaredByFlare;
            }
            else if (Transition.FleshClose(this.gameObject))
            {
                NextState = State.EatFlesh;
            }
            else if (Transition.EnemyTriggerZone(this.gameObject, EnemyTrigger.TriggerModes.Hunt))
			{
				NextState = State.Hunt;
			}
            else if (Transition.EnemyTriggerZone(this.gameObject, EnemyTrigger.TriggerModes.HuntFast))
			{
				NextState = State.HuntFast;
			}			
			else if (Transition.EnemyTriggerZone(this.gameObject, EnemyTrigger.TriggerModes.Roaming))
			{
				NextState = State.Roaming;
			}
            else if (Transition.EnemyTriggerZone(this.gameObject, EnemyTrigger.TriggerModes.RoamingFast))
            {
                NextState = State.RoamingFast;
            }
			else if (Transition.EnemyTriggerZone(this.gameObject, EnemyTrigger.TriggerModes.ScareHunt))
			{
				// A ScareHunt zone leads to a pounce that later continues into Hunt, while a
				// ScareRoam zone's pounce returns to Roaming.
				NextState = State.PounceScareHunt;
			}
			else if (Transition.EnemyTriggerZone(this.gameObject, EnemyTrigger.TriggerModes.ScareRoam))
			{
				NextState = State.PounceScareRoam;
			}
			else if ( Transition.RaptorHearsPlayer(this.gameObject) )
			{
				NextState = State.AwareOfPlayer;
			}
			else if ( Transition.RaptorSmellsPlayer(this.gameObject) )
			{
				NextState = State.AwareOfPlayer;
			}
			else if ( Transition.RaptorSeesPlayer(this.gameObject) )
			{
				NextState = State.AwareOfPlayer;
			}
			break;
			
		/********************************************************************/
		case State.Roaming:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
            else if (Transition.FlareOnPath(this.gameObject))
            {
                NextState = State.ScaredByFlare;
            }
            else if (Transition.FleshClose(this.gameObject))
            {
                NextState = State.EatFlesh;
            }
            else if(!Transition.PlayerInSafeZone())
			{
                if (Transition.RaptorHearsPlayer(this.gameObject))
				{
					NextState = State.AwareOfPlayer;
				}
                else if (Transition.RaptorSmellsPlayer(this.gameObject))
				{
					NextState = State.AwareOfPlayer;
				}
                else if (Transition.RaptorSeesPlayer(this.gameObject))
				{
					NextState = State.AwareOfPlayer;
				}
			}
			break;
			
		/********************************************************************/
		case State.RoamingFast:
			// RoamingFast follows the same rule set as Roaming.
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
            else if (Transition.FlareOnPath(this.gameObject))
            {
                NextState = State.ScaredByFlare;
            }
            else if (Transition.FleshClose(this.gameObject))
            {
                NextState = State.EatFlesh;
            }
            else if (!Transition.PlayerInSafeZone())
			{
                if (Transition.RaptorHearsPlayer(this.gameObject))
				{
					NextState = State.AwareOfPlayer;
				}
                else if (Transition.RaptorSmellsPlayer(this.gameObject))
				{
					NextState = State.AwareOfPlayer;
				}
                else if (Transition.RaptorSeesPlayer(this.gameObject))
				{
					NextState = State.AwareOfPlayer;
				}
			}
			break;

		/********************************************************************/
		case State.Hunt:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
            else if (Transition.FlareOnPath(this.gameObject))
            {
                NextState = State.ScaredByFlare;
            }
            else if (Transition.FleshClose(this.gameObject))
            {
                NextState = State.EatFlesh;
            }
            else if (Transition.PlayerInSafeZone())
			{
				NextState = State.SafeZoneWait;
			}
			else if ( Transition.PlayerInAttackRange(this.gameObject) )
			{
				NextState = State.Attack;
			}
			break;
			
		/********************************************************************/
		case State.HuntFast:
			// HuntFast leaves through the same checks, in the same order, as Hunt.
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
            else if (Transition.FlareOnPath(this.gameObject))
            {
                NextState = State.ScaredByFlare;
            }
            else if (Transition.FleshClose(this.gameObject))
            {
                NextState = State.EatFlesh;
            }
            else if (Transition.PlayerInSafeZone())
			{
				NextState = State.SafeZoneWait;
			}
			else if ( Transition.PlayerInAttackRange(this.gameObject) )
			{
				NextState = State.Attack;
			}
			break;
			
		/********************************************************************/
		case State.Attack:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
			else if ( TimeInState > attackCooldown )
			{
				NextState = State.Hunt;
			}
			break;			

		/********************************************************************/
		case State.TakeDamage:
			// TakeDamage does not check for further damage. It either goes to Dead or, once the
			// Animation component stops playing, to HuntFast, so a surviving enemy resumes hunting
			// fast.
			if ( Transition.RaptorDead(this.gameObject) )				 
			{
				NextState = State.Dead; 	
			}			
			else if (!mAnimation.isPlaying)
			{
                NextState = State.HuntFast;
			}
			break;
			
		/********************************************************************/
		case State.Dead:
			// Dead has no outgoing transitions, so once entered the machine stays there.
			break;
			
		/********************************************************************/
		case State.AwareOfPlayer:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
			else if ( !mAnimation.isPlaying )
			{
				NextState = State.Hunt;
			}
			break;
			
		/********************************************************************/
		case State.PounceScareRoam:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
			else if (Transition.RaptorDonePouncing(this.gameObject))
			{
				NextState = State.Roaming;
			}
			break;
		
		/********************************************************************/
		case State.PounceScareHunt:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
			else if (Transition.RaptorDonePouncing(this.gameObject))
			{
				NextState = State.Hunt;
			}
			break;
			
		/********************************************************************/
		case State.ScaredByFlare:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
			else if (!Transition.FlareOnPath(this.gameObject))
			{
				NextState = State.RecoverFromFlare;
			}
			break;

		/********************************************************************/
		case State.RecoverFromFlare:
			if ( Transition.DamageTaken(this.gameObject) )				 
			{
				NextState = State.TakeDamage; 	
			}
			else if ( TimeInState > flareRecoveryTime )
			{
                NextState = State.HuntFast;
			}
			break;			
			
		/********************************************************************/			
		case State.SafeZoneWait:
			// SafeZoneWait ignores damage; it ends only when the animation stops, and then the
			// enemy goes back to Roaming.
			if ( !mAnimation.isPlaying )
			{
				NextState = State.Roaming;
			}
			break;
			
		/********************************************************************/
		case State.EatFlesh:
			if (Transition.DamageTaken(this.gameObject))
			{
				NextState = State.TakeDamage;
			}
			else if (!Transition.FleshClose(this.gameObject))
			{
				NextState = State.Roaming;
			}
			break;

			
		/********************************************************************/
		default:
			// Every State value has its own case, so this branch only runs for a value added to
			// the enum without a case here, leaving NextState unchanged.
			break;
		}
	}
}
