/*
 * Supplies the super action name and character id that the swap base uses.
 */
using UnityEngine;

public class AnnacosaSuperSwapScript : SuperSwapScript {

	public override void init(){
		newSuperName = "PlayerActionAnnacosaSuper";
		superCharacterId = "Annacosa";
	}

}
