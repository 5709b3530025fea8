/*
 * Sets the animator's blocking flag while this perk exists, and clears any pending hit trigger
 * both on start and on destroy.
 */
using UnityEngine;

public class BlockAnimScript : PerkScript {
	private void Start () {
		characterController.anim.ResetTrigger("hit");
		characterController.anim.SetBool("blocking",true);
	}

	private void OnDestroy () {
		characterController.anim.ResetTrigger("hit");
		characterController.anim.SetBool("blocking",false);
	}
	
}
