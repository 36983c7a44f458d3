/*
 * Gives walking a stop-start rhythm by alternating a moving phase of moveTime seconds with a
 * paused phase of stopTime seconds, slowing both the state machine's CurrentSpeed and the
 * walkCycle animation while paused.
 */
using UnityEngine;

public class JerkMovement : MonoBehaviour {
    public GameObject Model;
    private Animation mDinoAnimation;
    private AiStateMachine mAistateMachine;
    private bool stopped;
    private Vector3 stopPosition;
    private float speed;
    public float moveTime = 0.7f;
    public float stopTime = 0.2f;
    public float stopSpeed = 0.1f;
    /// <summary>
    /// Starts at one second, so the first pause comes after one second rather than after moveTime.
    /// </summary>
    private float timer = 1.0f;

	// Use this for initialization
	void Start () {

        mDinoAnimation = GetComponentInChildren<Animation>();
        mAistateMachine = GetComponent<AiStateMachine>();
	}
	
	// Update is called once per frame
	void Update () {
        if (stopped)
        {
            mDinoAnimation["walkCycle"].speed = stopSpeed;
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                mAistateMachine.CurrentSpeed = speed;
                timer = moveTime;
                stopped = false;
            }
        }
        else
        {
            mDinoAnimation["walkCycle"].speed = 1;
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                speed =  mAistateMachine.CurrentSpeed;
                // Saves the speed, then scales it: with CurrentSpeed 5 and stopSpeed 0.1 the enemy
                // moves at 0.5 during the pause, and resuming writes back 5, replacing anything
                // written to CurrentSpeed meanwhile.
                mAistateMachine.CurrentSpeed *= stopSpeed;
                timer = stopTime;
                stopped = true;
            }
        }
	}
}
