using UnityEngine;

/// <summary>
/// Abstract state for EnemyState
/// </summary>
public abstract class AbstractState
{
    protected GameObject mGameObject;
    protected Vector3 mPos;
    protected GameObject mPlayerGO;
    protected Player mPlayer;
    protected EnemyVariables mEnemyVariables;
    protected Animation mDinoAnimation;
    protected EnemySoundManager mSoundManager;

    protected AiStateMachine mAiStateMachine;
    protected AiMover mAiMover;
    protected Tail mTail;

    /// <summary>
    /// Components are cached once here. An object tagged "Player" with a Player component must
    /// exist when a state is built. mPos is captured here and not refreshed.
    /// </summary>
    public AbstractState(GameObject gameObject)
    {
        mGameObject = gameObject;
        mPos = mGameObject.transform.position;
        mPlayerGO = GameObject.FindGameObjectWithTag("Player");
        mPlayer = mPlayerGO.GetComponent<Player>();
        mEnemyVariables = mGameObject.GetComponent<EnemyVariables>();
        mDinoAnimation = mGameObject.GetComponentInChildren<Animation>();
        mSoundManager = mGameObject.GetComponent<EnemySoundManager>();
        mAiStateMachine = mGameObject.GetComponent<AiStateMachine>();
        mAiMover = mGameObject.GetComponent<AiMover>();
        mTail = mGameObject.GetComponent<Tail>();
    }

    /// <summary>
    /// Empty function to be overloaded in child class.
    /// Called every frame.
    /// </summary>
    public virtual void UpdateState()
    {
    }

    /// <summary>
    /// Empty function to be overloaded in child class.
    /// Called each time a state has changed.
    /// </summary>
    public virtual void EnterState()
    {
    }

    /// <summary>
    /// Empty function to be overloaded in child class.
    /// Called just before a state changes to something else.
    /// </summary>
    public virtual void EndState()
    {
    }

    //Nice function to take damage with from state
    public void TakeDamage(int damage)
    {
        mEnemyVariables.TakeDamage(damage);
    }
}
