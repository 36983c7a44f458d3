using UnityEngine;

/// <summary>
/// Object of type AbstractState.
/// In this state the enemy is dead.
/// </summary>
public class DeadState : AbstractState
{
    public DeadState(GameObject gameObject)
        : base(gameObject)
    {
        
    }

    /// <summary>
    /// Only plays the death animation. The state does nothing per frame.
    /// </summary>
    public override void EnterState()
    {
        mDinoAnimation.CrossFade("death");
    }
    public override void UpdateState()
    {
    }
}
