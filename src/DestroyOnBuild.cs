/*
 * Destroys its whole GameObject as soon as Start runs, wherever it runs.
 */
using UnityEngine;

public class DestroyOnBuild : MonoBehaviour
{
	private void Start()
	{
		Destroy(this.gameObject);
	}
}
