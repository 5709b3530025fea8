/*
 * Added to each button by the selector. It routes clicks, only while the selector allows the
 * mouse, and OnPressed messages back to the selector's select. Once it sees menuStateIsChanging it
 * stops routing, and nothing here turns it back on.
 */
using UnityEngine;

public class UISelectButtonWithKeysProbe : MonoBehaviour 
{
	public UISelectButtonWithKeys masterSelector;

	private bool buttonEnabled = true;

	void Update()
	{
		if(masterSelector.menuStateIsChanging)
		{
			buttonEnabled = false;
		}
	}

	void OnClick()
	{
		if(buttonEnabled && masterSelector.mouseAllowed)
		{
			masterSelector.select(gameObject);
		}
	}

    void OnPressed()
	{
		if(buttonEnabled)
		{
			masterSelector.select(gameObject);
		}
	}
}
