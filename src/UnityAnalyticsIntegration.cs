/*
 * Placeholder hooks: Start and the static playLevel accept calls and do nothing.
 */
using UnityEngine;

public class UnityAnalyticsIntegration : MonoBehaviour 
{
	void Start () 
	{
	}

	public static void playLevel(string name, int players)
	{
	}
}
