/*
 * Implements each behaviour state of the raptor AI as a subclass of AbstractState. EnterState does
 * the one-time setup of animation, speed, sound and tail, UpdateState does the per-frame work, and
 * EndState, where present, undoes the setup. Movement goes through AiMover and animation through
 * the inherited Animation reference. Shared data lives on EnemyVariables, AiStateMachine and
 * PrototypeBehavior, where Transition reads it. Some states leave values that the transition
 * checks later test, such as pounceTime, damageTaken and enemyCurrentHealth. EnterState must run
 * before UpdateState, because it caches references, picks targets and subscribes to mover events.
 */
using UnityEngine;

public class EatFleshState : AbstractState
{
    /// <summary>
    /// Set once the eatFromGround clip has been started, so the clip is not cross-faded again every
    /// frame while the dino stays in eating position.
    /// </summary>
    bool              mIsEating;
    /// <summary>
    /// True while the reactMeat clip is still playing; until it is cleared, UpdateState does
    /// nothing else.
    /// </summary>
    bool              mReact;      
    AiMover           mAIMover; //reference to ai mover to make it move backwards easily
    
    
    private float     mEatingMaxRange    = 2.0f;       // the required distance from the flesh, if not inside this distance, dino will approach flesh
    private float     mEatingMinRange    = 1.0f;      // the required minimum distance from the flesh, if inside this distance, dino will go backwards
    private float     mEatingAngle       = 20.0f;             // the required angle that dino has to reach to be enable to eat
     
	public     EatFleshState(GameObject gameObject) : base(gameObject) {}
	
    public override void EnterState()
    {
        mIsEating = false;
        // Random.Range with ints excludes its upper bound, so any index of the list can be picked;
        // the list must not be empty here, or the indexer throws.
        mEnemyVariables.CurrentFlesh = mEnemyVariables.flesh[Random.Range(0, mEnemyVariables.flesh.Count)];
        mEnemyVariables.CurrentFlesh.isBeingEaten = true;
        mDinoAnimation.CrossFade("reactMeat");
        // The walk animation speed below is derived from this value. For example, factor 0.5 and
        // roamSpeed 2 give 1 when walking forward and -1 when backing up.
        mAiStateMachine.CurrentSpeed = mAiStateMachine.roamSpeed;
        mReact = true;
      
        //set the aimover
        mAIMover = mGameObject.GetComponent<AiMover>();
    }

    public override void UpdateState()
    {
	if(mReact)
	{
		// The flag is cleared once nothing is playing any more, so approaching and eating only
		// start after the reaction clip ends.
		mReact = mDinoAnimation.isPlaying;
	}
	else
	{
		
        // Distance is measured on the XZ plane with Y ignored and compared squared, giving three
        // cases. Under 1 unit the dino backs up. Over 2 units, or more than 20 degrees off its
        // forward, it approaches. Otherwise it eats; for example 1.5 units at 10 degrees eats.
        if(mEnemyVariables.CurrentFlesh != null)
        {
          
          //calculate distance from the flesh to the dino
          var distance = new Vector3(mEnemyVariables.CurrentFlesh.transform.position.x, 0, mEnemyVariables.CurrentFlesh.transform.position.z) - new Vector3(mGameObject.transform.position.x, 0, mGameObject.transform.position.z);
          
          //calculate angle between the flesh and the dino 
          var fleshAngle = Vector3.Angle(distance, mGameObject.transform.forward);
            
            //if the distance between flesh is below minimum range
          if(distance.sqrMagnitude < mEatingMinRange * mEatingMinRange)
          {
            //start walking backwards
            mDinoAnimation["walkCycle"].speed = -1f * mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
            // A negative clip speed makes walkCycle play in reverse, matching the backward motion.
            mDinoAnimation.CrossFade("walkCycle");
            // The eating flag is reset here, so eatFromGround is cross-faded again once the dino
            // is back in range.
            mAIMover.MoveBackwards();
            
            //can't eat now
            mIsEating = false;
          }
          
            //if the distance between flesh and dino is greater than maximum range or the angle is greater than given angle
          else if (distance.sqrMagnitude > mEatingMaxRange *  mEatingMaxRange || fleshAngle > mEatingAngle)
          {
            //freeze the flesh
                mEnemyVariables.CurrentFlesh.transform.parent.rigidbody.drag = Mathf.Infinity;
                // Infinite linear and angular drag on the flesh's parent rigidbody hold it in
                // place while the dino walks to it; the parent must have a rigidbody.
                mEnemyVariables.CurrentFlesh.transform.parent.rigidbody.angularDrag = Mathf.Infinity;
            
            //walk forward
            mDinoAnimation["walkCycle"].speed = mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
            mDinoAnimation.CrossFade("walkCycle");
            // The target is re-sent every frame, so the dino follows the flesh if it has moved.
            mAIMover.MoveTo(mEnemyVariables.CurrentFlesh.transform.position);
            
            //cant eat now
            mIsEating = false;
          }
          else
          {        
            //if not the above conditions occur and dino is not eating, start eating animation
            if(!mIsEating)
            {
              // This runs only on the first frame in range; later frames just keep the dino still
              // and count down timeToEat.
              mDinoAnimation.CrossFade("eatFromGround");
              mIsEating = true;
            }
            
            //make sure the dino doesnt move at all
            mAiMover.Stop();

            //correct the dino rotation
            if(fleshAngle > 2.0f)
              mAiMover.RotateTowards(mEnemyVariables.CurrentFlesh.transform.position);


            //decrement time to eat for flesh
            mEnemyVariables.CurrentFlesh.timeToEat -= mGameObject.GetComponent<AiStateMachine>().eatFleshSpeed * Time.deltaTime;
          }
        }
	}
    }
}




