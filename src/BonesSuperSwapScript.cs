/*
 * Supplies the super action name and character id that the swap base uses.
 */
using UnityEngine;

public class BonesSuperSwapScript : SuperSwapScript {

	public override void init(){
		newSuperName = "PlayerActionBonesSuper";
		superCharacterId = "Bones";
	}

}
