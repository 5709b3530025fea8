/*
 * Gives an equipment item its rarity sparkle effect, turns its action type name into a character
 * action instance, and adds or removes its perks on player characters. The sparkle is spawned on
 * enable and handed back to the scene manager on disable. Start marks the component ready and
 * calls OnEnable itself, because Unity runs OnEnable before Start. onLoadedWholeGameUnit restores
 * the RPG unit and its affixes after loading.
 */
using UnityEngine;

public class EquipmentBehaviour : MonoBehaviour
{
    private GameObject lightRay;
    private bool hasBeenEnabled;
    private GameUnitConnector _connector;
    /// <summary>
    /// The connector is looked up once and cached. A missing connector is logged and null is
    /// returned.
    /// </summary>
    private GameUnitConnector connector
    {
        get
        {
            if (_connector == null)
                _connector = GetComponent<GameUnitConnector>();

            if (_connector == null)
                Debug.LogError("NULL");
            return _connector;
        }
    }

    public CharacterPresetManager.Preset preset;

    private void Start()
    {
        hasBeenEnabled = true;
        OnEnable();
    }
    void OnEnable()
    {
        // Returns early until Start has run or while no SceneManager exists. After that, each
        // enable spawns a sparkle prefab named by the item's rarity colour, parented slightly in
        // front of the item at unit scale.
        if (SceneManager.Self == null || !hasBeenEnabled)
            return;

        lightRay = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Item_sparkling_" + LootSystem.getRarityColorName(connector), transform.position, Quaternion.identity).gameObject;
        lightRay.transform.parent = transform;
        lightRay.transform.localPosition = new Vector3(0, 0, 0.075f);
        lightRay.transform.localScale = Vector3.one;
    }
    private void OnDisable()
    {
        if (SceneManager.Self == null || lightRay == null)
            return;

        SceneManager.Self.NewRemoveGamePrefab(lightRay);
    }
    private void Update()
    {
        // Resets the effect to world identity rotation every frame, so it keeps a fixed
        // orientation however the item turns.
        if (lightRay != null)
            lightRay.transform.rotation = Quaternion.identity;
    }

    private string itemActionType
    {
        get
        {
            // getAction resolves the resulting name as a type.
            return "CharacterAction" + connector[GameUnit.Category.Item][GameUnit.Items.ItemActionType].asString; ;
        }
    }

    private string[] perks
    {
        get
        {
            string s = connector[GameUnit.Category.Item][GameUnit.Items.PerksToApply].asString;
            if (string.IsNullOrEmpty(s))
            {
                return new string[0];
            }
            // Empty entries are dropped, so "a,,b" yields two perks.
            string[] temp = s.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            return temp;
        }
    }

    public string itemSet
    {
        get
        {
            return connector[GameUnit.Category.Item][GameUnit.Items.ItemSet].asString;
        }
    }

    /// <summary>
    /// An unknown type name, a failed construction, or a type that is not a
    /// CharacterController.Action returns null instead of throwing. A created action is bound to
    /// this item's connector and its Item group.
    /// </summary>
    public CharacterController.Action getAction()
    {
        if (string.IsNullOrEmpty(itemActionType))
        {
            return null;
        }
        System.Type t = System.Type.GetType(itemActionType);
        if (t == null)
        {
            return null;
        }
        try
        {
            CharacterController.Action act = (CharacterController.Action)System.Activator.CreateInstance(t);

            if (connector != null)
            {
            act.itemConnector = connector;
            act.hasItemConnector = true;
                act.itemControllerFixedGroup = act.itemConnector[GameUnit.Category.Item];
            }
            else
            {
                act.itemConnector = null;
                act.hasItemConnector = false;
                act.itemControllerFixedGroup = null;
            }
            return act;
        }
        catch
        {
            return null;
        }
    }

    public void attachPerks(CharacterController character)
    {
        // Only player characters are affected. Attach and detach read the same perk list, so they
        // stay symmetric as long as the item data is unchanged.
        if (character.characterType != CharacterController.CharacterType.Player)
        {
            return;
        }
        foreach (string perk in perks)
        {
            character.connector.gameUnit.addPerk(perk, null); 
        }
    }

    public void detachPerks(CharacterController character)
    {
        if (character.characterType != CharacterController.CharacterType.Player)
        {
            return;
        }
        foreach (string perk in perks)
        {
            character.connector.gameUnit.removePerk(perk); 
        }
    }

    public void onLoadedWholeGameUnit()
    {
        // Every needed field is read before rpgUnit is touched. When no RPG unit is attached, one
        // is fetched by name and assigned, and the logic ID captured earlier is written back.
        // Affixes are then rebuilt from the saved tier, magic level, prefix, suffix and trait.
        GameUnitConnector cc = GetComponent<GameUnitConnector>();
        GameUnit gameUnit = cc.gameUnit;
        RPGUnit rpgu = gameUnit.rpgUnit;
        string logicId = gameUnit.gameUnitLogicID;
        string rpgUnitName = gameUnit.rpgUnitName;
        int tier = gameUnit.tier;
        string prefix = gameUnit.prefix;
        string suffix = gameUnit.suffix;
        string trait = gameUnit.trait;
        int magicLevel = gameUnit.magicLevel;

        if (rpgu == null)
        {
            rpgu = GameUnitFactory.getRPGUnit(rpgUnitName);
            gameUnit.rpgUnit = rpgu;
        }

        gameUnit.gameUnitLogicID = logicId;
        LootSystem.rebuildAffixesOnLoadedRpgUnit(rpgu, tier, magicLevel, prefix, suffix, trait);
    }

}
