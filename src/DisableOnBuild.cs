/*
 * Deactivates its GameObject on Start; the object stays in the scene and can be reactivated.
 */
using UnityEngine;

public class DisableOnBuild : MonoBehaviour
{
	void Start()
	{
		this.gameObject.SetActive(false);
	}
}
