/*
 * Exposes door-enemy actions to the logic engine. Each method sets an Animator trigger or changes
 * the CharacterPrefab, then calls back with "propagate", the single output its attribute declares.
 * Killing or opening the door turns off wall mode and the face renderer before the animation
 * plays. randomizeFirePoint changes the character's fire point, and the shield methods add or
 * remove an invincibility perk.
 */
using UnityEngine;

[LogicEngineClass]
public class DoorFightingBehaviour : MonoBehaviour
{
    private Animator anim;

    private CharacterPrefab charPref;
    public Renderer faceRenderer;
    public Transform[] firePoints;

    private void Start()
    {
        anim = GetComponent<Animator>();
        charPref = GetComponent<CharacterPrefab>();

        // A door with no parent starts with isTalking set to 0.
        if (transform.parent == null)
        {
            anim.SetFloat("isTalking", 0);
        }
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void shake(LEBCallMethod.MessageCallback callback)
    {
        anim.SetTrigger("Shake");
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void prolongedFire(LEBCallMethod.MessageCallback callback)
    {
        anim.SetTrigger("ProlongedFire");
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void singleAttack(LEBCallMethod.MessageCallback callback)
    {
        anim.SetTrigger("SingleAttack");
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void resetIdle(LEBCallMethod.MessageCallback callback)
    {
        anim.SetTrigger("resetAnimator");
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void killed(LEBCallMethod.MessageCallback callback)
    {
        charPref.setWallMode(false, true, true);
        faceRenderer.enabled = false;
        anim.SetTrigger("Kill");
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void opened(LEBCallMethod.MessageCallback callback)
    {
        charPref.setWallMode(false, true, true);
        faceRenderer.enabled = false;
        anim.SetTrigger("Open");
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void randomizeFirePoint(LEBCallMethod.MessageCallback callback)
    {
        // Replaces only the first bullet fire point with a random entry from firePoints;
        // Random.Range with ints excludes the upper bound, so every index can be picked.
        charPref.bulletFirePoints[0] = firePoints[Random.Range(0, firePoints.Length)];
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void enableShield(LEBCallMethod.MessageCallback callback)
    {
        // Applied with a null source; disableShield removes the same perk name.
        charPref.characterController.applyPerk("invincibleShieldDoor", null, true);
        callback("propagate", null);
    }

    [LogicEngineMethod(null, new[] { "propagate" })]
    public void disableShield(LEBCallMethod.MessageCallback callback)
    {
        charPref.characterController.removePerk("invincibleShieldDoor", null, false);
        callback("propagate", null);
    }
}
