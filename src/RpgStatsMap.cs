/*
 * Gives every stat, property and tag key a fixed integer id as a public constant, and pairs each
 * id with one or more text names in one static lookup table. The constants fall into numbered
 * blocks: small ids from 0 upward for categories, properties and stats, 500 to 505 for damage
 * types, 3000 and 3500 to 3504 for armor, 4000 and 4500 to 4504 for absorption, and 1000, 1001,
 * 10000 and 10001 for the compound entries. The table is built once, when the class is first
 * touched, and turns a name read as text into the same id the code uses directly. Nothing else
 * holds state, so no call order is needed.
 */
using System.Collections.Generic;

/// <summary>
/// No two constants share a value, so an id alone tells them apart. A new constant keeps that true
/// by taking a value that no constant holds, such as 8 to 11, 17, 21, 25, 37, 98 to 109 or 146 to
/// 148.
/// </summary>
public static class RpgStatsMap
{
    //compound:
    public const int Cumulative = 1000;
    /// <summary>
    /// Cumulative and its timed variant sit one apart, at 1000 and 1001. That is well above the
    /// plain stat ids, which stop at 190, so the two groups cannot overlap.
    /// </summary>
    public const int Cumulative_TIMEDMODIFIER = 1001;
    /// <summary>
    /// The tier ids form the highest block and go up in steps of one: StatsTier0 is 10000 and
    /// StatsTier1 is 10001.
    /// </summary>
    public const int StatsTier0 = 10000;
    public const int StatsTier1 = 10001;

    //damage types:
    public const int Physical = 500;
    /// <summary>
    /// Damage types run from Physical at 500 up to 505. Their last digit is the offset that the
    /// armor and absorption blocks reuse: Fire is 501, fireArmor is 3501 and fireAbsorption is
    /// 4501, so each sits 3000 or 4000 above its damage type.
    /// </summary>
    public const int Fire = 501;
    public const int Ice = 502;
    public const int Poison = 503;
    public const int Energy = 504;
    /// <summary>
    /// TrueDmg at 505 is the one damage type with no matching armor or absorption constant, since
    /// neither 3505 nor 4505 is defined. The table also reaches it through the text key true.
    /// </summary>
    public const int TrueDmg = 505;

    /// <summary>
    /// The armor block puts rainbowArmor at the round base 3000 and each per-type value at 3500
    /// plus the damage offset. So physicalArmor 3500 lines up with Physical 500, and energyArmor
    /// 3504 lines up with Energy 504.
    /// </summary>
    public const int rainbowArmor = 3000;
    public const int physicalArmor = 3500;
    public const int fireArmor = 3501;
    public const int iceArmor = 3502;
    public const int poisonArmor = 3503;
    public const int energyArmor = 3504;

    /// <summary>
    /// Absorption repeats the armor layout one thousand higher: rainbowAbsorption at 4000, then
    /// 4500 plus the damage offset. So iceAbsorption 4502 matches Ice 502 and iceArmor 3502.
    /// </summary>
    public const int rainbowAbsorption = 4000;
    public const int physicalAbsorption = 4500;
    public const int fireAbsorption = 4501;
    public const int iceAbsorption = 4502;
    public const int poisonAbsorption = 4503;
    public const int energyAbsorption = 4504;

    /// <summary>
    /// Ids 0 to 7 form a dense run. The next constant, PerkInfo, jumps to 12, so no constant holds
    /// 8 to 11.
    /// </summary>
    public const int Generics = 0;
    public const int Story = 1;
    public const int Info = 2;
    public const int Effect = 3;
    public const int Eating = 4;
    public const int WalkOn = 5;
    public const int Contact = 6;
    public const int Fixed = 7;

