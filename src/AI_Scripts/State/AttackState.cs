using UnityEngine;

/// <summary>
/// Object of type AbstractState.
/// In this state the enemy will try to attack the player or kill it.
/// </summary>
public class AttackState : AbstractState
{
    //Copied from PrototypeBehaviour
    private bool moveBack;
    private float backoffTimer;
    private float mDealDamageTime;
    private float mDamageAnimInitTime;
    private bool mDealDamage;

    public AttackState(GameObject gameObject)
        : base(gameObject)
    {

    }

    /// <summary>
    /// Branches on player health. Above 1 it plays a normal attack and then backs off. Exactly 1
    /// plays the kill animation. Anything lower deactivates every object tagged "Enemy", this one
    /// included.
    /// </summary>
    public override void EnterState()
    {
        //Copied from PrototypeBehaviour
        mDamageAnimInitTime = 0;
        mDealDamageTime = 0;
        mDealDamage = false;

        moveBack = false;
        if (mPlayer.currentHealth > 1)
        {
            mDamageAnimInitTime = Time.time;
            mDinoAnimation.CrossFade("attack");
            mDealDamage = true;
            // Delay in seconds until damage lands: frame 14 at the clip's frame rate. Example: 30
            // fps gives about 0.47 s.
            mDealDamageTime = 14 / mDinoAnimation.GetClip("attack").frameRate;
            mAiStateMachine.CurrentSpeed = mAiStateMachine.attackBackupSpeed;
            // A negative speed plays walkCycle in reverse while backing off. EndState restores it.
            mDinoAnimation["walkCycle"].speed = -1 * mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
            backoffTimer = 0;
        }
        //less than one to check if more than one dino attack player
        else if (mPlayer.currentHealth == 1)
        {
            mDamageAnimInitTime = Time.time;
            Debug.Log("AttackState :: Final blow to player");
            mDinoAnimation.CrossFade("killPlayer");
            mDealDamage = true;
            // Frame 22 is timed with the attack clip's frame rate while killPlayer plays.
            mDealDamageTime = 22 / mDinoAnimation.GetClip("attack").frameRate;
        }
        //In case multiple dinos are attacking the player, disable the rest
        else
        {

            GameObject[] dinos = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (var dino in dinos)
            {
                dino.active = false;
            }
        }

    }

    // called when dino grab player - not used now
    private void eatPlayer()
    {
        mAiMover.Stop();
        //Eats the player (kills him/her)
        //player is eaten 
        Debug.Log("AttackState :: Dino eats you");
        mDinoAnimation.CrossFade("eatFromGround");
    }

    public override void UpdateState()
    {
        // Damage lands once, after the delay from the animation start. Clearing mDealDamage stops
        // it repeating.
        if (mDealDamage && Time.time > mDealDamageTime + mDamageAnimInitTime)
        {
            mSoundManager.Attack();
            mPlayer.TakeDamage(mGameObject.GetComponent<PrototypeBehavior>().attackDamage, Player.damageType.Dino);
            mDealDamageTime = 0;
            mDealDamage = false;
        }

        // Back-off starts only after the attack animation has finished.
        if (!mDealDamage && !mDinoAnimation.isPlaying && !moveBack)
        {
            mDinoAnimation.CrossFade("walkCycle");
            moveBack = true;
        }

        if (moveBack)
        {
            backoffTimer += Time.deltaTime;
            
            //In case we're stuck in a corner
            if (!mAiMover.StuckInCorner && backoffTimer < mAiStateMachine.attackBackoffTime)
            {
                mAiMover.MoveBackwards();
            }
            else
            {
                moveBack = false;
                mDinoAnimation.CrossFade("tauntPlayer");
                mAiMover.Stop();
            }
        }
    }

    public override void EndState()
    {
        // Positive speed plays walkCycle forward again after the reversed back-off.
        mDinoAnimation["walkCycle"].speed = mAiStateMachine.animationWalkSpeedFactor * mAiStateMachine.CurrentSpeed;
        mAiMover.Stop();
    }
}