public class HuntFastState : AbstractState
{
    public HuntFastState(GameObject gameObject) : base(gameObject){}
    
    public override void EnterState()
    {
        // The speed is written to PrototypeBehavior here, while the run animation speed on the
        // next line is computed from mAiStateMachine.CurrentSpeed.
        var behavior = mGameObject.GetComponent<PrototypeBehavior>();
        behavior.CurrentSpeed = behavior.huntFastSpeed;
        mDinoAnimation["runCycle"].speed = mAiStateMachine.animationRunSpeedFactor * mAiStateMachine.CurrentSpeed;
        mDinoAnimation.CrossFade("runCycle");
        mSoundManager.HuntFastScream();
        mTail.ToggleTail(true);
    }
    
    public override void UpdateState()
    {
        // The player's current position is re-sent each frame, so the chase follows a moving
        // player.
        mGameObject.GetComponent<AiMover>().MoveTo(mPlayerGO.transform.position);
    }

    /// <summary>
    /// Undoes EnterState: the tail is switched off, movement stops and the hunt scream is silenced.
    /// </summary>
    public override void EndState()
    {            
        mTail.ToggleTail(false);
        mGameObject.GetComponent<AiMover>().Stop();
        mSoundManager.StopHuntScream();
        
    }
}



/// <summary> hunt state logic can be moved to the base statemachine, keys off on curent speed variable, and hunt speed variable </summary>
public class HuntState : AbstractState
{
    public HuntState(GameObject gameObject) : base(gameObject) {}
    
    public override void EnterState()
    {
        
        // The hunt starts at huntSpeed and UpdateState ramps it toward huntMaxSpeed.
        mAiStateMachine.CurrentSpeed  = mAiStateMachine.huntSpeed;
        mDinoAnimation["runCycle"].speed = mAiStateMachine.animationRunSpeedFactor * mAiStateMachine.CurrentSpeed;
        mDinoAnimation.CrossFade("runCycle");
        mSoundManager.HuntScream();
        mTail.ToggleTail(true);
    }
    
    public override void UpdateState()
    {
        //speed up over time until the max hunt speed is reached
        if(mAiStateMachine.CurrentSpeed < mAiStateMachine.huntMaxSpeed)
        {
            // The check comes before the increment, so speed can pass the maximum by at most one
            // frame's step. For example, huntSpeed 4, 2 per second and max 8 reach the cap after
            // about 2 seconds.
            mAiStateMachine.CurrentSpeed += Time.deltaTime * mAiStateMachine.huntSpeedIncreasePerSecond;
            // The run clip speed is recomputed on each step, so leg motion keeps pace with
            // movement speed.
            mDinoAnimation["runCycle"].speed = mAiStateMachine.animationRunSpeedFactor * mAiStateMachine.CurrentSpeed;
        }
        
        mAiMover.MoveTo(mPlayerGO.transform.position);
    }

