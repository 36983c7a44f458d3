/*
 * When waterMovement is on, moves this object up and down, reversing direction once it passes
 * maxHeight or minHeight. With raiseOnly, it stops for good the first time it passes maxHeight.
 */
using UnityEngine;

public class PuddleWaterLogics : MonoBehaviour {

	public bool waterMovement;
	public bool raiseOnly;
	public float raiseAmmount;
	public float movementSpeed;
	public float maxHeight;
	public float minHeight;

	private bool mGoUp;
	private bool mStop;
	private Vector3 mDir;


	// Use this for initialization
	void Start () {
		mGoUp = true;
		mStop = false;
		mDir = new Vector3(0.0f,transform.position.y,0.0f);
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(waterMovement && !mStop){
			if(transform.position.y > maxHeight){
				mGoUp = false;
				if(raiseOnly) mStop = true;
			}else if(transform.position.y < minHeight){
				mGoUp = true;
			}

			if(mGoUp){
				mDir.y = raiseAmmount;
			}else{
				mDir.y = -raiseAmmount;
			}

			// Lerping towards position plus the step moves it raiseAmmount * deltaTime *
			// movementSpeed per frame, about 0.033 at raise 1, speed 2 and 60 fps. Only y changes,
			// because x and z of mDir stay 0.
			transform.position = Vector3.Lerp(transform.position, mDir + transform.position, Time.deltaTime * movementSpeed);


		}
	
	}
}
