/*
 * Drives an item and stat tooltip panel with two mutually exclusive modes: showing one mode hides
 * the other. The same per-frame keep-alive applies as for the other inspectors: a frame with no
 * show call ends with both modes hidden in LateUpdate. Item mode shows every child object. The
 * usable-item block appears only when the item has an active action, and it is then filled by
 * fillUsableItemStats from the item's equipped properties and the owner character's stats. Static
 * helpers turn numbers into rating letters and sprite names.
 */
using UnityEngine;

public class SCMInspectorGui : MonoBehaviour
{

    private CharacterController ownerController;

    public UIWidget noDamageLine2;
    public UIWidget baseLine2;
    public UILabel statsInfoLabel;
    public UITexture itemIcon;
    public UILabel itemName;
    public UILabel itemStats;
    public UILabel itemPerks;
    public UILabel itemDescription;
    public UILabel itemTier;
    public GameObject usableItemInfo;
    public UISprite actionSpeedRating;
    public UISprite stunPowerRating;
    public UISprite damageTypeIcon;
    public UILabel totalDamageLabel;
    public UILabel baseDamageLabel;
    public UILabel manaCostLabel;
    public UILabel skillNameLabel;
    public UILabel damageMultiplierLabel;
    private bool isInspectorBeingUsed;

    public void LateUpdate()
    {
        if (!this.isInspectorBeingUsed)
        {
            this.toggleStatInspector(false);
            this.toggleItemInspector(false);
        }
        this.isInspectorBeingUsed = false;
    }
    public void toggleStatInspector(bool show, string name = "", string info = "")
    {
        if (show)
        {
            this.toggleItemInspector(false);
            this.isInspectorBeingUsed = true;
            this.itemName.text = name;
            // itemName is shared with item mode, which tints it by rarity, so stat mode resets it
            // to white.
            this.itemName.color = Color.white;
        }
        // Assigned even when hiding; the default empty info clears the label.
        this.statsInfoLabel.text = info;
        this.statsInfoLabel.gameObject.SetActive(show);
        this.itemName.gameObject.SetActive(show);
    }
    public void toggleItemInspector(bool show, PlayerController character = null, GuiGameUnit ggu = null)
    {
        if (show)
        {
            this.toggleStatInspector(false);
            this.isInspectorBeingUsed = true;
        }
        // The owner is kept across calls. fillUsableItemStats reads it, so a character must have
        // been passed at least once before a usable item is shown.
        if (character != null)
        {
            this.ownerController = character;
        }
        GameUnitConnector itemConnector = null;
        foreach (Transform t in this.GetComponentInChildren<Transform>())
        {
            if (t != base.transform)
            {
                // Only while showing: ggu must then be non-null, because its connector supplies
                // the action check and later the stats.
                if (t.gameObject == usableItemInfo && show)
                {
                    itemConnector = ggu.gameUnit.connector;
                    // An item without an active action keeps the usable block hidden and skips the
                    // generic SetActive below.
                    if (itemConnector[prop.EQUIPPED][ItemProperty.ITEM_ACTIVE_ACTION].asString.IsNullOrEmpty())
                    {
                        t.gameObject.SetActive(false);
                        continue;
                    }
                }
                t.gameObject.SetActive(show);
            }
        }
        // itemConnector is only set when the usable block was reached while showing, so the stats
        // are filled only for an item that has an action.
        if (show && itemConnector != null)
        {
            this.fillUsableItemStats(itemConnector);
        }
    }

    public void setItemInspector(GuiGameUnit ggu)
    {
        this.itemIcon.mainTexture = ggu.GetComponent<UITexture>().mainTexture;
        GameUnitConnector c = ggu.gameUnit.connector;

        Color baseColor = LootSystem.getRarityColor(c);
        // The composite name is followed by spacing, the [salame] token and the sell price
        // formatted by NumberPrefixCorrector.
        this.itemName.text = LootSystem.getCompositeItemName(c) + "      [salame] " + NumberPrefixCorrector.fixValue(LootSystem.itemSellPrice(c));
        // Forced opaque so the rarity color is fully visible on both the name and the tier label.
        baseColor.a = 1.0f;
        this.itemName.color = baseColor;

        this.itemStats.text = LootSystem.getCompositeItemStats(c);
        string itemSet = LootSystem.getItemSetInfo(c);
        // The three-space separator is used only when set info exists, so perks do not start with
        // stray spaces.
        string separator = itemSet.IsNullOrEmpty() ? string.Empty : "   ";
        this.itemPerks.text = itemSet + separator + LootSystem.getCompositeItemPerks(c);

        string itemDescKey = c[prop.CATALOG_ITEM][ItemProperty.BASE_ITEM_NAME].asString + "_Description" ?? "DESC";
        this.itemDescription.text = CatalogManager.Self[itemDescKey];
        this.itemTier.text = c.gameUnit.tier.ToString();
        this.itemTier.color = baseColor;
        // Refreshes the action stats only when the usable block is currently active, which
        // toggleItemInspector decides.
        if (this.usableItemInfo.activeSelf)
        {
            this.fillUsableItemStats(c);
        }
    }

