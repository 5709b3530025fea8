/*
 * Destroys its GameObject delay seconds after Start; zero means the end of the frame.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour
{
	public float delay = 0f;

	private void Start()
	{
		Destroy(gameObject, delay);
	}
}
