/*
 * Plain data record pairing a material name with sliding and snowball factors.
 */
using UnityEngine;

public class LOSMaterial {
	
	public string name;
	public float	sliding;
	public float	snowball;
	
	public LOSMaterial(string _name, float _sliding, float _snowball){
		name = _name;
		sliding = _sliding;
		snowball = _snowball;
	}
	
}