    public override void EndState()
    {            
        mTail.ToggleTail(false);
        mGameObject.GetComponent<AiMover>().Stop();
        mSoundManager.StopHuntScream();
    }
}



public class IdleState : AbstractState
{
    /// <summary>
    /// One name is chosen at random on entry; with the single entry shown, "idle" always plays.
    /// </summary>
    private string[] idleAnimations = new string[] {"idle"}; 
    public IdleState(GameObject gameObject) : base(gameObject) {}

    public override void EnterState()
    {        
        mDinoAnimation.CrossFade(idleAnimations[Random.Range(0, idleAnimations.Length)]);
    }
    
    public override void UpdateState()
    {
    }
}


public class PounceScareState : AbstractState
{
    public PounceScareState(GameObject gameObject) : base(gameObject) {}
    
    public override void EnterState()
    {
        mDinoAnimation.CrossFade("scare");
        // pounceTime starts at the scare clip's length in seconds and UpdateState lowers it by
        // pounceSpeed per second. Transition.RaptorDonePouncing fires at zero or below: a 1.5 s
        // clip lasts 1.5 s at pounceSpeed 1, or 0.75 s at 2.
        mGameObject.GetComponent<AiStateMachine>().pounceTime = mDinoAnimation.GetClip("scare").length;
    }
    
    public override void UpdateState()
    {
        mGameObject.GetComponent<AiStateMachine>().pounceTime -= mGameObject.GetComponent<AiStateMachine>().pounceSpeed * Time.deltaTime;
    }
}


public class RecoverFromFlareState : AbstractState
{
    public RecoverFromFlareState(GameObject gameObject) : base(gameObject) {}
    
    public override void EnterState()
    {
        mDinoAnimation.CrossFade("spotPlayer");
    }
    
    public override void UpdateState()
    {
        // The dino keeps turning toward the player every frame while spotPlayer plays; it does not
        // move toward them.
        mGameObject.GetComponent<AiMover>().RotateTowards(mPlayerGO.transform.position);
    }
}




public class RoamingFastState : AbstractState
{
    private PrototypeBehavior mBehavior;
    private AiMover mMover;
    private int mNumOfWayPoints;
    /// <summary>
    /// In sequential mode this is the index of the next waypoint to take; in random mode it is the
    /// index of the one last picked.
    /// </summary>
    private int mCurrentWaypoint;
    private Pathfinder.WaypointNode mCurrentWaypointNode;
    
    
    /// <summary>
    /// Components are fetched once here, so AiMover and PrototypeBehavior must already be on the
    /// GameObject when the state is built.
    /// </summary>
    public RoamingFastState(GameObject gameObject) : base(gameObject) 
    {
      mBehavior = mGameObject.GetComponent<PrototypeBehavior>();
      mMover    = mGameObject.GetComponent<AiMover>();
    }

    public override void EnterState()
    {
        mBehavior.CurrentSpeed = mBehavior.roamFastSpeed;
        mDinoAnimation["runCycle"].speed = mAiStateMachine.animationRunSpeedFactor * mAiStateMachine.CurrentSpeed;
        mDinoAnimation.CrossFade("runCycle");
        mTail.ToggleTail(true);
        
        // The first waypoint is picked at once; afterwards each OnGoalReached picks the next one.
        // EndState removes the handler, so entering twice without ending would subscribe it twice.
        PickNextWaypoint();
        mMover.OnGoalReached += PickNextWaypoint;
    }
    
    public override void UpdateState()
    {}

    public override void EndState()
    {
        mTail.ToggleTail(false);
        mMover.Stop();
        mMover.OnGoalReached -= PickNextWaypoint;
    }

