/*
 * Relays each named call to targetObject through SendMessage, unchanged.
 */
using UnityEngine;

public class AnimatorWrapper : MonoBehaviour
{
	public GameObject targetObject;

	private void animatorWrap(string wrappedMethod)
	{
		targetObject.SendMessage(wrappedMethod);
	}
}
