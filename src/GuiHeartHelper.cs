/*
 * Shows an energy value as a frame of the UV slider on the same object and compares it with the
 * previous value. Masks route increases and decreases to the max-energy hooks, and other hearts to
 * the energy hooks; all four hooks are empty.
 */
using UnityEngine;

public class GuiHeartHelper : MonoBehaviour {
	
	protected UITexture _myTexture;
	/// <summary>
	/// Fetched on first use and cached.
	/// </summary>
	public UITexture myTexture{
		get{
			if(_myTexture == null){
				_myTexture = GetComponent<UITexture>();
			}
			return _myTexture;
		}
	}
	
	protected UITextureUvSlider _slider;
	public UITextureUvSlider slider{
		get{
			if(_slider == null){
				_slider = GetComponent<UITextureUvSlider>();
			}
			return _slider;
		}
	}

	/// <summary>
	/// Starts at 0, so a first positive value counts as an increase.
	/// </summary>
	[HideInInspector]public int lastStatus;
	public bool isMask;
	
	/// <summary>
	/// For example, 3 after 5 triggers a decrease hook, and an equal value triggers neither hook.
	/// </summary>
	public void setEnergyValue(int ev){
		slider.setFrame(ev);
		if(isMask){
			if(ev > lastStatus){
				triggerMaxEnergyUp();
			}
			if(ev < lastStatus){
				triggerMaxEnergyDown();
			}
		}else{
			if(ev > lastStatus){
				triggerEnergyUp();
			}
			if(ev < lastStatus){
				triggerEnergyDown();
			}
		}
		lastStatus = ev;
	}

	public void triggerEnergyUp(){
		
	}

	public void triggerEnergyDown(){
		
	}

	public void triggerMaxEnergyUp(){
		
	}

	public void triggerMaxEnergyDown(){

	}
}
