using UnityEngine;
/// <summary>
/// Abstract trigger class, has functionality for specifying which events it needs to be triggered:
/// - typeOfTrigger, has choices for 1 time events, or events that happen repeatedly.
/// </summary>
public class AbstractTrigger : MonoBehaviour {

	public enum TriggerType{
		Enter,
		Stay,
		Exit
	}

	public enum TriggerObjects{
		All,
		Player
	}
	
	public TriggerType typeOfTrigger;
	public TriggerObjects objectTrigger;

	/// <summary>
	/// The probability the trigger works, between 0.0f and 1.0f
	/// </summary>
	public float probabilityToTrigger;


	/// <summary>
	/// Triggers AFTER a set amount of x objects passed through the trigger
	/// </summary>
	public int activateAfter;

	
	private int mTriggerPassed;
	// Use this for initialization
	void Start () {
		mTriggerPassed = 0;
	}

	/// <summary>
	/// Function for subclasses to fill in
	/// </summary>
	/// <param name='trigger'>
	/// Trigger.
	/// </param>
	public virtual void DoOnTrigger(Collider trigger){

	}

	void OnTriggerEnter (Collider trigger) {

		// Only a collider whose object is tagged exactly "Player" passes; any other is ignored and
		// not counted.
		if(objectTrigger == TriggerObjects.Player && trigger.tag != "Player"){
			return;
		}

		// Counted before the chance test, so entries rejected by chance still count toward
		// activateAfter. Only Enter counts, and Stay and Exit depend on that count too.
		mTriggerPassed++;

		if(typeOfTrigger == TriggerType.Enter && testDoTrigger()){
			DoOnTrigger(trigger);
		}


	}

	void OnTriggerStay (Collider trigger) {

		if(objectTrigger == TriggerObjects.Player && trigger.tag != "Player"){
			return;
		}


		if(typeOfTrigger == TriggerType.Stay && testDoTrigger()){
			DoOnTrigger(trigger);
		}

	}


	void OnTriggerExit (Collider trigger) {

		if(objectTrigger == TriggerObjects.Player && trigger.tag != "Player"){
			return;
		}


		if(typeOfTrigger == TriggerType.Exit && testDoTrigger()){
			DoOnTrigger(trigger);
		}

	}






	private bool testDoTrigger(){
		// Random.Range over ints gives 0 to 99, so a probability of 0.25 passes 25 in 100. With
		// the current entry already counted, activateAfter 3 fires from the third entry on.
		return Random.Range(0, 100) < probabilityToTrigger * 100 && activateAfter <= mTriggerPassed;
	}
}
