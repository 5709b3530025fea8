/*
 * Adds the yellow spiked aura to FlasherScript. The aura is active from Start until this component
 * is destroyed.
 */
using UnityEngine;

public class FlasherAuraScript : FlasherScript
{
	private void Start()
	{
		characterController.characterPrefab.yellowSpikedAura.SetActive(true);
	}

	private void OnDestroy()
	{
		characterController.characterPrefab.yellowSpikedAura.SetActive(false);
	}
}
