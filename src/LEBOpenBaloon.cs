/*
 * Opens a balloon GUI from one of three prefab names on the owning engine's transform, showing the
 * catalog text. After time seconds it closes and recycles the balloon and propagates.
 * getPropertyOptions supplies the prefab names an editor can choose from, and reset cancels the
 * pending timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// LEBOpenBaloon
/// </summary>
[System.Serializable]
public class LEBOpenBaloon : LEBlock
{
	[System.NonSerialized]
	private Easing easing;

	public override void setup()
	{
		addProperty("time", LEBlockPropertyType.PTFloat);
		addProperty("text", LEBlockPropertyType.PTCatalog);
		addProperty("prefab", LEBlockPropertyType.PTString);

		// output
		addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
	}

	public override string[] getPropertyOptions(string name)
	{
		if (name == "prefab")
		{
			// Loads every GameObject in the Baloons resources folder, keeps only their names, then
			// unloads unused assets.
			var prefabs = Resources.LoadAll<GameObject>("GuiPrefabs/Baloons");
			string[] psn = new string[prefabs.Length];
			for (int i = 0; i < prefabs.Length; i++)
			{
				psn[i] = prefabs[i].name;
			}
			Resources.UnloadUnusedAssets();
			return psn;
		}
		return null;
	}

	public override bool onActivate()
	{
		BaloonGui bg = null;

		// Any other prefab name leaves bg null, so the completion callback only propagates and has
		// no balloon to close.
		switch(this.getPropertyString("prefab"))
		{
			case "BaloonEmpty":
				bg = BaloonGui.createEmpty(parentState.parentGraph.myEngine.transform, this.getPropertyCatalog("text"), null);
			break;
			case "BaloonShop":
				bg = BaloonGui.createShop(parentState.parentGraph.myEngine.transform, this.getPropertyCatalog("text"), null);
			break;
			case "BaloonShopDouble":
                // The shop-double variant also receives the engine's CharacterController.
                bg = BaloonGui.createShopDouble(parentState.parentGraph.myEngine.transform, this.getPropertyCatalog("text"), parentState.parentGraph.myEngine.GetComponent<CharacterController>(), BaloonGui.BalloonOpeningType.Shop, null, null);
			break;
		}

		// The easing is stored so reset can remove it at once, which stops both the close and the
		// propagation.
		easing = Easing.easeFloat(0.0f, 1.0f, this.getPropertyFloat("time"), EasingType.Linear, RenderTimerType.UnityUpdate)
		.setOnEasingComplete(delegate(Easing es)
		{
			if (bg != null)
				bg.closeAndRecycle();
			this.propagate("Propagate");
		});

		return false;
	}

	public override string stringInfo ()
	{
		return "Open Baloon";
	}

	public override void reset(bool reinitialize)
	{
		if (easing != null)
			EasingManager.removeEasingImmediate(easing, false);

		easing = null;
	}
}
