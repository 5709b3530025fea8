/*
 * Holds a static flag and a static collider list shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MistColliderManager : MonoBehaviour
{
	public static bool showingColliders = false;

	private Collider myCollider;

	public static List<Collider> activeColliders = new List<Collider>();
}