    private void fillUsableItemStats(GameUnitConnector guc)
    {
        // Cooldown and stun durations become letter sprites. For example, a cooldown of 0.25 gives
        // "B" and the sprite "rank_B_generic".
        this.actionSpeedRating.spriteName = getOtherRatingSprite(getRatingLetter(guc[prop.EQUIPPED][ItemProperty.ITEM_COOLDOWN_DURATION].asFloat, RatingLetterTypes.Cooldown));
        this.stunPowerRating.spriteName = getOtherRatingSprite(getRatingLetter(guc[prop.EQUIPPED][ItemProperty.ITEM_HIT_STUN_DURATION].asFloat, RatingLetterTypes.Stun));
        string s = guc[prop.EQUIPPED][ItemProperty.ITEM_ACTIVE_SKILL_NAME].asString;
        if (s.IsNullOrEmpty())
        {
            this.skillNameLabel.text = CatalogManager.Self["Action_" + guc[prop.EQUIPPED][ItemProperty.ITEM_ACTIVE_ACTION].asString];
        }
        else
        {
            this.skillNameLabel.text = CatalogManager.Self[s];
        }
        // The item's mana cost is scaled by the character's mana-cost stat and rounded. For
        // example, 20 × 0.9 = 18, shown in blue markup.
        this.manaCostLabel.text = "[5A90FF]" + Mathf.RoundToInt((float)guc[prop.EQUIPPED][ItemProperty.ITEM_MANA_COST].asInt * this.ownerController.connector[prop.CHARACTER_STATS][ConstantStats.CHARACTER_MANA_COST].asFloat).ToString() + "[-]";
        int dmg = guc[prop.EQUIPPED][ItemProperty.ITEM_DAMAGE_BASE].asInt;
        // Zero base damage switches to the no-damage layout with placeholder values and the NONE
        // rank sprite.
        if (dmg == 0)
        {
            this.noDamageLine2.gameObject.SetActive(true);
            this.baseLine2.gameObject.SetActive(false);
            this.baseDamageLabel.text = "0";
            this.totalDamageLabel.text = "0";
            this.damageMultiplierLabel.text = "100%";
            this.damageTypeIcon.spriteName = "rank_NONE_generic";
        }
        else
        {
            this.noDamageLine2.gameObject.SetActive(false);
            this.baseLine2.gameObject.SetActive(true);
            this.damageTypeIcon.spriteName = DamageReceiver.damageNameFromElement(guc[prop.EQUIPPED][ItemProperty.ITEM_DAMAGE_TYPE].asInt) + "Damage";
            this.baseDamageLabel.text = dmg.ToString();
            this.damageMultiplierLabel.text = ownerController.combatPower.ToString("0") + "%";
            this.totalDamageLabel.text = getItemFinalDamage(guc, ownerController).ToString();
        }
    }

    public static int getItemFinalDamage(GameUnitConnector itemConnector, CharacterController character)
    {
        // Final damage is base damage scaled by combatPower as a percentage. For example, 40 × 125
        // × 0.01 = 50.
        return Mathf.RoundToInt((float)(itemConnector[prop.EQUIPPED][ItemProperty.ITEM_DAMAGE_BASE].asInt * character.combatPower * 0.01f));
    }

    public static string getOtherRatingSprite(string rating)
    {
        return "rank_" + rating + "_generic";
    }

    /// <summary>
    /// Damage, Stun and AoE use strict greater-than thresholds, so higher is better and a value on
    /// a boundary falls to the lower letter (stun 100 gives "B"). Cooldown uses inclusive
    /// less-or-equal thresholds, so lower is better and it never yields NONE: 0.5 gives "D" and
    /// 0.51 gives "E".
    /// </summary>
    public static string getRatingLetter(float amount, RatingLetterTypes type)
    {
        switch(type)
        {
            case RatingLetterTypes.Damage:
                if (amount > 0.4f)
                {
                    return "S";
                }
                else if (amount > 0.3f)
                {
                    return "A";
                }
                else if (amount > 0.2f)
                {
                    return "B";
                }
                else if (amount > 0.1f)
                {
                    return "C";
                }
                else if (amount > 0f)
                {
                    return "D";
                }
                else
                {
                    return "NONE";
                }
            case RatingLetterTypes.Stun:
                if (amount > 180)
                {
                    return "S";
                }
                else if (amount > 100)
                {
                    return "A";
                }
                else if (amount > 34)
                {
                    return "B";
                }
                else if (amount > 19)
                {
                    return "C";
                }
                else if (amount > 9)
                {
                    return "D";
                }
                else if (amount > 4)
                {
                    return "E";
                }
                else
                {
                    return "NONE";
                }
            case RatingLetterTypes.Cooldown:
                if (amount <= 0.1f)
                {
                    return "S";
                }
                else if (amount <= 0.2f)
                {
                    return "A";
                }
                else if (amount <= 0.3f)
                {
                    return "B";
                }
                else if (amount <= 0.4f)
                {
                    return "C";
                }
                else if (amount <= 0.5f)
                {
                    return "D";
                }
                else
                {
                    return "E";
                }
            case RatingLetterTypes.AoE:
                if (amount > 8)
                {
                    return "S";
                }
                else if (amount > 4)
                {
                    return "A";
                }
                else if (amount > 2)
                {
                    return "B";
                }
                else if (amount > 0)
                {
                    return "C";
                }
                else
                {
                    return "NONE";
                }
            default:
                return "NONE";
        }
    }

    public enum RatingLetterTypes {
        Damage,
        Stun,
        Cooldown,
        AoE
	}
}
