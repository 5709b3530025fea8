/*
 * Moves the Elevator on the same GameObject according to the characters inside this trigger.
 * Colliders are resolved to their root object, and only roots with a CharacterController count.
 * Each newly tracked character sends the elevator to floorReached, and when the last one leaves it
 * returns to position zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElevatorTrigger : MonoBehaviour
{
    /// <summary>
    /// Only the values 1 to 4 move the elevator; any other value is ignored in enter.
    /// </summary>
    [Range(1,4)]
    public int floorReached;
    private Elevator elevator;

    List<CharacterController> objects = new List<CharacterController>();

    void OnTriggerEnter(Collider other)
    {
        var root = SceneManager.GetRootGameObject(other.transform);
        if (root != null)
        {
            var controller = root.GetComponent<CharacterController>();
            if (controller != null)
            {
                enter(controller);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
		var root = SceneManager.GetRootGameObject(other.transform);
		if (root != null)
		{
			var controller = root.GetComponent<CharacterController>();
			if (controller != null)
			{
				exit(controller);
			}
		}
    }

    public void enter(CharacterController obj)
    {
        // A character already tracked is ignored, so entering through a second collider does not
        // resend the move.
        if(!objects.Contains(obj))
        {
            objects.Add(obj);

            switch (floorReached)
            {
                case 1:
                {
                    elevator.positionOne(null);
                } break;
                case 2:
                {
                    elevator.positionTwo(null);
                }break;
                case 3:
                {
                    elevator.positionThree(null);
                }break;
                case 4:
                {
                    elevator.positionFour(null);
                }break;
                default:
                    break;

            }
        }
    }

    public void exit(CharacterController obj)
    {
        objects.Remove(obj);

        // Removing an untracked character does nothing, but the count check still runs, so such an
        // exit with nobody inside sends position zero again.
        if(objects.Count == 0)
        {
            elevator.positionZero(null);
        }
    }



    void Start()
    {
        elevator = GetComponent<Elevator>();
    }
}
