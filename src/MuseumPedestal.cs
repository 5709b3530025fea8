/*
 * Shows one museum item on a pedestal. Start takes the item name from the unit's connector data
 * and strips the "museumPedestal_" prefix. Outside the editor, if the save marks that item
 * unlocked, it spawns a copy at itemSpawnPoint. myItemName gives the catalog name and description
 * for a filled pedestal, otherwise a placeholder entry.
 */
using System;
using UnityEngine;

[LogicEngineClass]
public class MuseumPedestal : MonoBehaviour
{
	public Transform itemSpawnPoint;

	private bool filledWithItem;

	private string _myItemName;

	[LogicEngineProperty]
	public string myItemName
	{
		get
		{
			if (this.filledWithItem)
			{
				return "[G][NT]" + CatalogManager.Self[this._myItemName] + " - " + CatalogManager.Self[this._myItemName + "_Description"];
			}
			return "[G][NS]" + CatalogManager.Self["..."];
		}
	}

	private void Start()
	{
		this._myItemName = base.GetComponent<GameUnitConnector>()[2][19].asString;
		this._myItemName = this._myItemName.Replace("museumPedestal_", string.Empty);
		if (EditorGui.singletonExists)
		{
			return;
		}
		if (!TorletraProfileSavegame.GetSavedBool(this._myItemName))
		{
			return;
		}
		this.filledWithItem = true;
		GameUnit gameUnit = SceneManager.Self.addGameUnit(this._myItemName + "1", this.itemSpawnPoint.position, Quaternion.identity, null, true);
		// The spawned unit gets its controller and collider disabled and a kinematic body, so it
		// stays in place on display.
		gameUnit.gameObject.GetComponent<ObjectController>().enabled = false;
		gameUnit.gameObject.GetComponent<Collider>().enabled = false;
		gameUnit.gameObject.GetComponent<Rigidbody>().isKinematic = true;
	}
}
