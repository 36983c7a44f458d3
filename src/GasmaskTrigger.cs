/*
 * When triggered, toggles the player's gasmask only if its state differs from triggerType, so
 * repeated triggers leave it as requested.
 */
using UnityEngine;


public class GasmaskTrigger : AbstractTrigger {

	public enum gasmaskTriggerType{
		Equip,
		Unequip
	}
	public gasmaskTriggerType triggerType;
	private Player mPlayerScript;

	// Use this for initialization
	void Start () {

		mPlayerScript = GameObject.FindWithTag("Player").GetComponent<Player>();

	}

	public override void DoOnTrigger(Collider trigger){

		if(mPlayerScript.gasmaskEquipped && triggerType == gasmaskTriggerType.Unequip){
			mPlayerScript.ToggleGasmask();
		}

		if(!mPlayerScript.gasmaskEquipped && triggerType == gasmaskTriggerType.Equip){
			mPlayerScript.ToggleGasmask();
		}

	}

	void OnDrawGizmos () {
		Gizmos.color = new Color(75.0f/255.0f, 0.0f, 200.0f/255.0f);
		Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);

	}

}
