/*
 * Turns loot hashes and item names into spawned game units, and item stats into display text.
 * rollAndDropLoot resolves a drop preset or a single item name and passes each name to
 * spawnSpecificItem. spawnSpecificItem first strips an optional "#level" suffix into a post-spawn
 * callback that rolls affixes, then places the unit, pushes it and links spawned NPCs to their
 * owner. Affixes are added by addAffixToEquipment and finished by affixApplicationTermination.
 * Resource drops are split into coin or cookie denominations. Several methods return shared static
 * lists that the next call clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LootSystem
{
    /// <summary>
    /// Largest denomination; getResourcesToDrop starts here and divides by 10 on each pass, so the
    /// sizes used are 100, 10 and 1.
    /// </summary>
    private const int maxCoinSize = 100;
    private const int maxCookieSize = 100;

    private const string coinTypeString = "coin";
    private const string dogCookieTypeString = "dogCookie";

    /// <summary>
    /// Level-group stat index where addAffixToEquipment collects trait perk info strings, joined by
    /// commas.
    /// </summary>
    private const int traitPerkInfoStat = 113;

    /// <summary>
    /// Summed with the difficulty's loot weight modifier in getcalculatedLootWeights; the total
    /// decides the direction and size of the shift.
    /// </summary>
    public static List<float> externalLootWeightModifiers = new List<float>();

    /// <summary>
    /// Sell price is the item's level-group cost times the global sell percentage, rounded; for
    /// example 0.25 × 120 gives 30.
    /// </summary>
    public static int itemSellPrice(GameUnitConnector guc)
    {
        return Mathf.RoundToInt(GameOptions.Self.sellItemMoneyPercentage * guc[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.cost].asInt);
    }

    /// <summary>
    /// Shifts the weights of five tiers toward higher indices for a positive total modifier or
    /// lower ones for a negative total. The array needs at least five entries. Only indices 0 to 4
    /// are written, so any later slots come back as zero. A total of exactly zero returns the input
    /// array itself, not a copy.
    /// </summary>
    public static float[] getcalculatedLootWeights(float[] defaultWeights)
    {
        float lootWeightModifier = GameDifficulty.currentDifficulty.lootWeightModifier;
        for (int i = 0; i<externalLootWeightModifiers.Count; i++)
            lootWeightModifier += externalLootWeightModifiers[i];

        if (lootWeightModifier == 0)
        {
            return defaultWeights;
        }

        float[] calculatedLootWeights = new float[defaultWeights.Length];
        if (lootWeightModifier > 0)
        {
            //clamping
            lootWeightModifier = Mathf.Clamp01(lootWeightModifier);
            // With m clamped to [0,1], each tier keeps (1 − m) of its weight and receives m of the
            // tier below. Example: defaults [50,30,15,4,1] with m = 0.2 give [40, 34, 18, 6.2,
            // 1.6]. At m = 1 every weight moves up one slot and index 0 becomes 0.
            calculatedLootWeights[0] = defaultWeights[0] * (1 - lootWeightModifier);
            calculatedLootWeights[1] = defaultWeights[1] * (1 - lootWeightModifier) + defaultWeights[0] * lootWeightModifier;
            calculatedLootWeights[2] = defaultWeights[2] * (1 - lootWeightModifier) + defaultWeights[1] * lootWeightModifier;
            calculatedLootWeights[3] = defaultWeights[3] * (1 - lootWeightModifier) + defaultWeights[2] * lootWeightModifier;
            calculatedLootWeights[4] = defaultWeights[4] * (1 - lootWeightModifier) + defaultWeights[3] * lootWeightModifier;
        }
        else
        {
            //flipping sign
            lootWeightModifier = -lootWeightModifier;
            //clamping
            lootWeightModifier = Mathf.Clamp01(lootWeightModifier);
            // Mirror of the positive branch: after the sign flip and clamp, each tier keeps (1 −
            // m) and receives m of the tier above, so weight drifts toward index 0; the same
            // defaults with m = 0.2 give 46 at index 0.
            calculatedLootWeights[4] = defaultWeights[4] * (1 - lootWeightModifier);
            calculatedLootWeights[3] = defaultWeights[3] * (1 - lootWeightModifier) + defaultWeights[4] * lootWeightModifier;
            calculatedLootWeights[2] = defaultWeights[2] * (1 - lootWeightModifier) + defaultWeights[3] * lootWeightModifier;
            calculatedLootWeights[1] = defaultWeights[1] * (1 - lootWeightModifier) + defaultWeights[2] * lootWeightModifier;
            calculatedLootWeights[0] = defaultWeights[0] * (1 - lootWeightModifier) + defaultWeights[1] * lootWeightModifier;
        }
        return calculatedLootWeights;
    }

    public static float totalResourceDropModifier
    {
        get
        {
            float totalModifier = 0;
            int playersConsidered = 0;
            // Averages the looting-effectiveness stat over every playing player.
            foreach (GamePlayManager.PlayerEntity playerEntry in GamePlayManager.Self.playingPlayers)
            {
                float mod = playerEntry.playerController.connector[10000][Sartorias.Target.lootingEffectivness].asFloat;
                totalModifier += mod;
                playersConsidered++;
            }

            // The average is read as a percentage and floored at 0; players at 100 and 150 give
            // 125 × 0.01 = 1.25.
            return Mathf.Max(0, (totalModifier / playersConsidered) * 0.01f);
        }
    }

    public static float totalExperienceGainModifier
    {
        get
        {
            // Starts at 1 and adds each player's difference from 1, so bonuses stack additively:
            // modifiers 1.2 and 1.1 give 1 + 0.2 + 0.1 = 1.3, floored at 0.
            float totalModifier = 1;
            foreach (GamePlayManager.PlayerEntity playerEntry in GamePlayManager.Self.playingPlayers) 
            {
                float mod = playerEntry.playerController.connector[10000][Sartorias.Target.experienceGainModifier].asFloat;
                totalModifier += mod-1;
            }

            return Mathf.Max(0, totalModifier);
        }
    }

    /// <summary>
    /// Rolls a drop preset's names without spawning anything and passes -1 as the forced magic
    /// level. A name that is not a preset gives an empty list, and an empty argument gives null.
    /// </summary>
    public static List<string> rollLootNames(string lootHashOrItem, string zoneTags = "", int rollTier = 1)//for rolling loot bags and eggs
    {
        if (StringExt.IsNullOrEmpty(lootHashOrItem))
            return null;

        // The returned list is the static field itself, and the next call clears it, so callers
        // must copy any names they keep.
        rolledGuNames.Clear();

        if (LootSpawner.getDropPreset(lootHashOrItem))
            rolledGuNames = DropPreset.rollPreset(lootHashOrItem, rollTier, zoneTags, -1);

        return rolledGuNames;
    }

    private static List<string> returnResources = new List<string>();
    private static List<string> rolledGuNames = new List<string>();

    /// <summary>
    /// Splits a loot name of the form "name#level" and writes the bare name back through the ref
    /// parameter. It returns a callback to run on the spawned unit. A name without "#" stays
    /// unchanged and gives null, and a non-integer level makes int.Parse throw. For example
    /// "sword#2" becomes "sword" with a callback that adds a prefix and a suffix.
    /// </summary>
    public static SceneManager.PostSpawnGameUnitSetup magicEquipmentSetupExtraction(ref string lootName)//extract magiclevel and handle magic equipment
    {
        string[] splittedName = lootName.Split(new string[] { "#" }, StringSplitOptions.None);
        if (splittedName.Length == 1)
            return null;

        lootName = splittedName[0];
        // Each lambda captures magicLevel, so the parsed level reaches affixApplicationTermination
        // when the callback runs after spawning.
        int magicLevel = int.Parse(splittedName[1]);
        switch (magicLevel)
        {
            case 1:
                // Level 1 adds one affix, picked by a 50/50 roll between the slot's prefix table
                // and its suffix table.
                return (spawnedGu =>
                {
                    string targetSlot = spawnedGu.rpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.slot].asString;
                    string slotAndTagModifier = targetSlot;
                    // Item and offhand slots key the trait table by the slot plus the hit-action
                    // tag, such as "offhandSAME"; other tags and other slots use the slot alone.
                    switch (targetSlot)
                    {
                        case "item":
                        case "offhand":
                            switch (spawnedGu[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.hitActionTag].asString)
                            {
                                case "SAME":
                                    slotAndTagModifier += "SAME";
                                    break;
                                case "OPPOSITE":
                                    slotAndTagModifier += "OPPOSITE";
                                    break;
                            }
                            break;
                    }

                    EvilWRandom<AffixModifier>[] choices = new EvilWRandom<AffixModifier>[]{   BelsalorGameplay.currentPrefixesList[targetSlot],
                                                                                               BelsalorGameplay.currentSuffixesList[targetSlot],
                                                                                               BelsalorGameplay.currentTraitsList[slotAndTagModifier]   };

                    EvilWRandom<int> stackChoice = new EvilWRandom<int>();
                    // Two equal weights make the roll give 0 for the prefix table or 1 for the
                    // suffix table.
                    stackChoice.addElement(0, 0.5f, false);
                    stackChoice.addElement(1, 0.5f, false);

                    addAffixToEquipment(choices[stackChoice.extractElement()].extractElement(), spawnedGu.rpgUnit);
                    // Runs after the affix is added, so the magic-level cost multiplier also
                    // scales the affix's cost.
                    affixApplicationTermination(magicLevel, spawnedGu.rpgUnit, false);
                });
            case 2:
                // Level 2 adds one prefix and one suffix for the slot.
                return (spawnedGu =>
                {
                    string targetSlot = spawnedGu.rpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.slot].asString;
                    string slotAndTagModifier = targetSlot;
                    switch (targetSlot)
                    {
                        case "item":
                        case "offhand":
                            switch (spawnedGu[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.hitActionTag].asString)
                            {
                                case "SAME":
                                    slotAndTagModifier += "SAME";
                                    break;
                                case "OPPOSITE":
                                    slotAndTagModifier += "OPPOSITE";
                                    break;
                            }
                            break;
                    }

                    addAffixToEquipment(BelsalorGameplay.currentPrefixesList[targetSlot].extractElement(), spawnedGu.rpgUnit);
                    addAffixToEquipment(BelsalorGameplay.currentSuffixesList[targetSlot].extractElement(), spawnedGu.rpgUnit);
                    affixApplicationTermination(magicLevel, spawnedGu.rpgUnit, false);
                });
            case 3:
                // Level 3 adds a prefix, a suffix and a trait keyed by slot and hit-action tag.
                return (spawnedGu =>
                {
                    string targetSlot = spawnedGu.rpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.slot].asString;
                    string slotAndTagModifier = targetSlot;
                    switch (targetSlot)
                    {
                        case "item":
                        case "offhand":
                            switch (spawnedGu[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.hitActionTag].asString)
                            {
                                case "SAME":
                                    slotAndTagModifier += "SAME";
                                    break;
                                case "OPPOSITE":
                                    slotAndTagModifier += "OPPOSITE";
                                    break;
                            }
                            break;
                    }
                    addAffixToEquipment(BelsalorGameplay.currentPrefixesList[targetSlot].extractElement(), spawnedGu.rpgUnit);
                    addAffixToEquipment(BelsalorGameplay.currentSuffixesList[targetSlot].extractElement(), spawnedGu.rpgUnit);
                    addAffixToEquipment(BelsalorGameplay.currentTraitsList[slotAndTagModifier].extractElement(), spawnedGu.rpgUnit);
                    affixApplicationTermination(magicLevel, spawnedGu.rpgUnit, false);
                });
            default:
                // Any other level, 0 and 4 included, adds no affixes but still records the level
                // and applies its cost multiplier.
                return (spawnedGu =>
                {
                    affixApplicationTermination(magicLevel, spawnedGu.rpgUnit, true);
                });
        }
    }

    /// <summary>
    /// Restores affixes saved by name onto a loaded item. A non-empty name is added again only if
    /// the affix is known, allows the item's slot and exists at the given tier. Otherwise the
    /// matching sysReplacer affix takes its place, so that position stays filled. Termination runs
    /// even when all three names are empty.
    /// </summary>
    public static void rebuildAffixesOnLoadedRpgUnit(RPGUnit equipmentRpgUnit, int tier, int magicLevel, string prefix, string suffix, string trait)
    {
        TorletraStatGroup objectStats = equipmentRpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.objectStats];
        if (!StringExt.IsNullOrEmpty(prefix))
        {
            AffixModifier pm;
            if (GameUnitCategorizer.allAffixModifiers.TryGetValue(prefix, out pm))
            {
                if (pm.allowsSlot(objectStats[Sartorias.Item.slot].asString) && pm.existsAtTier(tier))
                {
                    addAffixToEquipment(pm, equipmentRpgUnit);
                }
                else
                {
                    addAffixToEquipment(GameUnitCategorizer.allAffixModifiers["sysReplacerPrefix"], equipmentRpgUnit);
                }
            }
            else
            {
                addAffixToEquipment(GameUnitCategorizer.allAffixModifiers["sysReplacerPrefix"], equipmentRpgUnit);
            }
        }
        if (!StringExt.IsNullOrEmpty(suffix))
        {
            AffixModifier sm;
            if (GameUnitCategorizer.allAffixModifiers.TryGetValue(suffix, out sm))
            {
                if (sm.allowsSlot(objectStats[Sartorias.Item.slot].asString) && sm.existsAtTier(tier))
                {
                    addAffixToEquipment(sm, equipmentRpgUnit);
                }
                else
                {
                    addAffixToEquipment(GameUnitCategorizer.allAffixModifiers["sysReplacerSuffix"], equipmentRpgUnit);
                }
            }
            else
            {
                addAffixToEquipment(GameUnitCategorizer.allAffixModifiers["sysReplacerSuffix"], equipmentRpgUnit);
            }
        }
        if (!StringExt.IsNullOrEmpty(trait))
        {
            AffixModifier tm;
            if (GameUnitCategorizer.allAffixModifiers.TryGetValue(trait, out tm))
            {
                // Traits must also allow the item's hit-action tag, the same tag that decides the
                // trait table key when traits are rolled.
                if (tm.allowsSlot(objectStats[Sartorias.Item.slot].asString) && GameUnitCategorizer.allAffixModifiers[trait].allowsActionHitTag(equipmentRpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.hitActionTag].asString) && tm.existsAtTier(tier))
                {
                    addAffixToEquipment(tm, equipmentRpgUnit);
                }
                else
                {
                    addAffixToEquipment(GameUnitCategorizer.allAffixModifiers["sysReplacerTrait"], equipmentRpgUnit);
                }
            }
            else
            {
                addAffixToEquipment(GameUnitCategorizer.allAffixModifiers["sysReplacerTrait"], equipmentRpgUnit);
            }
        }

        affixApplicationTermination(magicLevel, equipmentRpgUnit, false);
    }

    /// <summary>
    /// Last step after the affixes: it records the magic level, scales the cost, flags the changed
    /// stats and recalculates perks. It must come after every addAffixToEquipment call so the
    /// multiplier covers affix costs too. For example, base 100 plus an affix cost of 20 with
    /// multiplier 1.5 ends at 180. The multiplier array is indexed by magicLevel and needs an entry
    /// for every level used.
    /// </summary>
    private static void affixApplicationTermination(int magicLevel, RPGUnit equipmentRpgUnit, bool noAffixesApplied)
    {
        TorletraStatGroup levelStats = equipmentRpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.level];
        equipmentRpgUnit.magicLevel = magicLevel;
        levelStats[Sartorias.Target.cost].asFloat *= GameOptions.Self.itemMagicLevelCostMultiplier[magicLevel];

        // Name, perk lists and cost are flagged to override their defaults only when affixes were
        // added.
        if (!noAffixesApplied)
        {
            TorletraStatGroup objectStats = equipmentRpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.objectStats];
            objectStats[Sartorias.Item.name].overwriteDefault = true;
            levelStats[Sartorias.Target.perkList].overwriteDefault = true;
            objectStats[Sartorias.Item.perkList].overwriteDefault = true;
            objectStats[Sartorias.Target.perkList].overwriteDefault = true;
            levelStats[Sartorias.Target.cost].overwriteDefault = true;
        }
        // Perks are recalculated last so they see the final perk list and cost.
        equipmentRpgUnit.recalcPerks(true);
    }

    /// <summary>
    /// Adds one rolled affix. Its perk key is the affix name followed by the item's loot tier; for
    /// example "Sharp" at tier 3 gives "Sharp3". The key is appended to the level perk list and the
    /// name is stored as the item's prefix, suffix or trait. The perk's level cost is then added to
    /// the item's cost.
    /// </summary>
    private static void addAffixToEquipment(AffixModifier rolledAffix, RPGUnit equipmentRpgUnit)
    {
        TorletraStatGroup objectStats = equipmentRpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.objectStats];
        TorletraStatGroup levelStats = equipmentRpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.level];
        string lootTierString = levelStats[Sartorias.Target.lootTier].asInt.ToString();
        string affixcakeString = rolledAffix.name + lootTierString;

        levelStats[Sartorias.Target.perkList].asString += "," + affixcakeString;

        switch (rolledAffix.type)
        {
            case AffixModifier.AffixTypes.Prefix:
                equipmentRpgUnit.prefix = rolledAffix.name;
                break;
            case AffixModifier.AffixTypes.Suffix:
                equipmentRpgUnit.suffix = rolledAffix.name;
                break;
            case AffixModifier.AffixTypes.Trait:
                // Traits also copy their perk info for traitPerkInfoStat, joined by commas with
                // earlier entries, so several traits add up.
                string perkInfo = PerkFactory.getPerkInfoString(affixcakeString, (int)GameUnit.StatGroupIndicesEnum.actions, traitPerkInfoStat);
                if (!StringExt.IsNullOrEmpty(perkInfo))
                {
                    if (StringExt.IsNullOrEmpty(levelStats[traitPerkInfoStat].asString))
                        levelStats[traitPerkInfoStat].asString = perkInfo;
                    else
                        levelStats[traitPerkInfoStat].asString += "," + perkInfo;
                    levelStats[traitPerkInfoStat].overwriteDefault = true;
                }
                equipmentRpgUnit.trait = rolledAffix.name;
                break;
        }

        // Each affix raises the cost before affixApplicationTermination multiplies the total.
        levelStats[Sartorias.Target.cost].asFloat += PerkFactory.getPerkInfoFloat(affixcakeString, (int)GameUnit.StatGroupIndicesEnum.level, Sartorias.Target.cost);
    }

    /// <summary>
    /// Builds the localized display name from catalog entries in the order the current language
    /// asks for. The orders are "prefix name suffix" with spaces, prefix, suffix and name joined
    /// with no spaces, or "name suffix (prefix)". Empty prefix or suffix parts are left out, and
    /// any other compositing type returns an empty string.
    /// </summary>
    public static string getCompositeItemName(GameUnitConnector guc)
    {
        string itemTextEntry = string.Empty;
        string prefix = guc.gameUnit.prefix;
        string suffix = guc.gameUnit.suffix;

        switch (CatalogManager.currentLanguageCompositing)
        {
            case CatalogManager.AdjectiveCompositingType.PREFIX_NAME_SUFFIX:
                if (!StringExt.IsNullOrEmpty(prefix))
                    itemTextEntry += CatalogManager.Self["PREFIX_" + prefix] + " ";
                itemTextEntry += CatalogManager.Self[guc[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.name].asString];
                if (!StringExt.IsNullOrEmpty(suffix))
                    itemTextEntry += " " + CatalogManager.Self["SUFFIX_" + suffix];
                break;
            case CatalogManager.AdjectiveCompositingType.PREFIX_SUFFIX_NAME:
                if (!StringExt.IsNullOrEmpty(prefix))
                    itemTextEntry += CatalogManager.Self["PREFIX_" + prefix];
                if (!StringExt.IsNullOrEmpty(suffix))
                    itemTextEntry += CatalogManager.Self["SUFFIX_" + suffix];
                itemTextEntry += CatalogManager.Self[guc[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.name].asString];
                break;
            case CatalogManager.AdjectiveCompositingType.NAME_SUFFIX_pPREFIXp:
                itemTextEntry += CatalogManager.Self[guc[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.name].asString];
                if (!StringExt.IsNullOrEmpty(suffix))
                    itemTextEntry += " " + CatalogManager.Self["SUFFIX_" + suffix];
                if (!StringExt.IsNullOrEmpty(prefix))
                    itemTextEntry += " (" + CatalogManager.Self["PREFIX_" + prefix] + ")";
                break;
        }

        return itemTextEntry;
    }

    /// <summary>
    /// Lists the base stats and then the prefix and suffix stats as colored name and value pairs.
    /// Entries have the form "key#value", and one without "#" would throw on index 1. Affix stats
    /// are looked up by affix name plus the unit's tier, and shortNames adds "_Short" to the
    /// catalog key.
    /// </summary>
    public static string getCompositeItemStats(GameUnitConnector guc, bool shortNames = false, bool separateLines = false)
    {
        string lootTier = guc.gameUnit.tier.ToString();
        string prefix = guc.gameUnit.prefix;
        string suffix = guc.gameUnit.suffix;
        string itemTextEntry = string.Empty;
        bool newLineLogic = true;

        string[] baseStats = guc[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.perkList].asString.Split(new string[] { "," }, StringSplitOptions.None);
        string mihPerks = string.Empty;
        if (!StringExt.IsNullOrEmpty(prefix))
            mihPerks += PerkFactory.getPerkInfoString(prefix + lootTier, (int)GameUnit.StatGroupIndicesEnum.objectStats, Sartorias.Item.perkList);
        if (!StringExt.IsNullOrEmpty(suffix))
        {
            if (!StringExt.IsNullOrEmpty(mihPerks))
                mihPerks += ",";
            mihPerks += PerkFactory.getPerkInfoString(suffix + lootTier, (int)GameUnit.StatGroupIndicesEnum.objectStats, Sartorias.Item.perkList);
        }
        string[] mihStats = mihPerks.Split(new string[] { "," }, StringSplitOptions.None);

        int totalExtractions = 0;
        // Splitting an empty string gives one empty entry, so an empty first entry means no affix
        // stats are counted.
        if (StringExt.IsNullOrEmpty(mihStats[0]))
            totalExtractions = baseStats.Length;
        else
            totalExtractions = baseStats.Length + mihStats.Length;

        for (int i = 0; i < totalExtractions; i++)
        {
            string[] targetStats;
            string color;
            int adjIndex = i;
            // Indices past the base stats go on into the affix stats, which use a second color.
            if (adjIndex < baseStats.Length)
            {
                targetStats = baseStats;
                color = "FFFFFF";

            }
            else
            {
                targetStats = mihStats;
                color = "FFF449";
                adjIndex -= baseStats.Length;
            }

            // The first empty entry ends the list.
            if (StringExt.IsNullOrEmpty(targetStats[adjIndex]))
                break;

            // Inline layout breaks the line once, at the halfway index; with 5 entries the break
            // comes before index 3, the ceiling of 2.5.
            if (!separateLines && (i >= Mathf.CeilToInt(totalExtractions * 0.5f)) && newLineLogic)
            {
                itemTextEntry += "\n";
                newLineLogic = false;
            }

            string[] splitPerkInfo = targetStats[adjIndex].Split(new string[] { "#" }, StringSplitOptions.None);
            itemTextEntry += "[" + color + "]" + CatalogManager.Self[splitPerkInfo[0] + (shortNames ? "_Short" : string.Empty)] + "[-] [A0DF41]" + splitPerkInfo[1] + "[-]";

            // Separators go only between entries, as a newline or three spaces.
            if (i != totalExtractions - 1)
            {
                if (separateLines)
                    itemTextEntry += "\n";
                else
                    itemTextEntry += "   ";
            }
        }

        return itemTextEntry;
    }

    /// <summary>
    /// setName holds "name#count". The method returns the localized set name in upper case with the
    /// second token in parentheses, or null when the item has no set. A value without "#" would
    /// throw.
    /// </summary>
    public static string getItemSetInfo(GameUnitConnector guc)
    {
        string setInfo = guc[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.setName].asString;
        if (StringExt.IsNullOrEmpty(setInfo))
            return null;
        string[] setInfoTokens = setInfo.Split(new string[] { "#" }, StringSplitOptions.None);

        return "[41A62A]" + CatalogManager.Self[setInfoTokens[0] + "_SetInfo"].ToUpper() + " (" + setInfoTokens[1] + ")[-]";
    }

    /// <summary>
    /// Lists the inherent specials and then the trait, each localized and upper-cased inside its
    /// own color block. A special may take the form "x#key", and then only the part after the first
    /// "#" is looked up.
    /// </summary>
    public static string getCompositeItemPerks(GameUnitConnector guc, bool separateLines = false)
    {
        string itemTextEntry = string.Empty;

        string[] inherentPerks = guc[(int)GameUnit.StatGroupIndicesEnum.objectStats][Sartorias.Item.specials].asString.Split(new string[] { "," }, StringSplitOptions.None);
        if (!StringExt.IsNullOrEmpty(inherentPerks[0]))
        {
            itemTextEntry += "[F29C73]";
            for (int i = 0; i < inherentPerks.Length; i++)
            {
                if (StringExt.IsNullOrEmpty(inherentPerks[i]))
                    break;

                string targetPerk = string.Empty;
                string[] tokenisedKey = inherentPerks[i].Split(new string[] { "#" }, StringSplitOptions.None);
                if (tokenisedKey.Length > 1)
                    targetPerk = tokenisedKey[1];
                else
                    targetPerk = tokenisedKey[0];

                itemTextEntry += CatalogManager.Self[targetPerk].ToUpper();
                if (i != inherentPerks.Length - 1)
                {
                    if (separateLines)
                        itemTextEntry += "\n";
                    else
                        itemTextEntry += "   ";
                }
            }
            itemTextEntry += "[-]";
        }

        // The trait follows any specials and is separated in the same way.
        if (!StringExt.IsNullOrEmpty(guc.gameUnit.trait))
        {
            if (!StringExt.IsNullOrEmpty(itemTextEntry))
            {
                if (separateLines)
                    itemTextEntry += "\n";
                else
                    itemTextEntry += "   ";
            }

            itemTextEntry += "[F26522]" + CatalogManager.Self["TRAIT_" + guc.gameUnit.trait].ToUpper() + "[-]";
        }

        return itemTextEntry;
    }

    /// <summary>
    /// Builds the usable-item block from the level stat group. It holds the action name with its
    /// mana cost, the damage only when attack power is nonzero, speed and stun rating sprites, and
    /// a closing [hrs] line. A non-empty attackTypeDesc is localized directly; otherwise the key is
    /// "Action_" plus the attack type.
    /// </summary>
    public static string getUsableItemStats(GameUnitConnector guc, CharacterController ownerController)
    {
        TorletraStatGroup objectStats = guc[(int)GameUnit.StatGroupIndicesEnum.level];
        string itemTextEntry = string.Empty;

        string action = objectStats[Sartorias.Item.attackTypeDesc].asString;
        if (StringExt.IsNullOrEmpty(action))
            action = CatalogManager.Self["Action_" + objectStats[Sartorias.Item.attackType].asString];
        else
            action = CatalogManager.Self[action];
        itemTextEntry += "[FFCC00]" + action + " ([-][5A90FF]" + objectStats[Sartorias.Item.manaCost].asInt.ToString() + "[-][maxMana][FFCC00])[-]";
        itemTextEntry += "\n";

        int attackPowerTemp = objectStats[Sartorias.Item.attackPower].asInt;
        if (attackPowerTemp != 0)
        {
            itemTextEntry += "[999999]" + CatalogManager.Self["ITEM_INSPECTOR_DAMAGE"] + "[-][FFFFFF] " + attackPowerTemp.ToString() + "[" + DamageReceiver.damageNameFromElement(objectStats[Sartorias.Item.elementType].asInt) + "Damage][-]" + "\n";
        }

        itemTextEntry += "[999999]" + CatalogManager.Self["ITEM_INSPECTOR_SPEED"] + "[" + SCMInspectorGui.getOtherRatingSprite(SCMInspectorGui.getRatingLetter(objectStats[Sartorias.Item.attackCooldown].asFloat, SCMInspectorGui.RatingLetterTypes.Cooldown)) + "]" + "\n";
        itemTextEntry += CatalogManager.Self["ITEM_INSPECTOR_STUN"] + "[" + SCMInspectorGui.getOtherRatingSprite(SCMInspectorGui.getRatingLetter(objectStats[Sartorias.Item.attackImpactMagnitude].asFloat, SCMInspectorGui.RatingLetterTypes.Stun)) + "][-]";

        itemTextEntry += "\n[hrs]\n";

        return itemTextEntry;
    }

    /// <summary>
    /// Both color lookups index GameOptions arrays by magic level, so those arrays need an entry
    /// for each level in use.
    /// </summary>
    public static Color getRarityColor(GameUnitConnector guc)
    {
        return GameOptions.Self.rarityColors[guc.gameUnit.magicLevel];
    }

    public static Color getRarityTextColor(GameUnitConnector guc)
    {
        return GameOptions.Self.rarityTextColors[guc.gameUnit.magicLevel];
    }

    /// <summary>
    /// Levels 0 to 4 map to names and any other level falls back to Gray.
    /// </summary>
    public static string getRarityColorName(GameUnitConnector guc)
    {
        switch (guc.gameUnit.magicLevel)
        {
            case 0:
                return "Gray";
            case 1:
                return "Green";
            case 2:
                return "Blue";
            case 3:
                return "Purple";
            case 4:
                return "Orange";
            default:
                return "Gray";
        }
    }

    /// <summary>
    /// Spawns one item or NPC by name near spawnPoint. The "#level" suffix is stripped first, so
    /// the lookup uses the bare name and the magic setup callback goes to addGameUnit. It logs and
    /// returns null when no unit is created.
    /// </summary>
    public static GameUnit spawnSpecificItem(string itemName, Vector3 spawnPoint, CharacterController spawnedNpcOwner, bool distributeSpawnInArea, bool applyRandomForce)
    {
        //extract and build magic equipment
        SceneManager.PostSpawnGameUnitSetup magicSetup = magicEquipmentSetupExtraction(ref itemName);

        //spawn item
        Vector3 randomSpawnPoint = CameraController.getValidSpawnPoint(spawnPoint, 0.05f, 0.05f, 20);
        // The spawn point is first jittered slightly by getValidSpawnPoint.
        GameUnit newGU = SceneManager.Self.addGameUnit(itemName, randomSpawnPoint, Quaternion.identity, magicSetup, true);
        if (newGU == null)
        {
            Debug.LogError("Loot Not Found: " + itemName);
            return null;
        }

        // This offset is subtracted from the final position, so the object's hook rather than its
        // origin sits at the spawn point; it stays zero when no hook is found.
        Vector3 verticalOffset = new Vector3();
        //vertical adjustment based on object
        ObjectController obj = newGU.gameObject.GetComponent<ObjectController>();
        // Units with ObjectController take the offset from spawnHook and are handled in three
        // groups: plain objects, characters and traps.
        if (obj != null)
        {
            if (obj.spawnHook != null)
                verticalOffset = obj.spawnHook.localPosition;

            CharacterPrefab characterPrefab = newGU.gameObject.GetComponent<CharacterPrefab>();
            AreaTrap areaTrap = newGU.gameObject.GetComponent<AreaTrap>();
            // Plain objects may pop out with a random sideways push of 2.5 to 3.5 and an upward
            // push of 1.5 to 2.2, and they spin only when Z rotation is not frozen. Objects with
            // ForziereBehaviour get a different spawn effect.
            if (characterPrefab == null && areaTrap == null)
            {
                if (applyRandomForce)
                {
                    Rigidbody rb = newGU.gameObject.GetComponent<Rigidbody>();
                    rb.isKinematic = false;//pop out

                    Vector2 directionSpread = UtilityMethods.getPointInsideThorus2D(2.5f, 3.5f);
                    rb.AddForce(directionSpread.x, UnityEngine.Random.Range(1.5f, 2.2f), directionSpread.y, ForceMode.VelocityChange);
                    if ((rb.constraints & RigidbodyConstraints.FreezeRotationZ) == 0)
                        rb.AddTorque(0, 0, UnityEngine.Random.Range(-3f, 3f), ForceMode.VelocityChange);
                }
                if (newGU.gameObject.GetComponent<ForziereBehaviour>() != null)
                {
                    SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/orangeBlaze", (newGU.gameObject.transform.position + new Vector3(0, 0.2f, 0.2f)), Quaternion.identity);
                  EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnGeneric", newGU.gameObject.transform.position);
                }
                else
                {
                    SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ground_dustpuff", (newGU.gameObject.transform.position + new Vector3(0, 0.2f, 0.2f)), Quaternion.identity);
                    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnGeneric", newGU.gameObject.transform.position);
                }
            }
            else if (characterPrefab != null)
            {
                // NPCs spawned by an owner get its friend-or-foe tag and join its children. When
                // the owner is a player they also get a fixed lifetime, and the owner is notified
                // last.
                if (spawnedNpcOwner != null)//This was instantiated from a spawner
                {
                    //tag setup - reworked with role in mind
                    DamageDealer.friendOrFoeTagSet(spawnedNpcOwner.connector.gameUnit, newGU, "SAME", null);

                    //AI
                    characterPrefab.myOwner = spawnedNpcOwner;
                    spawnedNpcOwner.ownedNpcChildren.Add(characterPrefab);

                    //extend player npc lifetime
                    if (spawnedNpcOwner.characterType == CharacterController.CharacterType.Player)
                    {
                        newGU.rpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.lifetimeBF].asFloat = 3f;
                        newGU.rpgUnit.objectStats[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.lifetime].asFloat = 4f;
                    }

                    //actions after spawn
                    spawnedNpcOwner.characterPrefab.spawnedNpcChild(newGU);
                }

                // When several units drop together, characters move to a valid point within a
                // wider radius around spawnPoint.
                if (distributeSpawnInArea)
                    newGU.gameObject.transform.position = CameraController.getValidSpawnPoint(spawnPoint, 1.2f, 1.0f, 20);
            }

            // AI resumes for every ObjectController unit, traps included.
            newGU.connector.resumeAi();
        }
        else
        {
            // Units without ObjectController take their offset from MoneyBehaviour when it is
            // present, and they pop harder: 3 to 4 sideways and 1.8 to 2.5 up.
            MoneyBehaviour money = newGU.gameObject.GetComponent<MoneyBehaviour>();
            if (money != null)
            {
                verticalOffset = new Vector3(0, money.verticalSpawnHook, 0);
            }
            if (applyRandomForce)
            {
                Rigidbody rb = newGU.gameObject.GetComponent<Rigidbody>();
                rb.isKinematic = false;//pop out
                Vector2 directionSpread = UtilityMethods.getPointInsideThorus2D(3f, 4f);
                rb.AddForce(directionSpread.x, UnityEngine.Random.Range(1.8f, 2.5f), directionSpread.y, ForceMode.VelocityChange);
            }

            if (newGU.connector != null)
                newGU.connector.resumeAi();
        }

        //adjustment body position
        newGU.gameObject.transform.position = newGU.gameObject.transform.position - verticalOffset;
        return newGU;
    }

    /// <summary>
    /// Shared result list for both rollAndDropLoot overloads; each call clears it, so an earlier
    /// result changes under its caller.
    /// </summary>
    private static List<GameUnit> spawnedGu = new List<GameUnit>();
    public static List<GameUnit> rollAndDropLoot(GameUnitConnector connector, CharacterController spawnedNpcOwner, int forceMagicLevel = -1, bool applyRandomForce = true)
    {
        // A null connector returns a new empty list instead of the shared one.
        if(connector == null)
        {
            Debug.LogError("Unable to drop: connector destroyed");
            return new List <GameUnit> ();
        }
        // Uses the unit's loot hash, position and tier and the active level's signature tag set.
        return rollAndDropLoot(connector[(int)GameUnit.StatGroupIndicesEnum.level][Sartorias.Target.lootHash].asString, connector.transform.position, spawnedNpcOwner, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, connector.gameUnit.tier, forceMagicLevel, applyRandomForce);
    }
    /// <summary>
    /// Empty input returns null. A drop preset is rolled into names and each name is spawned;
    /// characters are spread out when more than one name came up. Empty names are logged and
    /// skipped. Any other input is spawned as a single item name, including any "#level" suffix.
    /// </summary>
    public static List<GameUnit> rollAndDropLoot(string lootHashOrItem, Vector3 origin, CharacterController spawnedNpcOwner, string zoneTags = "", int rollTier = 1, int forceMagicLevel = -1, bool applyRandomForce = true)
    {
        if (StringExt.IsNullOrEmpty(lootHashOrItem))
            return null;

        spawnedGu.Clear();

        if (LootSpawner.getDropPreset(lootHashOrItem))
        {
            List<string> targetNames = DropPreset.rollPreset(lootHashOrItem, rollTier, zoneTags, forceMagicLevel);
            foreach (string targetName in targetNames)
            {
                if (StringExt.IsNullOrEmpty(targetName))
                {
                    Debug.LogError("OBJ NULL IN rollAndDropLoot");
                    continue;
                }
                GameUnit gunit = spawnSpecificItem(targetName, origin, spawnedNpcOwner, targetNames.Count > 1, applyRandomForce);
                if (gunit != null)
                    spawnedGu.Add(gunit);
            }
            return spawnedGu;
        }
        else//not a DP, must be a single item name
        {
            GameUnit gunit = spawnSpecificItem(lootHashOrItem, origin, spawnedNpcOwner, false, applyRandomForce);
            if (gunit != null)
                spawnedGu.Add(gunit);
            return spawnedGu;
        }
    }

    /// <summary>
    /// Amount = global multiplier × random factor in [1 − h, 1 + h] × multiplier ×
    /// totalResourceDropModifier, rounded. With a base of 40, a factor of 0.9 and a drop modifier
    /// of 1.25 this gives 45, which getResourcesToDrop turns into four 10s and five 1s.
    /// </summary>
    public static List<string> rollResource(int currentTier, ResourceType resource, float multiplier = 1f)
    {
        float _maxSize;
        if (resource == ResourceType.Coins)
            _maxSize = GameOptions.Self.coinDropGlobalMultiplier;
        else
            _maxSize = GameOptions.Self.cookieDropGlobalMultiplier;
        float modifiedSize = multiplier * (UnityEngine.Random.Range( (1- GameOptions.Self.halfRandomFactorInResourceDrop), (1 + GameOptions.Self.halfRandomFactorInResourceDrop) )) * totalResourceDropModifier;
        int resourceSizeRolled = Mathf.RoundToInt(_maxSize* modifiedSize);
        return getResourcesToDrop(resourceSizeRolled, resource);
    }

    /// <summary>
    /// Splits an amount into the denominations 100, 10 and 1, taking the largest first; 245 coins
    /// give two coin100, four coin10 and five coin1 names. Zero returns null. Otherwise it returns
    /// the shared list, which the next call clears.
    /// </summary>
    private static List<string> getResourcesToDrop(int amount, ResourceType resource)
    {
        if (amount == 0)
            return null;

        returnResources.Clear();

        string type;
        int sizeHierarchy = 0;
        if (resource == ResourceType.Coins)
        {
            sizeHierarchy = maxCoinSize;
            type = coinTypeString;
            while (amount != 0)
            {
                int sizeNum = Mathf.FloorToInt(amount / sizeHierarchy);
                for (int i = 0; i < sizeNum; i++)
                    returnResources.Add(type + sizeHierarchy.ToString() + "_" + UnityEngine.Random.Range(1, 4));
                amount = amount % sizeHierarchy;
                // Dividing by 10 reaches 1, and any amount modulo 1 is 0, which ends the loop.
                sizeHierarchy = sizeHierarchy / 10;
            }
        }
        else
        {
            sizeHierarchy = maxCookieSize;
            type = dogCookieTypeString;
            while (amount != 0)
            {
                int sizeNum = Mathf.FloorToInt(amount / sizeHierarchy);
                for (int i = 0; i < sizeNum; i++)
                    returnResources.Add(type + sizeHierarchy.ToString());
                amount = amount % sizeHierarchy;
                sizeHierarchy = sizeHierarchy / 10;
            }
        }
        return returnResources;
    }
}