    public const int PerkInfo = 12;
    public const int Special = 13;
    /// <summary>
    /// Action (14) and the lowercase action (144) are separate ids. The table keeps their keys
    /// apart because its default string comparer is case sensitive, so the two names never collide.
    /// </summary>
    public const int Action = 14;
    public const int Material = 15;
    /// <summary>
    /// Eat (16) is a different id from Eating (4), and each has its own key in the table.
    /// </summary>
    public const int Eat = 16;
    public const int ID = 18;
    public const int Name = 19;
    public const int Sex = 20;
    /// <summary>
    /// Plant through Energon, except rarity, each appear under two keys: the name as written and an
    /// all-lowercase copy. So both plant and Plant give 22. rarity is already lowercase and has
    /// only its own key.
    /// </summary>
    public const int Plant = 22;
    public const int Mineral = 23;
    public const int Water = 24;
    public const int Air = 26;
    public const int Electronics = 27;
    public const int Meat = 28;
    public const int Japan = 29;
    public const int Slime = 30;
    public const int Science = 31;
    public const int Magic = 32;
    public const int Laser = 33;
    public const int Lava = 34;
    public const int rarity = 35;
    public const int Mud = 36;
    public const int Caramel = 38;
    public const int Energon = 39;
    public const int impactType = 40;

    /// <summary>
    /// trueDamageImmunity is also listed under TrueDamageImmunity with a capital first letter, so
    /// both spellings give 41.
    /// </summary>
    public const int trueDamageImmunity = 41;

    public const int showHealthBar = 42;

    public const int deathTime = 43;
    public const int spawnGfx = 44;
    public const int spawnSfx = 45;
    public const int preDeathGfx = 46;
    public const int preDeathSfx = 47;
    public const int deathGfx = 48;
    public const int deathSfx = 49;
    public const int deathReplaceDebris = 50;
    public const int aggroRange = 51;
    public const int aggroTargetHeat = 52;
    public const int aggroResetTime = 53;
    public const int aimRadius = 54;
    public const int stunTime = 55;
    public const int dropLootCategory = 56;
    public const int expGranted = 57;
    public const int wallSlamDmgFactor = 58;
    public const int stunResistance = 59;

    public const int classPower = 60;


    /// <summary>
    /// The five class multipliers at 61 to 65 and the five base values at 66 to 70 follow the same
    /// order: HP, mana, combat, skill, throw. Each base id therefore sits five above its
    /// multiplier, for example maxHPClassMultiplier 61 and baseMaxHP 66.
    /// </summary>
    public const int maxHPClassMultiplier = 61;
    public const int maxManaClassMultiplier = 62;
    public const int combatPowerClassMultiplier = 63;
    public const int skillPowerClassMultiplier = 64;
    public const int throwPowerClassMultiplier = 65;

    public const int baseMaxHP = 66;
    public const int baseMaxMana = 67;
    public const int baseCombatPower = 68;
    public const int baseSkillPower = 69;
    public const int baseThrowPower = 70;
    public const int enemyPower = 71;
    public const int currentHP = 72;
    public const int currentMana = 73;
    public const int throwRangeBonus = 74;
    public const int movementSpeed = 75;
    public const int encumbranceMultiplier = 76;
    public const int liquidSpeedModifier = 77;
    public const int buyingPriceModifier = 78;
    public const int itemManaCostModifier = 79;
    public const int superManaCostModifier = 80;
    public const int experienceGainModifier = 81;
    public const int stunnedDamageModifier = 82;
    public const int knockbackAddition = 83;
    public const int manaShieldEnabler = 84;
    public const int sugarBloodEnabler = 85;
    public const int dodgeChance = 86;
    public const int totalRecovery = 87;
    public const int cooldownReduction = 88;
    public const int critical = 89;
    public const int detectHidden = 90;
    public const int resourceDrop = 91;
    public const int bodyDamage = 92;
    public const int incomingHealing = 93;
    public const int aggroModifier = 94;
    public const int brutality = 95;
    public const int crosshairPrecision = 96;
    public const int manaRegenPerMinute = 97;

    /// <summary>
    /// Mode jumps to 110 after manaRegenPerMinute at 97, so no constant holds 98 to 109. From here
    /// the ids run with no gaps up to perks at 145.
    /// </summary>
    public const int Mode = 110;

    public const int Notified = 111;
    public const int Unique = 112;

