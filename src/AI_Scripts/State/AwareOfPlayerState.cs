using UnityEngine;

/// <summary>
/// Object of type AbstractState.
/// In this state the enemy know about the player and is starting to rotate towards the player.
/// Then changes to AttackState
/// </summary>
public class AwareOfPlayerState : AbstractState
{
    public AwareOfPlayerState(GameObject gameObject)
        : base(gameObject)
    {
        
    }

    public override void EnterState()
    {
        mDinoAnimation.CrossFade("spotPlayer");
        mSoundManager.AwareOfPlayer();
    }

    /// <summary>
    /// Turns a fraction of the way toward the player each frame without moving.
    /// </summary>
    public override void UpdateState()
    {
        mGameObject.GetComponent<AiMover>().RotateTowards(mPlayerGO.transform.position);
    }
}