    /// <summary> picks the next waypoint and moves towards it </summary>
    void PickNextWaypoint()
    {
        // The count is re-read on every call, so changes to wayPointList take effect at the next
        // pick.
        mNumOfWayPoints = mBehavior.wayPointList.Length;
        
        
        // With no waypoints, MoveTo is never called and the dino is given no goal.
        if (mNumOfWayPoints == 0)
        {
            Debug.Log("Raptor is trying to pick a waypoint, but has no waypoints assigned");
            return;
        }
        
        
        
        //pick the next waypoint
        if (!mBehavior.pickRandomWaypoint)
        {
            // Wraps past the end of the list, including after the list has shrunk. With 3
            // waypoints the order is 0, 1, 2; then the counter is 3, so it resets and waypoint 0
            // is taken, leaving the counter at 1.
            if (mCurrentWaypoint > mNumOfWayPoints-1)
            {
                mCurrentWaypoint = 0;
                
                mCurrentWaypointNode = mBehavior.wayPointList[mCurrentWaypoint].WaypointNode;
                mCurrentWaypoint++;
                
            }
            else
            {
                mCurrentWaypointNode = mBehavior.wayPointList[mCurrentWaypoint].WaypointNode;
                mCurrentWaypoint++;
                
            }
        }
        else
        {
            int i = Random.Range(0, mNumOfWayPoints);
            // Rolls again until the pick differs from the last one; with a single waypoint the
            // loop is skipped and the same waypoint repeats.
            while (i == mCurrentWaypoint && mNumOfWayPoints > 1)
            {
                i = Random.Range(0, mNumOfWayPoints);
            }
            mCurrentWaypoint = i;
            mCurrentWaypointNode = mBehavior.wayPointList[mCurrentWaypoint].WaypointNode;
        }
        
        
        // Uses the MoveTo overload that takes a pathfinding node rather than a position.
        mMover.MoveTo(mCurrentWaypointNode);
    }
}




public class RoamingState : AbstractState
{
    private PrototypeBehavior mBehavior;
    private AiMover mMover;
    private int mNumOfWayPoints;
    private int mCurrentWaypoint;
    private Pathfinder.WaypointNode mCurrentWaypointNode;
    
    
    public RoamingState(GameObject gameObject) : base(gameObject) 
    {
      mBehavior = mGameObject.GetComponent<PrototypeBehavior>();
      mMover    = mGameObject.GetComponent<AiMover>();
    }

    public override void EnterState()
    {
        // Waypoint handling works as in RoamingFastState, but at walking speed with walkCycle.
        mBehavior.CurrentSpeed = mBehavior.roamSpeed;
        mDinoAnimation["walkCycle"].speed = mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
        mDinoAnimation.CrossFade("walkCycle");
        mTail.ToggleTail(true);
        
        
        PickNextWaypoint();
        
        mMover.OnGoalReached += PickNextWaypoint;
    }
    
    public override void UpdateState()
    {
        // roamSpeed is written back every frame, so a speed change made elsewhere lasts at most
        // one frame in this state.
        mBehavior.CurrentSpeed = mBehavior.roamSpeed;
    }

    public override void EndState()
    {
        mTail.ToggleTail(false);
        mMover.Stop();
        mMover.OnGoalReached -= PickNextWaypoint;
    }

    /// <summary> picks the next waypoint and moves towards it </summary>
    void PickNextWaypoint()
    {
        mNumOfWayPoints = mBehavior.wayPointList.Length;
        
        
        if (mNumOfWayPoints == 0)
        {
            Debug.Log("Raptor is trying to pick a waypoint, but has no waypoints assigned");
            return;
        }
        
        
        
        //pick the next waypoint
        if (!mBehavior.pickRandomWaypoint)
        {
            if (mCurrentWaypoint > mNumOfWayPoints-1)
            {
                mCurrentWaypoint = 0;
                
                mCurrentWaypointNode = mBehavior.wayPointList[mCurrentWaypoint].WaypointNode;
                mCurrentWaypoint++;
                
            }
            else
            {
                mCurrentWaypointNode = mBehavior.wayPointList[mCurrentWaypoint].WaypointNode;
                mCurrentWaypoint++;
                
            }
        }
        else
        {
            int i = Random.Range(0, mNumOfWayPoints);
            while (i == mCurrentWaypoint && mNumOfWayPoints > 1)
            {
                i = Random.Range(0, mNumOfWayPoints);
            }
            mCurrentWaypoint = i;

            // A null entry leaves mCurrentWaypointNode at its previous node, so MoveTo goes to
            // that same target again.
            if(mBehavior.wayPointList[mCurrentWaypoint] != null)
            mCurrentWaypointNode = mBehavior.wayPointList[mCurrentWaypoint].WaypointNode;
        }
        
        
        mMover.MoveTo(mCurrentWaypointNode);
    }
}




/// <summary> used for the states associated with waiting inside a safe zone </summary>
public class SafeZoneWaitState : AbstractState
{
     
