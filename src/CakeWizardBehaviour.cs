/*
 * Logic-engine actions that swap a character between one dead mesh and a set of alive meshes.
 * setDead also plays a one-shot 3D impact sound at this position. Both actions continue the graph
 * with "propagate".
 */
using UnityEngine;

[LogicEngineClass]
public class CakeWizardBehaviour : MonoBehaviour
{
	public GameObject	deadMesh = null;
	public GameObject[] aliveMeshes = null;

	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void setDead(LEBCallMethod.MessageCallback callback)
	{
		for ( int i = 0; i < aliveMeshes.Length; ++i )
		{
			aliveMeshes[i].SetActive(false);
		}
		
		deadMesh.SetActive(true);

		EvilAudioManager.Self.PlaySFX3D("3DSOUND","impattoGeneric", transform.position, EvilAudioManager.LoopType.NoLoop );

		callback("propagate");
	}
	
	[LogicEngineMethod(null, new string[] { "propagate" })]
	public void setAlive(LEBCallMethod.MessageCallback callback)
	{
		deadMesh.SetActive(false);
		
		for ( int i = 0; i < aliveMeshes.Length; ++i )
		{
			aliveMeshes[i].SetActive(true);
		}
		
		callback("propagate");
	}
}
