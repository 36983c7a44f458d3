/*
 * Runs one enemy's behaviour as a finite state machine. Start builds one AbstractState object per
 * State value, and each Update calls the current state's UpdateState. Callers request a change by
 * writing NextState. The next Update then ends the old state, enters the new one, resets
 * TimeInState and updates the new state in that same frame. The public fields are tuning values
 * read by other components, and subclasses override Start and Update to add their own setup and
 * transition rules.
 */
using UnityEngine;

public class AiStateMachine : MonoBehaviour 
{
	/// <summary>
	/// Each value doubles as an index into mStates, so the order here must match the slots filled
	/// in Start and the array size of 15.
	/// </summary>
	public enum State 
	{
		Idle,
		Roaming,
		RoamingFast,
		Hunt,
		HuntFast,
		Attack,
		TakeDamage,
		Dead,
		AwareOfPlayer,
		PounceScareRoam,
		PounceScareHunt,
		ScaredByFlare,
		RecoverFromFlare,
		SafeZoneWait,
		EatFlesh,
	}

	public State initialState;

	public float animationWalkSpeedFactor;
	public float animationRunSpeedFactor;

	public float huntSpeed;
	public float huntFastSpeed;
    public float huntMaxSpeed;
    public float huntSpeedIncreasePerSecond;
	public float roamSpeed;
	public float roamFastSpeed;
	public float rotationSpeed;
    public float eatFleshSpeed;
    public float flareScareBackupSpeed;
    public float attackBackupSpeed;
	public float lineOfSightTriggerDistance;
	public float audialTriggerDistance;
	public float smellTriggerDistance;
	public float fovAngle;

	public float flareRecoveryTime;
	public float flareBackoffDistance;
	public float attackBackoffTime;
	public float attackCooldown;

	public int attackDamage;
	public int enemyMaxHealth;
    public float pounceSpeed = 1.0f;

	public Waypoint[] wayPointList;	
	public bool pickRandomWaypoint = true;
	
	protected AbstractState[] mStates;
	protected Animation mAnimation;
	
	private State mCurrentState;
	private State mNextState;
	
	/// <summary>
	/// Set by Start and cleared by the first Update, so the initial state's EnterState runs on the
	/// first frame rather than during Start.
	/// </summary>
	private bool mFirstRun;

    public float CurrentSpeed
    {
        get;
        set;
    }

    public float pounceTime { get; set; }

	protected virtual void Start() 
	{
		mCurrentState = initialState;
		NextState = initialState;
		TimeInState = 0.0f;

        /* Get our animation component */
        mAnimation = GetComponentInChildren<Animation>();
   
        /* Build our list of AbstractState children */
        mStates = new AbstractState[15];

		/* Build our list of possible states */
        mStates[(int)State.Idle] = new IdleState(this.gameObject);
		mStates[(int)State.Roaming] = new RoamingState(this.gameObject);
		mStates[(int)State.RoamingFast] = new RoamingFastState(this.gameObject);
		mStates[(int)State.Hunt] = new HuntState(this.gameObject);
		mStates[(int)State.HuntFast] = new HuntFastState(this.gameObject);
		mStates[(int)State.Attack] = new AttackState(this.gameObject);
		mStates[(int)State.TakeDamage] = new TakeDamageState(this.gameObject);
		mStates[(int)State.Dead] = new DeadState(this.gameObject);
		mStates[(int)State.AwareOfPlayer] = new AwareOfPlayerState(this.gameObject);
		mStates[(int)State.PounceScareRoam] = new PounceScareState(this.gameObject);
		// The two pounce states get separate PounceScareState instances, so they share no instance
		// fields.
		mStates[(int)State.PounceScareHunt] = new PounceScareState(this.gameObject);
		mStates[(int)State.ScaredByFlare] = new ScaredByFlareState(this.gameObject);
		mStates[(int)State.RecoverFromFlare] = new RecoverFromFlareState(this.gameObject);
		mStates[(int)State.SafeZoneWait] = new SafeZoneWaitState(this.gameObject);
        mStates[(int)State.EatFlesh] = new EatFleshState(this.gameObject);

		mFirstRun = true;
	}
	
	protected virtual void Update() 
	{
		/* Call the first state */
		if (mFirstRun)
		{
			mFirstRun = false;
			mStates[(int)mCurrentState].EnterState();
		}

		/* Check for transition */
		bool transitionOccured = false;
		
		// Loops because a state's UpdateState may set NextState again, letting several transitions
		// chain within one frame; each newly entered state is updated at once.
		while (mNextState != mCurrentState)
		{
			changeState();
            mStates[(int)mCurrentState].UpdateState();
			transitionOccured = true;
		}
		
		// After a transition the current state was already updated inside the loop, so this branch
		// keeps it from being updated twice in one frame.
		if(!transitionOccured)
		{
			mStates[(int)mCurrentState].UpdateState();
		}
		
		/* Update our time in state */
		TimeInState += Time.deltaTime;
	}
	
	private void changeState() 
	{
		Debug.Log(("AI State Machine:: Changing state from " + mCurrentState.ToString() + " to " + mNextState.ToString() + ".\n"));
		/* End the previous state */
		mStates[(int)mCurrentState].EndState();
		
		/* Update our current state */
		mCurrentState = mNextState;
		// Reset here, then Update adds this frame's deltaTime, so a state entered this frame
		// begins its next frame with TimeInState equal to one deltaTime.
		TimeInState = 0.0f;

		/* Call the new state */
		mStates[(int)mCurrentState].EnterState();
	}

	/* Manager Properties */
	public State CurrentState 
	{
		get 
		{
			return mCurrentState;
		}
	}
	
	public State NextState
	{
		get 
		{
			return mNextState;
		}
		set 
		{
			mNextState = value;
		}
	}
	
	public float TimeInState
	{
		get;
		set;
	}
	
	/* Debug Methods */
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		
		// Draws the patrol route as a closed loop in the Scene view: each waypoint links to the
		// next, and the last links back to the first; null entries are skipped.
		if (wayPointList.Length > 1) 
		{
			for(int i = 0; i < wayPointList.Length-1;i++)
			{
				if(wayPointList[i] != null && wayPointList[i+1] != null)
				{
					Gizmos.DrawLine(wayPointList[i].transform.position,wayPointList[i+1].transform.position);
				}
			}
			
			if(wayPointList[wayPointList.Length-1] != null
			&& wayPointList[0] != null)
			{
				/* Join up the first and last points */
				Gizmos.DrawLine(wayPointList[wayPointList.Length-1].transform.position,wayPointList[0].transform.position);
			}
		}
		else if(wayPointList.Length == 1 && wayPointList[0] != null)
		{
			// With a single waypoint there is no loop, so the line runs from the enemy to that
			// point.
			Gizmos.DrawLine(transform.position,wayPointList[0].transform.position);
		}
	}
};
