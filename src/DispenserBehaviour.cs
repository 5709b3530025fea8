/*
 * Registers its Animator with GamePlayManager and unregisters it on destroy; it sets the
 * "refilled" or "picked" trigger when the stand raises the matching item event.
 */
using UnityEngine;

public class DispenserBehaviour : MonoBehaviour
{
    public ObjectStandLockSlot objectStand;
    public Animator animator;

    void Start()
    {
		GamePlayManager.registerAnimator(animator);
        objectStand.itemRefilled += () => animator.SetTrigger("refilled");
        objectStand.itemPicked += () => animator.SetTrigger("picked");
    }

	void OnDestroy()
	{
		GamePlayManager.unregisterAnimator(animator);
	}

}
