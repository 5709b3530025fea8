/*
 * Switches a building between its broken and rebuilt parts from logic-engine actions, then
 * refreshes the 3D tile map's heightmap over the collider bounds of the part now shown. setBroken
 * and setRebuilt reset heightmapStatus and start Refresh. Refresh retries once per frame until
 * RefreshHeightmap reports success. The "done" callback fires immediately, before the refresh
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[LogicEngineClass]
public class BuildingBehaviour : MonoBehaviour
{
	public GameObject brokenPart = null;
	public GameObject scaffoldPart = null;
	public GameObject rebuiltPart = null;

	/// <summary>
	/// Shared by the setters and Refresh; resetting it to false is what keeps a newly started
	/// refresh loop running.
	/// </summary>
	bool heightmapStatus = false;

	[LogicEngineMethod(null, new string[] { "done" })]
	public void setBroken(LEBCallMethod.MessageCallback callback)
	{
		rebuiltPart.gameObject.SetActive(false);
		brokenPart.gameObject.SetActive(true);
		heightmapStatus = false;
		Bounds b = DaldaDexObjectExtensions.CalculateColliderBounds( brokenPart, false );
		StartCoroutine( Refresh(b) );
		callback("done");
	}
	
	[LogicEngineMethod(null, new string[] { "done" })]
	public void setRebuilt(LEBCallMethod.MessageCallback callback)
	{
		brokenPart.gameObject.SetActive(false);
		rebuiltPart.gameObject.SetActive(true);
		heightmapStatus = false;
		Bounds b = DaldaDexObjectExtensions.CalculateColliderBounds( rebuiltPart, false );
		StartCoroutine( Refresh(b) );
		callback("done");
	}
	
	[LogicEngineMethod(null, new string[] { "done" })]
	public void enableScaffold(LEBCallMethod.MessageCallback callback)
	{
		// Only shows the scaffold; it does not hide the other parts or refresh the heightmap.
		scaffoldPart.gameObject.SetActive(true);
		callback("done");
	}

	private IEnumerator Refresh(Bounds b)
	{
		// The first attempt waits for the end of the current frame, after the part activation made
		// this frame.
		yield return new WaitForEndOfFrame();
		while (!heightmapStatus) 
		{
			heightmapStatus = TileMap3dManager.Self.RefreshHeightmap(b);
			yield return new WaitForEndOfFrame();
		}
	}
}
