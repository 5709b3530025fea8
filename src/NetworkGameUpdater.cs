/*
 * Drains NetworkGame's outgoing chunk queue once per frame from a sibling component.
 */
using UnityEngine;

public class NetworkGameUpdater : MonoBehaviour
{
    NetworkGame ng;

	void Start ()
    {
        ng = GetComponent<NetworkGame>();	
	}

    void Update()
    {
        ng.updateMessageQeueue();
    }
}
