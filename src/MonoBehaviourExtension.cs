/*
 * Returns the component of type T on the same GameObject, adding one when none exists.
 */
using UnityEngine;

public static class MonobehaviourExtension
{
	public static T GetOrAddComponent<T>(this Component child) where T : Component
	{
		T t = child.GetComponent<T>();
		if (t == null)
		{
			t = child.gameObject.AddComponent<T>();
		}
		return t;
	}
}
