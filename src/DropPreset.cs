/*
 * Builds named loot tables and rolls them into lists of spawn ids. prepareDropPreset creates a
 * preset, has the LootSpawner function registered for that name fill it through the addToPreset
 * helpers, and stores it in a static registry. rollPreset looks a preset up, building it on first
 * use, and then calls rollMe. rollMe walks the stored RollData entries in insertion order and
 * sends each one to rollResource, rollDrop or rollPack by its rollType. Equipment rarity comes
 * from lazily built static weight tables keyed by DropCutoffTypes, and the level is appended to
 * ids as "#n".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DropPreset
{
    /// <summary>
    /// Registry of built presets keyed by loot preset name, shared across the whole game and never
    /// emptied here.
    /// </summary>
    static Dictionary<string,DropPreset> presets = new Dictionary<string, DropPreset>();
    /// <summary>
    /// Scratch lists that hold whatever LootSystem.rollResource returned on the last call.
    /// </summary>
    static List<string> coinDrops = new List<string>();
    static List<string> cookieDrops = new List<string>();

    /// <summary>
    /// Entries rolled by rollMe, in the order they were added.
    /// </summary>
    List<RollData> rollsArchive ;
    /// <summary>
    /// Pack entries keyed by pack id, so repeated addPack calls with the same id extend one
    /// RollData instead of adding a new one.
    /// </summary>
    Dictionary<string, RollData> rollsCache;

    string roomSpecificTags;
    string lootPresetName;

    public DropPreset()
    {
        rollsArchive = new List<RollData>();
        rollsCache = new Dictionary<string, RollData>();
    }

    #region fastCreator

    /// <summary>
    /// Adds a resource roll that happens once per rollMe; a multiplier of 0 skips that resource.
    /// </summary>
    public void addToPreset_Resource(float coinsMultiplier, float cookiesMultiplier)
    {
        RollData rd = new RollData();
        rd.rollType = DropPreset.RollType.resource;
        rd.coinsDrop = coinsMultiplier;
        rd.cookiesDrop = cookiesMultiplier;
        rollsArchive.Add(rd);
    }

    /// <summary>
    /// Same as addToPreset_Resource, but rollMe runs it once per player beyond the first, so it
    /// never runs in a one-player game.
    /// </summary>
    public void addToPresetExtra_Resource(float coinsMultiplier, float cookiesMultiplier)
    {
        RollData rd = new RollData();
        rd.rollType = DropPreset.RollType.resource;
        rd.coinsDrop = coinsMultiplier;
        rd.cookiesDrop = cookiesMultiplier;
        rd.extraPlayer = true;
        rollsArchive.Add(rd);
    }

    /// <summary>
    /// Maps four packs onto the seven difficulty slots as 0, 1-2, 1-2, 3-4, 3-4, 5-6, 5-6.
    /// </summary>
    public static void addToPresetExtra_PackEven(DropPreset drop, string pkID, string p0Pack, string p1_2Pack, string p3_4Pack, string p5_6Pack)
    {
        addPack(drop, pkID, p0Pack, p1_2Pack, p1_2Pack, p3_4Pack, p3_4Pack, p5_6Pack, p5_6Pack);
    }

    /// <summary>
    /// Maps four packs onto the seven slots as 0-1, 0-1, 2-3, 2-3, 4-5, 4-5, 6.
    /// </summary>
    public static void addToPresetExtra_PackOdd(DropPreset drop, string pkID, string p0_1Pack, string p2_3Pack, string p4_5Pack, string p6Pack)
    {
        addPack(drop, pkID, p0_1Pack, p0_1Pack, p2_3Pack, p2_3Pack, p4_5Pack, p4_5Pack, p6Pack);
    }

    public static void addToPresetExtra_Pack7(DropPreset drop, string pkID, string p0Pack, string p1Pack, string p2Pack, string p3Pack, string p4Pack, string p5Pack, string p6Pack)
    {
        addPack(drop, pkID, p0Pack, p1Pack, p2Pack, p3Pack, p4Pack, p5Pack, p6Pack);
    }

    /// <summary>
    /// The Pack6 down to Pack1 helpers repeat their last argument to fill the remaining slots up to
    /// slot 6; Pack3, for example, puts p2Pack in slots 2 through 6.
    /// </summary>
    public static void addToPresetExtra_Pack6(DropPreset drop, string pkID, string p0Pack, string p1Pack, string p2Pack, string p3Pack, string p4Pack, string p5Pack)
    {
        addPack(drop, pkID, p0Pack, p1Pack, p2Pack, p3Pack, p4Pack, p5Pack, p5Pack);
    }

    public static void addToPresetExtra_Pack5(DropPreset drop, string pkID, string p0Pack, string p1Pack, string p2Pack, string p3Pack, string p4Pack)
    {
        addPack(drop, pkID, p0Pack, p1Pack, p2Pack, p3Pack, p4Pack, p4Pack, p4Pack);
    }

    public static void addToPresetExtra_Pack4(DropPreset drop, string pkID, string p0Pack, string p1Pack, string p2Pack, string p3Pack)
    {
        addPack(drop, pkID, p0Pack, p1Pack, p2Pack, p3Pack, p3Pack, p3Pack, p3Pack);
    }

    public static void addToPresetExtra_Pack3(DropPreset drop, string pkID, string p0Pack, string p1Pack, string p2Pack)
    {
        addPack(drop, pkID, p0Pack, p1Pack, p2Pack, p2Pack, p2Pack, p2Pack, p2Pack);
    }

    public static void addToPresetExtra_Pack2(DropPreset drop, string pkID, string p0Pack, string p1Pack)
    {
        addPack(drop, pkID, p0Pack, p1Pack, p1Pack, p1Pack, p1Pack, p1Pack, p1Pack);
    }

    public static void addToPresetExtra_Pack1(DropPreset drop, string pkID, string p0Pack)
    {
        addPack(drop, pkID, p0Pack, p0Pack, p0Pack, p0Pack, p0Pack, p0Pack, p0Pack);
    }

    /// <summary>
    /// The six wrappers below differ only in MergeMode and in whether the roll repeats per extra
    /// player.
    /// </summary>
    public void addToPreset_Replace(string taglist, string rolls, DropCutoffTypes rCutoff)
    {
        addToPreset(taglist, rolls, MergeMode.REPLACE, rCutoff);
    }

    public void addToPreset_And(string taglist, string rolls, DropCutoffTypes rCutoff)
    {
        addToPreset(taglist, rolls, MergeMode.AND, rCutoff);
    }

    public void addToPreset_Or(string taglist, string rolls, DropCutoffTypes rCutoff)
    {
        addToPreset(taglist, rolls, MergeMode.OR, rCutoff);
    }

    public void addToPresetExtra_Replace(string taglist, string rolls, DropCutoffTypes rCutoff)
    {
        addToPreset(taglist, rolls, MergeMode.REPLACE, rCutoff, true);
    }

    public void addToPresetExtra_And(string taglist, string rolls, DropCutoffTypes rCutoff)
    {
        addToPreset(taglist, rolls, MergeMode.AND, rCutoff, true);
    }

    public void addToPresetExtra_Or(string taglist, string rolls, DropCutoffTypes rCutoff)
    {
        addToPreset(taglist, rolls, MergeMode.OR, rCutoff, true);
    }
    #endregion

    /// <summary>
    /// pkID is "id" or "id|quantity". For example, "orcs|3" gives the id "orcs" and passes 3 as the
    /// second argument of addElement, the slot addToPreset uses for weight. A non-numeric quantity
    /// makes int.Parse throw.
    /// </summary>
    public static void addPack(DropPreset drop, string pkID, string p0Pack, string p1Pack,  string p2Pack, string p3Pack, string p4Pack, string p5Pack, string p6Pack)
    {
        // Records the preset name once in the categorizer's linear pack list.
        if(GameUnitCategorizer.linearPackPresets.Contains(drop.lootPresetName) == false)
            GameUnitCategorizer.linearPackPresets.Add(drop.lootPresetName);

        string[] pkIDs = pkID.Split('|');
        string id = pkIDs[0];
        int quantity = pkIDs.Length > 1 ? int.Parse(pkIDs[1]) : 1;

        RollData rd;
        bool appendToList = true;
        if (drop.rollsCache.ContainsKey(id))
        {
            rd = drop.rollsCache[id];
            appendToList = false;
        }
        else
        {
            rd = new RollData();
            drop.rollsCache[id] = rd;
        }

        // Pack rolls ignore tier modifiers, and a reused entry is reset to the pack type.
        rd.rollType = DropPreset.RollType.pack;
        rd.tierModifier = 0;

        // An empty first pack is only logged; building continues and produces a GUPack with one
        // empty element.
        if (p0Pack.Trim().IsNullOrEmpty())
            Debug.Log("Invalid GUPack in droppreset");

        // One GUPack per difficulty level 0 to 6. Empty slots 1 to 3 copy the slot before them,
        // but empty slots 4 to 6 copy slot 2, not their neighbour.
        GUPack[] cached = new GUPack[7];
        cached[0] = new GUPack(p0Pack);
        cached[1] = p1Pack.IsNullOrEmpty() ? cached[0] : new GUPack(p1Pack);
        cached[2] = p2Pack.IsNullOrEmpty() ? cached[1] : new GUPack(p2Pack);
        cached[3] = p3Pack.IsNullOrEmpty() ? cached[2] : new GUPack(p3Pack);
        cached[4] = p4Pack.IsNullOrEmpty() ? cached[2] : new GUPack(p4Pack);
        cached[5] = p5Pack.IsNullOrEmpty() ? cached[2] : new GUPack(p5Pack);
        cached[6] = p6Pack.IsNullOrEmpty() ? cached[2] : new GUPack(p6Pack);

        rd.packsToRoll.addElement(cached, quantity);

        // Only a newly created entry joins the archive; a cached one is already in it.
        if(appendToList == true)
            drop.rollsArchive.Add(rd);
        
    }

    /// <summary>
    /// One comma-separated pack string. setElement holds the trimmed entries, and setComposition
    /// keeps the raw text.
    /// </summary>
    public class GUPack
    {
        public string setComposition;
        public List<string> setElement;

        public GUPack(string pack)
        {
            setElement = new List<string>();
            var spl = pack.Split(',');
            foreach(string s in spl)
                setElement.Add(s.Trim());
            setComposition = pack;
        }
    }

    /// <summary>
    /// rolls is a list of "amount,weight" pairs separated by '|'. For example, "1,70|2,30" drops
    /// one item 70 times in 100 and two items 30 times in 100. A pair that does not have exactly
    /// two parts is logged and skipped, while non-numeric values make int.Parse throw.
    /// </summary>
    public void addToPreset( string taglist, string rolls, MergeMode mode, DropCutoffTypes rCutoff, bool extraroll = false)
    {
        RollData rd = new RollData();
        rd.randomizer = new EvilWRandom<int>();
        string[] fine = rolls.Split('|');
        rd.tierModifier = 0;
        //raritizzazione drop:
        rd.rarityCutoff = rCutoff;
        rd.taglist = taglist;
        // The master tag decides later whether rollDrop rolls an equipment rarity.
        rd.masterTag = GameUnitCategorizer.getMasterTag(taglist);
        rd.mode = mode;
        rd.extraPlayer = extraroll;
        foreach (string s in fine)
        {
            string[] spl = s.Split(',');
            if (spl.Length != 2)
            {
                Debug.LogError("Error registering rolls on DropPresets. string: " + rolls + " for tags "+taglist);
                continue;
            }
            int amount = int.Parse(spl[0]);
            int weight = int.Parse(spl[1]);
            rd.randomizer.addElement(amount, weight);
        }
        // If the tag list, split on commas, passes matchOne against the configured special-tier
        // tags, the roll is pinned to tier 0. rollDrop then skips the rarity roll and
        // tierModifier.
        if(taglist.Split(',').matchOne(GameOptions.Self.spawnSpecialTier))
        {
            rd.specialTier = 0;
        }
        this.rollsArchive.Add(rd);
    }

    /// <summary>
    /// Returns null when the name is null or already registered. Otherwise it registers the new
    /// preset even when no fill function exists, in which case the preset stays empty and rolls
    /// nothing.
    /// </summary>
    public static DropPreset prepareDropPreset(string _lootPresetName)
    {
        if(_lootPresetName == null || presets.ContainsKey(_lootPresetName))
            return null;

        DropPreset created = new DropPreset();
        created.lootPresetName = _lootPresetName;

        LootSpawner.ExecuteSpawn fnc;
        if (LootSpawner.tryGetDropPreset(created.lootPresetName, out fnc))
            fnc(created);
        //chiama la funzione, che va a compilare il droppreset.
        presets[created.lootPresetName] = created;
        return created;
    }

    /// <summary>
    /// Every entry runs once, except extraPlayer entries, which run players-1 times (3 times with 4
    /// players). Results from all entries are appended into one list. forceMagicLevel only reaches
    /// tag rolls.
    /// </summary>
    public List<string> rollMe(int tier, string roomTags, int forceMagicLevel = -1)
    {
        int extraPlayers = BelsalorGameplay.Self.getPlayersNumber() - 1;
        List<string> answ = new List<String>();
        foreach (RollData rd in rollsArchive)
        {
            int rollsToDo = rd.extraPlayer ? extraPlayers : 1;
            for(int i = 0; i < rollsToDo; i++)
            {
                switch (rd.rollType)
                {
                    case DropPreset.RollType.resource:
                        rollResource(rd, tier, answ);
                        break;
                    case DropPreset.RollType.tags:
                        rollDrop(rd, tier, roomTags, answ, forceMagicLevel);
                        break;
                    case DropPreset.RollType.pack:
                        rollPack(rd, tier, answ);
                        break;
                }
            }
        }
        return answ;
    }

    public void rollPack(RollData rd, int tier, List<string> listToFill)
    {
        // Draws one seven-slot pack array and picks the slot for the current composite difficulty,
        // so that level must be between 0 and 6.
        List<string> packs = rd.packsToRoll.extractElement()[BelsalorGameplay.getCurrentCompositeDifficultyLevel()].setElement;
        for (int i = 0; i < packs.Count; i++)
        {
            try
            {
                // Each pack entry gets an underscore prefix and is matched as a tag set at the
                // given tier, and one random id comes from that set. A failed lookup is logged,
                // and the other entries still roll.
                GUSet s = GameUnitCategorizer.getSetByTierAndTags(tier, "_" + packs[i], setsExtractMode.AND);
                string addMe = s.randomizer.extractElement().id;
                listToFill.Add(addMe);
            }
            catch
            {
                Debug.LogError("Unable to find npc to spawn: " + packs[i]);
            }
        }
    }

    /// <summary>
    /// Coins and cookies roll independently, and their results are appended in that order.
    /// </summary>
    public void rollResource(RollData rd, int tier, List<string> listToFill)
    {
        if (rd.coinsDrop != 0)
        {
            coinDrops = LootSystem.rollResource(tier, ResourceType.Coins, rd.coinsDrop);
            if (coinDrops != null && coinDrops.Count != 0)
                listToFill.AddRange(coinDrops);
        }
        if(rd.cookiesDrop != 0)
        {
            cookieDrops = LootSystem.rollResource(tier, ResourceType.DogCookies, rd.cookiesDrop);
            if (cookieDrops != null && cookieDrops.Count != 0)
                listToFill.AddRange(cookieDrops);
        }
        // Clear runs on whichever list the statics currently hold; a roll of nothing leaves null.
        coinDrops?.Clear();
        cookieDrops?.Clear();
    }

    /// <summary>
    /// Names the rarity weight tables in RollData.cutoffPresetTable.
    /// </summary>
    public enum DropCutoffTypes
    {
        boss,
        champion,
        world,
        shop,
        bigshop,
        nounique,
        gambleBronze,
        gambleSilver,
        gambleGold,
        common,
        uncommon,
        rare,
        epic,
        unique
    }

    /// <summary>
    /// Compares by enum value and hashes by its integer, so dictionary lookups on the enum work
    /// directly on the underlying int.
    /// </summary>
    public struct DropCutoffTypesComparer : IEqualityComparer<DropCutoffTypes>
    {
        public bool Equals(DropCutoffTypes x, DropCutoffTypes y)
        {
            return x == y;
        }
        public int GetHashCode(DropCutoffTypes x)
        {
            return ((int)x);
        }
    }

    public enum MergeMode
    {
        AND,
        OR,
        REPLACE
    }

    /// <summary>
    /// One entry of a preset. Only the fields its rollType reads matter: resource multipliers, a
    /// tag list with an amount randomizer, or a pack randomizer.
    /// </summary>
    public class RollData
    {
        public MasterTag masterTag;

        public RollType rollType;

        public float coinsDrop;
        public float cookiesDrop;

        public string taglist;
        public EvilWRandom<int> randomizer;

        public MergeMode mode;


        public string cachePreset;

        /// <summary>
        /// -1 means no pinned tier; addToPreset sets 0 for special-tier tags.
        /// </summary>
        public int specialTier = -1;
        public int tierModifier ;

        public bool extraPlayer;
        public DropCutoffTypes rarityCutoff = DropCutoffTypes.world;
        static bool generatedCutoffTables = false;

        public EvilWRandom<GUPack[]> packsToRoll = new EvilWRandom<GUPack[]>();
        /// <summary>
        /// Built once on first access to cutoffPresetTable and shared by every RollData.
        /// </summary>
        static Dictionary<DropCutoffTypes, EvilWRandom<int>> _cutoffPresetTable;

        public static Dictionary<DropCutoffTypes, EvilWRandom<int>> cutoffPresetTable
        {
            get
            {
                if (!generatedCutoffTables)
                {
                    generateCutoffPresetTables();
                }
                return _cutoffPresetTable;
            }
        }

        /// <summary>
        /// Each table maps a magic level from 0 to 4 to a weight. The flag is raised first, so
        /// later reads never rebuild. The boss, champion and world weights go through
        /// LootSystem.getcalculatedLootWeights, and the other tables use their weights as written.
        /// The boss table gives level 0 zero raw weight, and bigshop and gambleGold never produce
        /// level 0.
        /// </summary>
        public static void generateCutoffPresetTables()
        {
            generatedCutoffTables = true;
            _cutoffPresetTable = new Dictionary<DropCutoffTypes, EvilWRandom<int>>(new DropCutoffTypesComparer());

            EvilWRandom<int> bossTable = new EvilWRandom<int>();
            float[] bossWeights = LootSystem.getcalculatedLootWeights(new float[] { 0f, 200f, 600f, 100f, 100f });
            bossTable.addElement(0, bossWeights[0], true);
            bossTable.addElement(1, bossWeights[1], true);
            bossTable.addElement(2, bossWeights[2], true);
            bossTable.addElement(3, bossWeights[3], true);
            bossTable.addElement(4, bossWeights[4], false);

            EvilWRandom<int> championTable = new EvilWRandom<int>();
            float[] championWeights = LootSystem.getcalculatedLootWeights(new float[] { 250f, 475f, 250f, 20f, 5f });
            championTable.addElement(0, championWeights[0], true);
            championTable.addElement(1, championWeights[1], true);
            championTable.addElement(2, championWeights[2], true);
            championTable.addElement(3, championWeights[3], true);
            championTable.addElement(4, championWeights[4], false);

            EvilWRandom<int> WorldTable = new EvilWRandom<int>();
            float[] worldWeights = LootSystem.getcalculatedLootWeights(new float[] { 800f,150f,45f,4f,1f });
            WorldTable.addElement(0, worldWeights[0], true);
            WorldTable.addElement(1, worldWeights[1], true);
            WorldTable.addElement(2, worldWeights[2], true);
            WorldTable.addElement(3, worldWeights[3], true);
            WorldTable.addElement(4, worldWeights[4], false);

            EvilWRandom<int> nouniqueTable = new EvilWRandom<int>();
            nouniqueTable.addElement(0, 100f,true);
            nouniqueTable.addElement(1, 500f,true);
            nouniqueTable.addElement(2, 300f,true);
            nouniqueTable.addElement(3, 100f,false);

            EvilWRandom<int> shopTable = new EvilWRandom<int>();
            shopTable.addElement(0, 300f,true);
            shopTable.addElement(1, 500f,true);
            shopTable.addElement(2, 200f,false);

            EvilWRandom<int> bigShopTable = new EvilWRandom<int>();
            bigShopTable.addElement(1, 350f, true);
            bigShopTable.addElement(2, 550f, true);
            bigShopTable.addElement(3, 95f, true);
            bigShopTable.addElement(4, 5f, false);

            EvilWRandom<int> gambleBronzeTier = new EvilWRandom<int>();
            gambleBronzeTier.addElement(0,25f,true);
            gambleBronzeTier.addElement(1,60f,true);
            gambleBronzeTier.addElement(2,10f,true);
            gambleBronzeTier.addElement(3,4f,true);
            gambleBronzeTier.addElement(4,1f,false);

            EvilWRandom<int> gambleSilverTier = new EvilWRandom<int>();
            gambleSilverTier.addElement(0,3f,true);
            gambleSilverTier.addElement(1,45f,true);
            gambleSilverTier.addElement(2,40f,true);
            gambleSilverTier.addElement(3,10f,true);
            gambleSilverTier.addElement(4,2f,false);

            EvilWRandom<int> gambleGoldTier = new EvilWRandom<int>();
            gambleGoldTier.addElement(1, 10f, true);
            gambleGoldTier.addElement(2, 60f, true);
            gambleGoldTier.addElement(3, 25f, true);
            gambleGoldTier.addElement(4, 5f, false);

            // Single-entry tables always yield their one level, so common always gives 0 and
            // unique always gives 4.
            EvilWRandom<int> commonTable = new EvilWRandom<int>();
            commonTable.addElement(0, 1,false);
            EvilWRandom<int> uncommonTable = new EvilWRandom<int>();
            uncommonTable.addElement(1, 1, false);
            EvilWRandom<int> rareTable = new EvilWRandom<int>();
            rareTable.addElement(2, 1, false);
            EvilWRandom<int> epicTable = new EvilWRandom<int>();
            epicTable.addElement(3, 1, false);
            EvilWRandom<int> uniqueTable = new EvilWRandom<int>();
            uniqueTable.addElement(4, 1, false);

            _cutoffPresetTable[DropCutoffTypes.boss] = bossTable;
            _cutoffPresetTable[DropCutoffTypes.champion] = championTable;
            _cutoffPresetTable[DropCutoffTypes.world] = WorldTable;
            _cutoffPresetTable[DropCutoffTypes.nounique] = nouniqueTable;
            _cutoffPresetTable[DropCutoffTypes.shop] = shopTable;
            _cutoffPresetTable[DropCutoffTypes.bigshop] = bigShopTable;
            _cutoffPresetTable[DropCutoffTypes.gambleBronze] = gambleBronzeTier;
            _cutoffPresetTable[DropCutoffTypes.gambleSilver] = gambleSilverTier;
            _cutoffPresetTable[DropCutoffTypes.gambleGold] = gambleGoldTier;
            _cutoffPresetTable[DropCutoffTypes.common] = commonTable;
            _cutoffPresetTable[DropCutoffTypes.uncommon] = uncommonTable;
            _cutoffPresetTable[DropCutoffTypes.rare] = rareTable;
            _cutoffPresetTable[DropCutoffTypes.epic] = epicTable;
            _cutoffPresetTable[DropCutoffTypes.unique] = uniqueTable;
        }

        /// <summary>
        /// Draws a level from the table for rarityCutoff. The table is built on first use.
        /// </summary>
        public int getRarityMagicLevel()
        {

            return cutoffPresetTable[this.rarityCutoff].extractElement();
        }

        /// <summary>
        /// Builds and stores a key such as "a,b|forest|OR" from the tag list, the room tags and the
        /// mode.
        /// </summary>
        public string createHash(string roomTags, MergeMode mode)
        {
            this.cachePreset = this.taglist + "|" + roomTags + "|" + mode.ToString();
            return cachePreset;
        }

        /// <summary>
        /// Appends the tier to the stored key, so "a,b|forest|OR" at tier 3 becomes
        /// "a,b|forest|OR|3". The key is empty of a preset part until createHash has run.
        /// </summary>
        public string getHashForTier(int tier)
        {
            return this.cachePreset + "|" + tier;
        }
    }

    /// <summary>
    /// The first draw sets how many items this roll produces. The rarity suffix and tier adjustment
    /// are then applied to every item before the merge mode chooses where ids come from. Each
    /// failed extraction is logged and skipped, so the list can get fewer items than rolled.
    /// </summary>
    public void rollDrop(RollData rd, int tier, string roomTags, List<string> listToFill, int forceMagicLevel = -1)
    {

        int t = tier;
        //ROLLO di quanto drop fare:
        int roll = rd.randomizer.extractElement();

        //roll rarity on equipments:
        string rarity = string.Empty;
        string taglists = rd.taglist;

        if(rd.specialTier != -1)
        {
            t = rd.specialTier;
        }
        else
        {
            if (rd.masterTag == MasterTag.equipment)
            {
                // The rarity table is still drawn from even when forceMagicLevel overrides its
                // result.
                int rarityUnit = rd.getRarityMagicLevel();
                if (forceMagicLevel != -1)
                    rarityUnit = forceMagicLevel;

                // Level 4 rewrites every "equipment" substring in the tags to "uniqueEquipment",
                // so the items come from the unique pool.
                if (rarityUnit == 4)
                {
                    taglists = taglists.Replace("equipment", "uniqueEquipment");
                }
                rarity = "#" + rarityUnit.ToString();
            }
            t += rd.tierModifier;
        }

        //numerose casistiche a seconda del merging mode

        switch (rd.mode)
        {
            case MergeMode.REPLACE:
                //di fatto, ignorare completamente roomTags
                //e usare solo e soltanto rd.taglist
                GUSet replaceSet = GameUnitCategorizer.getSetByTierAndTags(t, taglists, setsExtractMode.AND);
                // REPLACE draws only from the preset's own tags and ignores roomTags.
                for (int i = 0; i < roll; i++)
                {
                    try
                    {
                        string idx = replaceSet.extractRandomElement().id;
                        idx += rarity;
                        listToFill.Add(idx);
                    }
                    catch
                    {
                        Debug.LogError("Failed to roll REPLACE at TIER " + t + " with TAGS " + taglists);
                    }
                }
                break;
            case MergeMode.OR:
                //fare una roll (word)set, poi fare la union con roomTags,
                //poi estrarre, gestire il magic level come sopra
                GUSet orSet = GameUnitCategorizer.getSetByTierAndTags(t, taglists, setsExtractMode.AND);
                // The room set matches any room tag, and the preset set must match all of its
                // tags.
                GUSet orSetAux = GameUnitCategorizer.getSetByTierAndTags(t, roomTags, setsExtractMode.OR);
                float sumA = orSet.randomizer.getSum();
                float sumB = orSetAux.randomizer.getSum();
                for (int i = 0; i < roll; i++)
                {
                    // Each item picks a set in proportion to the two sets' weight sums. For
                    // example, sums of 30 and 10 send about 75% of picks to the preset set.
                    if (UnityEngine.Random.Range(0, (sumA + sumB)) < sumA)
                    {
                        try
                        {
                            string idx = orSet.extractRandomElement().id;
                            idx += rarity;
                            listToFill.Add(idx);
                        }
                        catch
                        {
                            Debug.LogError("Failed to roll UNION(result) at TIER " + t + " with TAGS " + taglists);
                        }
                    }
                    else
                    {
                        try
                        {
                            string idx = orSetAux.extractRandomElement().id;
                            idx += rarity;
                            listToFill.Add(idx);
                        }
                        catch
                        {
                            Debug.LogError("Failed to roll UNION(room) at TIER " + t + " with TAGS " + roomTags);
                        }
                    }
                        
                }
                break;
            case MergeMode.AND:
                //di fatto, tagliare tutto il set con room tags
                //poi rolle normali, gestendo magic level come sopra
                GUSet room = GameUnitCategorizer.getSetByTierAndTags(t, roomTags, setsExtractMode.OR);
                GUSet relevantSet = room.getByTags(taglists, setsExtractMode.AND);
                for (int i = 0; i < roll; i++)
                {
                    try
                    {
                        string idx = relevantSet.extractRandomElement().id;
                        idx += rarity;
                        listToFill.Add(idx);

                    }
                    catch
                    {
                        Debug.LogError("Failed to roll INTERSECT at TIER " + t + " with MERGED TAGS " + taglists + " (+) " + roomTags);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// An empty name yields an empty list, and an unknown name builds its preset on first use.
    /// </summary>
    public static List<string> rollPreset(string name, int tier, string roomTags, int forceMagicLevel = -1)
    {
        if (name != string.Empty)
        {
            DropPreset dp = null;
            if (presets.TryGetValue(name, out dp) == false)
            {
                dp = prepareDropPreset(name);
            }
            return dp.rollMe(tier, roomTags, forceMagicLevel);
        }
        else
            return new List<string>();
    }

    public enum RollType
    {
        tags,
        resource,
        pack
    }
}
