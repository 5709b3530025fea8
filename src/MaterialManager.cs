/*
 * Lazily created singleton holding a fixed table of six LOSMaterial entries, looked up by casting
 * an LOSMaterialType to int.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialManager {

	protected static MaterialManager _self;

	protected Dictionary<int, LOSMaterial> materials;

	public static MaterialManager Self{
		get {
			if( _self == null )
			{
				_self = new MaterialManager();
			}
			return _self;
		}
	}

		
	public MaterialManager(){
			
		materials = new Dictionary<int, LOSMaterial>();
		materials[0] = new LOSMaterial("prison",1,0);
		materials[1] = new LOSMaterial("temple",1,0);
		materials[2] = new LOSMaterial("trench",0.3f,0.05f);
		materials[3] = new LOSMaterial("submarine",1,0);
		materials[4] = new LOSMaterial("genericWall",1,0);
		materials[5] = new LOSMaterial("fullSlide",float.PositiveInfinity,0.3f);
			
	}
		
	public LOSMaterial getMaterial(LOSMaterialType type){
		// The enum is cast to its integer value and only keys 0 to 5 exist, so any other value
		// makes the indexer throw KeyNotFoundException.
		return materials[(int)type];
	}

}
