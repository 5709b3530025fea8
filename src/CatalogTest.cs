/*
 * Draws the catalog manager's current error text on screen each GUI pass.
 */
using UnityEngine;

public class CatalogTest : MonoBehaviour 
{
	void OnGUI()
	{
		GUILayout.Label( CatalogManager.error );
	}
}