    public const int onHitPerks = 113;
    public const int Stats = 114;
    public const int shopPrice = 115;
    public const int Pickable = 116;
    public const int Operable = 117;
    public const int Interact = 118;
    public const int element = 119;
    public const int FloorDamage = 120;
    public const int PerksToApply = 121;
    public const int AppliedSfx = 122;
    public const int overrideDefaultAi = 123;
    public const int InfoStackable = 124;
    public const int destructionType = 125;
    public const int impactPower = 126;
    public const int stunPower = 127;
    public const int AreaOfEffect = 128;
    public const int ExplosionType = 129;
    public const int numberOfHits = 130;
    public const int killOnHit = 131;
    public const int impairment = 132;
    public const int throwType = 133;
    public const int dragType = 134;
    public const int onEatPerks = 135;
    public const int feedingPoints = 136;
    public const int spawnOnKill = 137;
    public const int numberToSpawnOnKill = 138;
    /// <summary>
    /// Perks (139) and perks (145) are two different ids whose names differ only in the case of the
    /// first letter. A lookup by name must therefore match the case exactly.
    /// </summary>
    public const int Perks = 139;
    public const int Prefix = 140;
    public const int Suffix = 141;
    public const int Trait = 142;
    public const int Tier = 143;
    public const int action = 144;
    public const int perks = 145;
    /// <summary>
    /// manaCost resumes at 149 after perks at 145, so 146 to 148 are not taken. From here the ids
    /// run with no gaps to trapPerks at 190.
    /// </summary>
    public const int manaCost = 149;
    public const int itemSet = 150;
    public const int Cooldown = 151;
    public const int Duration = 152;
    public const int Damage = 153;
    public const int Stacks = 154;
    public const int StackSize = 155;
    public const int StackLimit = 156;
    public const int LABEL = 157;
    public const int Icons = 158;
    public const int Phase = 159;
    /// <summary>
    /// maxHP (160) through throwPower (164) keep the same HP, mana, combat, skill, throw order as
    /// the base values at 66 to 70. Each is 94 above its base, for example maxHP 160 against
    /// baseMaxHP 66.
    /// </summary>
    public const int maxHP = 160;
    public const int maxMana = 161;
    public const int combatPower = 162;
    public const int skillPower = 163;
    public const int throwPower = 164;
    public const int DialogAllowed = 165;
    public const int magicLevel = 166;
    public const int actionSfx = 167;
    public const int actionGfx = 168;

    public const int actionCooldown = 169;
    public const int actionDamage = 170;
    public const int actionStun = 171;
    public const int stopTime = 172;
    public const int actionKnockback = 173;
    public const int actionAreaOfEffect = 174;
    public const int actionHitTags = 175;

    public const int spawnBullet = 176;
    public const int Stackable = 177;
    public const int characterPreset = 178;

    public const int actionAnim = 179;
    public const int bulletDropLootPreset = 180;
    public const int bulletFired = 181;
    public const int Slot = 182;

    public const int actionSpecificName = 183;
    public const int Description = 184;

    /// <summary>
    /// The six trap ids, 185 to 190, are the last run of plain ids: three timing values here, then
    /// damage, stun and perks.
    /// </summary>
    public const int trapActivationTime = 185;
    public const int trapPhase = 186;
    public const int trapResetTime = 187;

    public const int trapDamage = 188;
    public const int trapStun = 189;
    public const int trapPerks = 190;

