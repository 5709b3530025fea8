using UnityEngine;

/// <summary>
/// Puts the player who activated the block (the lead player without a message) on an interaction
/// point, a unit of the scene, facing as it faces, and holds them there until
/// LEBDetachFromInteractionPoint.
/// </summary>
[System.Serializable]
public class LEBAttachToInteractionPoint : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("InteractionPoint", LEBlockPropertyType.PTGameUnit);
        addSocket("Attached", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit point = getPropertyGameUnit("InteractionPoint");
        GameUnit owner = ownerGameUnit;
        PlayerController player = owner != null ? owner.gameObject.GetComponent<PlayerController>() : null;
        if (point == null || player == null)
        {
            Debug.LogError("AttachToInteractionPoint: no player or point " + properties["InteractionPoint"].stringValue);
            return false;
        }

        Transform pointTransform = point.gameObject.transform;
        player.myTransform.position = pointTransform.position;
        player.myTransform.rotation = pointTransform.rotation;
        player.lockXp = true;
        player.lockXn = true;
        player.lockZp = true;
        player.lockZn = true;

        propagate("Attached", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "AttachToInteractionPoint: " + properties["InteractionPoint"].stringValue;
    }

    public override void reset(bool reinitialize)
    {
    }
}