    public SafeZoneWaitState(GameObject gameObject) : base(gameObject) {}
    
     
    public override void EnterState()
    {
        // Only the taunt clip plays; this state neither moves the dino nor cleans anything up.
        mDinoAnimation.CrossFade("tauntPlayer");
    }
    
    public override void UpdateState()
    {
    }

    public override void EndState()
    {
    }
}




public class ScaredByFlareState : AbstractState
{
    /// <summary>
    /// False while reactFlare plays; once it is true, UpdateState decides every frame between
    /// backing away and waiting.
    /// </summary>
    private bool moveBack;
    /// <summary>
    /// Holds the last clip cross-faded by this state, so ChangeAnimation can skip repeat
    /// cross-fades that would restart the blend each frame.
    /// </summary>
    private string oldAnimation;
    
    public ScaredByFlareState(GameObject gameObject) : base(gameObject) {}

    public override void EnterState()
    {
        mDinoAnimation.CrossFade("reactFlare");
        oldAnimation = "reactFlare";
        mSoundManager.ScaredByFlare();
        mAiStateMachine.CurrentSpeed = mAiStateMachine.flareScareBackupSpeed;
        moveBack = false;
        // The walk clip is set to run in reverse for backing up; EndState sets it back to forward.
        mDinoAnimation["walkCycle"].speed = -1f * mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
    }
    
    public override void UpdateState()
    {
        // isPlaying turns false when reactFlare ends, which starts the back-off phase exactly
        // once.
        if(!mDinoAnimation.isPlaying && !moveBack)
        {
            mDinoAnimation.CrossFade("walkCycle");
            moveBack = true;
        }
        
        if(moveBack)
        {
            var targetNear = false;
            FlareItem nearestFlare = null;
        
            //find the nearest behind flare
            foreach(FlareItem f in mEnemyVariables.flares)
            {
                var nearestFlareDot = float.PositiveInfinity;
                var flareDir = f.transform.position - mGameObject.transform.position;
                float distanceToFlare = flareDir.magnitude;
            
                // A flare counts when it is closer than flareBackoffDistance and a positive dot
                // product places it in front of the dino, less than 90 degrees off its forward.
                if (distanceToFlare < mAiStateMachine.flareBackoffDistance && (Vector3.Dot(mGameObject.transform.forward , flareDir) > 0.0f) && distanceToFlare < nearestFlareDot)
                {
                    nearestFlare = f;
                
                    nearestFlareDot = distanceToFlare;
                }
            }

            //if found the nearest behind flare, move back away from it
            if (nearestFlare != null && !mAiMover.StuckInCorner)
            {
                ChangeAnimation("walkCycle");
                mAiMover.MoveBackwards();
                targetNear = true;
            }
        
            // With no qualifying flare, or when cornered, the dino stands still and plays
            // waitFlare.
            if (!targetNear || mAiMover.StuckInCorner)
            {
                ChangeAnimation("waitFlare");
                mAiMover.Stop();
            }
        }
    }

    public override void EndState ()
    {
        // Restores a positive walk speed, so later states that cross-fade walkCycle play it
        // forward.
        mDinoAnimation["walkCycle"].speed = mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
        mGameObject.GetComponent<AiMover>().Stop();
    }

    protected void ChangeAnimation(string newAnimation)
    {
        if(oldAnimation != newAnimation)
        {
            mDinoAnimation.CrossFade(newAnimation);
            oldAnimation = newAnimation;
        }
    }

   
}



public class TakeDamageState : AbstractState
{
    public TakeDamageState(GameObject gameObject) : base(gameObject) {}
    
    public override void EnterState() 
    {
        mSoundManager.TakeDamage();
        mDinoAnimation.CrossFade("call");
        // The roar is queued, so it plays after the call clip finishes.
        mDinoAnimation.CrossFadeQueued("roar");

        // Damage is applied once, on entry, before UpdateState first clears damageTaken.
        mGameObject.GetComponent<EnemyVariables>().enemyCurrentHealth -= mGameObject.GetComponent<EnemyVariables>().damageTaken;
    }

    public override void UpdateState ()
    {
        // Clearing damageTaken makes Transition.DamageTaken false from the first update on, so one
        // hit is only subtracted once.
        mGameObject.GetComponent<EnemyVariables>().ResetDamageTaken();
    }
}