    /// <summary>
    /// Built by a collection initializer that calls Add for each pair, so a repeated key would
    /// throw on first use of the class and make the type fail to initialize. Every constant appears
    /// under its own exact name, and some ids have extra keys: lowercase names for the materials
    /// and damage types, true for TrueDmg, TrueDamageImmunity, and energyAbsorptionr for
    /// energyAbsorption. Because several keys share one id, turning the table around into an
    /// id-to-name map would hit duplicates, and a name not listed has no entry.
    /// </summary>
    public static Dictionary<string, int> statsIntFromString = new Dictionary<string, int>()
    {
      {"Cumulative", Cumulative },
      {"Cumulative_TIMEDMODIFIER", Cumulative_TIMEDMODIFIER },
      {"StatsTier0", StatsTier0},
      {"StatsTier1", StatsTier1},

      {"Physical", Physical },
      {"Fire", Fire},
      {"Ice", Ice},
      {"Poison", Poison },
      {"Energy", Energy},
      {"TrueDmg", TrueDmg},


      {"rainbowArmor", rainbowArmor},
      {"physicalArmor", physicalArmor},
      {"fireArmor", fireArmor},
      {"iceArmor", iceArmor},
      {"poisonArmor", poisonArmor},
      {"energyArmor", energyArmor},

      {"rainbowAbsorption", rainbowAbsorption},
      {"physicalAbsorption", physicalAbsorption},
      {"fireAbsorption", fireAbsorption},
      {"iceAbsorption", iceAbsorption},
      {"poisonAbsorption", poisonAbsorption},
      {"energyAbsorption", energyAbsorption},

      {"Generics" , Generics },
      {"Story" , Story },
      {"Info" , Info },
      {"Effect" , Effect },
      {"Eating" , Eating },
      {"WalkOn" , WalkOn },
      {"Contact" , Contact },
      {"Fixed" , Fixed },
      {"PerkInfo" , PerkInfo },
      {"Special" , Special },
      {"Action" , Action },
      {"Material" , Material },
      {"Eat" , Eat },
      {"ID" , ID },
      {"Name" , Name },
      {"Sex" , Sex },
      {"Plant" , Plant },
      {"Mineral" , Mineral },
      {"Water" , Water },
      {"Air" , Air},
      {"Electronics" , Electronics },
      {"Meat" , Meat },
      {"Japan" , Japan },
      {"Slime" , Slime },
      {"Science" , Science },
      {"Magic" , Magic },
      {"Laser" , Laser },
      {"Lava" , Lava },
      {"rarity" , rarity},
      {"Mud" , Mud },
      {"Caramel" , Caramel },
      {"Energon" , Energon },
      {"impactType",impactType },

      {"trueDamageImmunity",trueDamageImmunity },

      {"showHealthBar",showHealthBar },
      {"deathTime", deathTime },
      { "spawnGfx", spawnGfx},
      { "spawnSfx", spawnSfx},
      { "preDeathGfx", preDeathGfx},
      { "preDeathSfx", preDeathSfx},
      { "deathGfx", deathGfx},
      { "deathSfx", deathSfx},
      { "deathReplaceDebris", deathReplaceDebris},

      { "aggroRange", aggroRange },
      { "aggroTargetHeat", aggroTargetHeat },
      { "aggroResetTime", aggroResetTime },

      { "aimRadius" , aimRadius },
      { "stunTime", stunTime },
      { "dropLootCategory", dropLootCategory },
      { "expGranted", expGranted },
      { "wallSlamDmgFactor", wallSlamDmgFactor},
      { "stunResistance", stunResistance},


      {"classPower",classPower },

      {"maxHPClassMultiplier", maxHPClassMultiplier },
      {"maxManaClassMultiplier", maxManaClassMultiplier },
      {"combatPowerClassMultiplier", combatPowerClassMultiplier },
      {"skillPowerClassMultiplier", skillPowerClassMultiplier },
      {"throwPowerClassMultiplier", throwPowerClassMultiplier },

      {"baseMaxHP", baseMaxHP },
      {"baseMaxMana", baseMaxMana },
      {"baseCombatPower", baseCombatPower },
      {"baseSkillPower", baseSkillPower },
      {"baseThrowPower", baseThrowPower },

      {"enemyPower", enemyPower },
      {"currentHP", currentHP },
      {"currentMana", currentMana },

      {"throwRangeBonus", throwRangeBonus },
      {"movementSpeed", movementSpeed },
      {"encumbranceMultiplier", encumbranceMultiplier },
      {"liquidSpeedModifier", liquidSpeedModifier },
      {"buyingPriceModifier", buyingPriceModifier },
      {"itemManaCostModifier", itemManaCostModifier },
      {"superManaCostModifier", superManaCostModifier },
      {"experienceGainModifier", experienceGainModifier },
      {"stunnedDamageModifier", stunnedDamageModifier },
      {"knockbackAddition", knockbackAddition},
      {"manaShieldEnabler", manaShieldEnabler },
      {"sugarBloodEnabler", sugarBloodEnabler },
      {"dodgeChance", dodgeChance},
      {"totalRecovery", totalRecovery },
      {"cooldownReduction", cooldownReduction},
      {"critical", critical},
      {"detectHidden", detectHidden},
      {"resourceDrop", resourceDrop},
      {"bodyDamage", bodyDamage},
      {"incomingHealing", incomingHealing},
      {"aggroModifier", aggroModifier},
      {"brutality", brutality},
      {"crosshairPrecision", crosshairPrecision },
      {"manaRegenPerMinute", manaRegenPerMinute},

      {"Mode" , Mode },
      {"Notified" , Notified },
      {"Unique" ,Unique },
      {"onHitPerks", onHitPerks },
      {"Stats", Stats },
      {"shopPrice", shopPrice },
      {"Pickable" , Pickable },
      {"Operable" ,Operable },
      {"Interact" , Interact },
      {"element" , element },
      {"FloorDamage" , FloorDamage },
      {"PerksToApply" ,PerksToApply },
      {"AppliedSfx" , AppliedSfx },
      {"overrideDefaultAi", overrideDefaultAi },
      {"InfoStackable" , InfoStackable },
      {"destructionType" , destructionType },
      {"impactPower" , impactPower },
      {"stunPower" , stunPower },
      {"AreaOfEffect" , AreaOfEffect },
      {"ExplosionType" , ExplosionType },
      {"numberOfHits" , numberOfHits },
      {"killOnHit" , killOnHit },
      {"impairment" , impairment },
      {"throwType" , throwType },
      {"dragType" , dragType },
      {"onEatPerks" , onEatPerks },
      {"feedingPoints" , feedingPoints },
      {"spawnOnKill" , spawnOnKill },
      {"numberToSpawnOnKill" , numberToSpawnOnKill },
      {"Perks" , Perks },
      {"Prefix" , Prefix },
      {"Suffix" , Suffix },

      {"Trait" ,Trait },
      {"Tier" ,Tier },

      {"action" , action },
      {"perks" , perks },
      { "manaCost" , manaCost },
      {"itemSet" ,itemSet },

      {"Cooldown" ,Cooldown },
      {"Duration" , Duration },
      {"Damage" , Damage },
      {"Stacks" ,Stacks },
      {"StackSize" ,StackSize },
      {"StackLimit" , StackLimit },

      { "LABEL" ,LABEL },
      { "Icons" , Icons },
      { "Phase" , Phase },
      {"maxHP" , maxHP},
      {"maxMana" ,maxMana},
      {"combatPower" , combatPower},
      {"skillPower" , skillPower},
      {"throwPower" , throwPower},
      {"DialogAllowed", DialogAllowed },
      {"magicLevel" , magicLevel},

      {"actionSfx" ,actionSfx},
      {"actionGfx" , actionGfx},

      {"actionCooldown" , actionCooldown},
      {"actionDamage" , actionDamage},
      {"actionStun" , actionStun},
      {"stopTime" , stopTime},
      {"actionKnockback" , actionKnockback},
      {"actionAreaOfEffect" , actionAreaOfEffect},
      {"actionHitTags" , actionHitTags},

      {"spawnBullet" , spawnBullet},
      {"Stackable" , Stackable},
      {"characterPreset" , characterPreset},

      {"actionAnim" , actionAnim},
      {"bulletDropLootPreset" , bulletDropLootPreset},
      {"bulletFired" , bulletFired},
      {"Slot" , Slot},

      {"actionSpecificName" , actionSpecificName},
      {"Description" , Description},

      {"trapActivationTime" , trapActivationTime},
      {"trapPhase" , trapPhase},
      {"trapResetTime" , trapResetTime},

      {"trapDamage" , trapDamage},
      {"trapStun" , trapStun},
      {"trapPerks" , trapPerks},

      {"plant", Plant},
      {"mineral", Mineral},
      {"water" ,Water},
      {"air" ,Air},
      {"electronics", Electronics},
      {"meat",Meat},
      {"japan",Japan},
      {"slime",Slime},
      {"science",Science},
      {"magic",Magic},
      {"laser",Laser},
      {"lava",Lava},
      {"mud",Mud},
      {"caramel",Caramel},
      {"energon",Energon},

      {"TrueDamageImmunity",trueDamageImmunity },
      {"physical", Physical},
      {"fire",Fire},
      {"ice",Ice},
      {"poison",Poison},
      {"energy",Energy},
      {"true",TrueDmg},
      {"energyAbsorptionr",energyAbsorption}

};
}
