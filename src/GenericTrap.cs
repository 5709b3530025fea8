/*
 * Base for traps. It holds activation time, cooldown, damage, stun, perks and element, which are
 * read from the unit's stat group the first time the connector is accessed. If overrideTrapValues
 * has already been called, those values are kept and the stats are not read. The character
 * controller is looked up once on first access and cached.
 */
using UnityEngine;

public class GenericTrap : MonoBehaviour
{
    protected GameUnitConnector _connector;
    [HideInInspector]
    protected CharacterController _trapController;

    public float activationTime;
    public float resetCooldown;
    public int damage;
    public int stun;
    public string perksToApply;
    public int element;

    [HideInInspector]
    public string[] hittableTags;

    /// <summary>
    /// Stays -1 unless the stat group is read, so overridden traps never get a phase from stats.
    /// </summary>
    protected int trapPhase = -1;
    private bool overriddenValues;

    public GameUnitConnector connector
    {
        get
        {
            checkAndInitConnector();
            return _connector;
        }
    }
    /// <summary>
    /// Lazy setup that runs only while _connector is null. Reading the connector property triggers
    /// it, so the public fields hold inspector values until then.
    /// </summary>
    protected void checkAndInitConnector()
    {
        if(_connector == null)
        {
            _connector = GetComponent<GameUnitConnector>();
            // Either call order keeps the overrides. If the override ran first, the stats are
            // skipped here; if it ran later, its assignments replace the loaded values.
            if(!overriddenValues && _connector != null)
            {
                TorletraStatGroup myStats = _connector[7];
                activationTime = myStats[185].asFloat;
                resetCooldown = myStats[187].asFloat;
                // Damage scales with the unit's tier. For example, a stat of 2.5 at tier 3 gives
                // 7.5, which rounds to 8.
                damage = Mathf.RoundToInt(myStats[188].asFloat * _connector.gameUnit.tier);
                stun = Mathf.RoundToInt(myStats[189].asFloat);
                perksToApply = myStats[190].asString;
                element = myStats[119].asInt;
        
                trapPhase = myStats[186].asInt;
            }            
        }
    }
    public CharacterController trapController
    {
        get
        {
            if(_trapController == null)
            {
                _trapController = GetComponent<CharacterController>();
            }
            return _trapController;
        }
    }

    public void overrideTrapValues(float _activationTimeOverride, float _resetCooldownOverride, int _damageOverride, int _stunOverride, string _perksToApplyOverride, int _elementOverride)
    {
        // Set before the values so a later first connector access won't overwrite them with stat
        // values.
        overriddenValues = true;
        activationTime = _activationTimeOverride;
        resetCooldown = _resetCooldownOverride;
        damage = _damageOverride;
        stun = _stunOverride;
        perksToApply = _perksToApplyOverride;
        element = _elementOverride;
    }
    /// <summary>
    /// Does nothing here; subclasses that support being triggered by another dealer override it.
    /// </summary>
    public virtual void externalTriggerTrap(CharacterController trueDealer)
    {
    }
}
