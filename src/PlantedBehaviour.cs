/*
 * Gives the logic engine three actions that replace the character's first bullet fire point with
 * the lower, base or top transform. Each action then fires the "propagate" output.
 */
using UnityEngine;

[LogicEngineClass]
public class PlantedBehaviour : MonoBehaviour {
	
	CharacterPrefab charPref;
	
	public Transform lowerFirePoint;
	public Transform baseFirePoint;
	public Transform topFirePoint;
	
	void Start()
	{
		// Cached here; the actions below use it, so they need Start to have run.
		charPref = GetComponent<CharacterPrefab>();
	}
	
	[LogicEngineMethod(null, new string[]{ "propagate" })]
	public void setTopFiringPoint(LEBCallMethod.MessageCallback callback)
	{
		charPref.bulletFirePoints[0] = topFirePoint;
		callback.Invoke("propagate", null);
	}
	
	
	[LogicEngineMethod(null, new string[]{ "propagate" })]
	public void setLowerFiringPoint(LEBCallMethod.MessageCallback callback)
	{
		charPref.bulletFirePoints[0] = lowerFirePoint;
		callback.Invoke("propagate", null);
	}
	
	
	[LogicEngineMethod(null, new string[]{ "propagate" })]
	public void setBaseFiringPoint(LEBCallMethod.MessageCallback callback)
	{
		charPref.bulletFirePoints[0] = baseFirePoint;
		callback.Invoke("propagate", null);
	}
}
