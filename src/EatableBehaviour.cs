/*
 * Supplies an item's feeding points, element and perks, reading them from the unit's property
 * groups through a GameUnitConnector that is looked up once and cached. After
 * overrideEatableValues is called, all three getters return the stored values instead, and no code
 * here clears that switch.
 */
using UnityEngine;

public class EatableBehaviour : MonoBehaviour
{
    private GameUnitConnector _connector;
    public GameUnitConnector connector
    {
        get
        {
            if (_connector == null)
            {
                _connector = GetComponent<GameUnitConnector>();
            }
            return _connector;
        }
    }

    public float feedingPoints
    {
        get
        {
            if (overriddenValues)
            {
                return feedingPointsOverride;
            }
            return connector[GameUnit.Category.CompoundItemProperties][GameUnit.ItemProperties.CompoundFeedingPoints].asFloat;
        }
    }

    public int element
    {
        get
        {
            if (overriddenValues)
            {
                return elementOverride;
            }
            return connector[GameUnit.Category.Item][GameUnit.Items.Element].asInt;
        }
    }

    public string perks
    {
        get
        {
            if (overriddenValues)
            {
                return perksToApplyOverride;
            }
            return connector[GameUnit.Category.CompoundItemProperties][GameUnit.ItemProperties.CompoundPerksToApply].asString;
        }
    }

    private int feedingPointsOverride;
    private string perksToApplyOverride;
    private int elementOverride;
    private bool overriddenValues;

    /// <summary>
    /// Switches all three getters to the given values at once. The integer feeding points are
    /// widened to float when read.
    /// </summary>
    public void overrideEatableValues(int _feedingPointsOverride, string _perksToApplyOverride, int _elementOverride)
    {
        overriddenValues = true;
        feedingPointsOverride = _feedingPointsOverride;
        perksToApplyOverride = _perksToApplyOverride;
        elementOverride = _elementOverride;
    }
}
