/*
 * Runs at most one colour-flash easing per GameObject and tracks it in flashingObjects.
 * flashToColor starts an eased colour change that writes each progress value into the chosen
 * renderer materials, UIWidget, Projector or TextMesh, and removes the entry when it completes. A
 * second flash on the same object returns null unless forceOverride removes the running one.
 * UtilityFlasherOnDestroy is attached so that a destroyed object cancels its flash.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FlasherUtility
{
	private static Dictionary<GameObject,Easing> flashingObjects = new Dictionary<GameObject, Easing>();

	//flash effects
	public enum FlashingElement 
	{ Renderer, TextMesh, UIWidget, Projector }
	
	public delegate void FlasherDel  ();
	
	public static Easing flashToColor ( GameObject myObject, Color originalColor, Color flashColor, float period, string animationCurve, FlashingElement flashingElement, bool forceOverride =  false, string easingTag = "" )
	{
		Easing notReusedEasing;
		if (flashingObjects.TryGetValue(myObject, out notReusedEasing)) {
			if (forceOverride) {
				EasingManager.removeEasing(notReusedEasing);
			} else {
				return null;
			}
		} else {
			// A null placeholder reserves the slot; the real easing replaces it below.
			flashingObjects.Add(myObject, null);
		}

		if (myObject.GetComponent<UtilityFlasherOnDestroy>() == null)
			myObject.AddComponent<UtilityFlasherOnDestroy>();

        Easing easing = flashingObjects[myObject];
		
		// An empty tag selects the easeColor overload that takes no tag.
		if (easingTag == string.Empty) 
		{	
			easing = Easing.easeColor (originalColor, flashColor, period, EasingType.CustomAnimationCurve, RenderTimerType.UnityUpdate);
		} 
		else 
		{	
			easing = Easing.easeColor (originalColor, flashColor, period, EasingType.CustomAnimationCurve, easingTag, RenderTimerType.UnityUpdate);
		}

		flashingObjects[myObject] = easing;

		//set other params
		easing.param = myObject;  
		easing.param2 = flashingElement;
		
		//customize easing			
		easing	.setAnimationCurveName(animationCurve)
				.setOnEasingProgressColor((es, val) =>
				{
					GameObject target = ((GameObject)es.param);	
					// Unity's overloaded null check also skips a target that was destroyed during
					// the flash.
					if (target!=null)
					{
						setObjectColors(target, (FlashingElement)es.param2, val);	
					}														
				})
				.setOnEasingComplete(es =>
				{
					GameObject target = ((GameObject)es.param);	
					flashingObjects.Remove(target);
				});
						
		return easing;
	}
		
	private static void setObjectColors (GameObject obj, FlashingElement flashingElement, Color colorValue) 
	{
		//set object material
		switch ( flashingElement ) 
		{
			case FlashingElement.Renderer:
			Material[] mats = (Material[])(obj.GetComponent<Renderer>().materials);
				for (int i = 0; i < mats.Length; i++) 
				{
					// Writes the tint colour when the material's shader has that property, and
					// otherwise falls back to the plain colour property.
					int propertyTintCOlorid = GameOptions.shaderPropertyId_TintColor;
					if ( mats[i].HasProperty( propertyTintCOlorid ) )
					{
						mats[i].SetColor( propertyTintCOlorid, colorValue );
					}
					else
					{
						mats[i].SetColor( GameOptions.shaderPropertyId_Color, colorValue );	
					}
				}
				break;
			case FlashingElement.UIWidget:
				obj.GetComponent<UIWidget> ().color = colorValue;				
				break;
			case FlashingElement.Projector:
				obj.GetComponent<Projector> ().material.SetColor (GameOptions.shaderPropertyId_Color, colorValue);
				break;
			case FlashingElement.TextMesh:
				obj.GetComponent<TextMesh> ().color = colorValue;
				break;
		}
	}	
		
	public static void removeFlashing ( GameObject myObject )
	{
		Easing notReusedEasing;
		if (!flashingObjects.TryGetValue(myObject, out notReusedEasing)) {
			return;
		}
		
		// Stops the easing before the entry is dropped, so no later colour writes reach the
		// object.
		EasingManager.removeEasing(notReusedEasing);
			
		flashingObjects.Remove(myObject);
	}

}
