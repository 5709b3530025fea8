using UnityEngine;

/// <summary>
/// Moves the block's own unit, or Target when it is set, onto a placeholder of the scene (the units
/// registered in the "placeholder" group, by name), taking its position and rotation.
/// </summary>
[System.Serializable]
public class LEBMoveToPlaceholder : LEBlock
{
    public override void setup()
    {
        addProperty("Target", LEBlockPropertyType.PTGameUnit);
        addProperty("PlaceholderName", LEBlockPropertyType.PTString);
        addSocket("Done", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        GameUnitConnector placeholder = SceneManager.Self.getRegisteredGameUnit(getPropertyString("PlaceholderName"), "placeholder");
        if (placeholder == null)
        {
            Debug.LogError("placeholder not found: " + getPropertyString("PlaceholderName"));
            return false;
        }

        Transform target = parentState.parentGraph.myEngine.gameObject.transform;
        if (properties.ContainsKey("Target") && properties["Target"].stringValue != string.Empty)
        {
            GameUnit unit = getPropertyGameUnit("Target");
            if (unit == null)
            {
                Debug.LogError("GameUnit not found: " + properties["Target"].stringValue);
                return false;
            }
            target = unit.gameObject.transform;
        }

        target.position = placeholder.transform.position;
        target.rotation = placeholder.transform.rotation;

        propagate("Done", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "MoveToPlaceholder: " + getPropertyString("PlaceholderName");
    }

    public override void reset(bool reinitialize)
    {
    }
}
