/*
 * Maps preset names to delegates that fill a DropPreset with drop lines, and lets callers look a
 * name up in two registries. getDropPreset and tryGetDropPreset search PackSpawner.allSpawnPacks
 * first and allLootSpawns second. The delegate found is then invoked on a DropPreset and acts only
 * through that object's addToPreset_Replace, addToPreset_And, their Extra forms and
 * addToPreset_Resource. The private static helpers build shared blocks (supercharger and lifePill
 * tiers, and pawn, bully, boss and chest bases) that many entries call before adding their own
 * lines, so editing one helper changes every entry that reaches it. The class holds no instance
 * data; its one piece of state is the static dictionary, filled once by its collection
 * initializer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member except the empty constructor is static, so presets are reached through the class
/// name and an instance adds nothing.
/// </summary>
public class LootSpawner
{
	/// <summary>
	/// Does nothing; no member reads instance state, so constructing a LootSpawner has no effect on
	/// lookups.
	/// </summary>
	public LootSpawner()
	{
	}
	/// <summary>
	/// Returns true when presetName is a key in PackSpawner.allSpawnPacks or in allLootSpawns, and
	/// false when it is in neither. A null name makes ContainsKey throw ArgumentNullException
	/// instead of returning false. allLootSpawns uses the default ordinal, case-sensitive comparer,
	/// so "genericpawn" does not match "genericPawn".
	/// </summary>
	public static bool getDropPreset(string presetName)
	{
		// A pack name ends the search here, so allLootSpawns is only consulted for names the pack
		// registry lacks.
		if (PackSpawner.allSpawnPacks.ContainsKey(presetName))
		{
			return true;
		}
		if (LootSpawner.allLootSpawns.ContainsKey(presetName))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same search order as getDropPreset, but hands back the delegate as well. When both
	/// registries hold a name, the PackSpawner entry is returned and the allLootSpawns entry with
	/// that name is unreachable through this method. Because the out parameter is typed
	/// ExecuteSpawn, allSpawnPacks must store this same delegate type.
	/// </summary>
	public static bool tryGetDropPreset(string presetName, out LootSpawner.ExecuteSpawn executeSpawn)
	{
		// On a miss TryGetValue sets executeSpawn to null, and the second lookup overwrites it
		// again, so a false result always leaves executeSpawn null.
		if (PackSpawner.allSpawnPacks.TryGetValue(presetName, out executeSpawn))
		{
			return true;
		}
		if (LootSpawner.allLootSpawns.TryGetValue(presetName, out executeSpawn))
		{
			return true;
		}
		// Neither registry has the name, and executeSpawn is null here, so callers must check the
		// result before invoking it.
		return false;
	}

	#region presets

	/// <summary>
	/// One main lifePill line at world cutoff with "0,999|1,1": two '|'-separated pairs whose
	/// second values total 1000, against 100 in smalllifePill. Called by normalChestBase,
	/// genericPawn, realPawn, elementalBlock, supplyCrateCall, worldGrassDrop and the worldlifePill
	/// entry, so any edit reaches all of them.
	/// </summary>
	private static void worldlifePill(DropPreset dropPreset)
	{
		dropPreset.addToPreset_Replace("lifePill", "0,999|1,1", DropPreset.DropCutoffTypes.world);
	}
	/// <summary>
	/// Same call shape as worldlifePill, but with "0,99|1,1", whose second values total 100. Called
	/// by bigChestBase, genericBully and the smalllifePill entry.
	/// </summary>
	private static void smalllifePill(DropPreset dropPreset)
	{
		dropPreset.addToPreset_Replace("lifePill", "0,99|1,1", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// Passes exactly the arguments smalllifePill passes, so the two produce identical lines. Its
	/// callers are genericBoss and the mediumlifePill entry.
	/// </summary>
	private static void mediumlifePill(DropPreset dropPreset)
	{
		dropPreset.addToPreset_Replace("lifePill", "0,99|1,1", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// The world supercharger tier uses the same "0,99|1,1" pattern as smalllifePill. It is called
	/// by genericPawn, realPawn, supplyCrateCall and the worldsupercharger entry.
	/// </summary>
	private static void worldsupercharger(DropPreset dropPreset)
	{
		dropPreset.addToPreset_Replace("supercharger", "0,99|1,1", DropPreset.DropCutoffTypes.world);

	}
	
	/// <summary>
	/// The second value of the "1" pair climbs through the supercharger tiers: 1 in
	/// worldsupercharger, 5 here, 10 in mediumsupercharger and 20 in bigsupercharger. Callers are
	/// genericBully, genericBoss and the smallsupercharger entry.
	/// </summary>
	private static void smallsupercharger(DropPreset dropPreset)
	{
		dropPreset.addToPreset_Replace("supercharger", "0,95|1,5", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// The first tier that also makes an Extra call; the main and Extra calls carry separate
	/// patterns ("0,90|1,10" and "0,98|1,2"). normalChestBase is its only helper caller.
	/// </summary>
	private static void mediumsupercharger(DropPreset dropPreset)
	{ 
		dropPreset.addToPreset_Replace("supercharger", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		dropPreset.addToPresetExtra_Replace("supercharger", "0,98|1,2", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// Same two-call shape as mediumsupercharger with larger "1" values (20 on the main call, 10 on
	/// the Extra call). bigChestBase is its only helper caller.
	/// </summary>
	private static void bigsupercharger(DropPreset dropPreset)
	{
		dropPreset.addToPreset_Replace("supercharger", "0,80|1,20", DropPreset.DropCutoffTypes.world);
		dropPreset.addToPresetExtra_Replace("supercharger", "0,90|1,10", DropPreset.DropCutoffTypes.world);
	}


	/// <summary>
	/// Shared start of the small chests: mediumsupercharger, worldlifePill, then a resource call
	/// with (4, 2). universalChest, the region and wpd chests, the tutorial chests, the preorder
	/// chests and uniqueChest all run this before adding their own lines. equipBag repeats the (4,
	/// 2) resource call without the rest.
	/// </summary>
	private static void normalChestBase(DropPreset dropPreset)
	{
		mediumsupercharger(dropPreset);
		worldlifePill(dropPreset);
		dropPreset.addToPreset_Resource(4, 2);
	}

	/// <summary>
	/// Big-chest counterpart of normalChestBase: the bigsupercharger tier, smalllifePill instead of
	/// worldlifePill, and resource (9, 4) instead of (4, 2). The big universal, volcano, hills,
	/// ancient and crystal chests start here.
	/// </summary>
	private static void bigChestBase(DropPreset dropPreset)
	{
		bigsupercharger(dropPreset);
		smalllifePill(dropPreset);
		dropPreset.addToPreset_Resource(9, 4);
	}

	/// <summary>
	/// Called by both the universalChest and stealthChest entries, so those two keys always give
	/// the same preset.
	/// </summary>
	private static void universalChest(DropPreset dropPreset)
	{
		normalChestBase(dropPreset);
		// Four equipment calls cover two cutoffs (world, champion), each with a main and an Extra
		// call. The volcano, hills, ancient and crystal small chests repeat these same five
		// patterns inline, including powerUp, with their region tag in place of "universal".
		dropPreset.addToPreset_Replace("universal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
		dropPreset.addToPresetExtra_Replace("universal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
		dropPreset.addToPreset_Replace("universal,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
		dropPreset.addToPresetExtra_Replace("universal,equipment", "1,15|0,85", DropPreset.DropCutoffTypes.champion);
		dropPreset.addToPreset_Replace("powerUp", "1,50|0,50", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// Base of most pawn presets: world supercharger and lifePill tiers, one Extra throwable line
	/// and resource (1, 0). oceanPawn, hillsPawn and the universal, volcano, ancient, wraith,
	/// crystal, wpd and daw pawns add a region equipment line after it. realPawn repeats these
	/// steps without the throwable call.
	/// </summary>
	private static void genericPawn(DropPreset dropPreset)
	{
		worldsupercharger(dropPreset);
		worldlifePill(dropPreset);
		genericExtraThrowable(dropPreset);
		dropPreset.addToPreset_Resource(1, 0);
	}

	/// <summary>
	/// genericPawn plus an ocean equipment line with "0,95|1,5", the pattern every region pawn
	/// uses. uramakiBombThrowable also calls it.
	/// </summary>
	private static void oceanPawn(DropPreset dropPreset)
	{
		genericPawn(dropPreset);
		dropPreset.addToPreset_Replace("ocean,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
	}
	/// <summary>
	/// Same layout as oceanPawn with the hills tag; the volcano, ancient, crystal, wpd and daw
	/// pawns write this pair of steps inline instead of through a helper.
	/// </summary>
	private static void hillsPawn(DropPreset dropPreset)
	{
		genericPawn(dropPreset);

		dropPreset.addToPreset_Replace("hills,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// Base of every bully entry: small supercharger and lifePill tiers, the Extra throwable line,
	/// and resource (3, 2). Each region bully then adds a "&lt;region&gt;,stdChest" line with
	/// "0,90|1,10".
	/// </summary>
	private static void genericBully(DropPreset dropPreset)
	{
		smallsupercharger(dropPreset);
		smalllifePill(dropPreset);
		genericExtraThrowable(dropPreset);
		dropPreset.addToPreset_Resource(3, 2);
	}

	/// <summary>
	/// Boss base: unlike the pawn and bully bases it has no throwable line, and it has the largest
	/// resource call here, (14, 6). Every boss entry adds a "&lt;region&gt;,bigChest" line with
	/// "1,100" after it.
	/// </summary>
	private static void genericBoss(DropPreset dropPreset)
	{
		smallsupercharger(dropPreset);
		mediumlifePill(dropPreset);
		dropPreset.addToPreset_Resource(14, 6);
	}

	/// <summary>
	/// Used both by the universalBoss entry and by goldPawn, so a change here alters both.
	/// </summary>
	private static void universalBoss(DropPreset dropPreset)
	{
		genericBoss(dropPreset);
		dropPreset.addToPreset_Replace("universal,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
	}

	/// <summary>
	/// The only helper that uses addToPresetExtra_And. catPawn passes the same "throwable" tag and
	/// "0,70|1,30" pattern through addToPreset_Replace on the main call instead.
	/// </summary>
	private static void genericExtraThrowable(DropPreset dropPreset)
	{
		dropPreset.addToPresetExtra_And("throwable", "0,70|1,30", DropPreset.DropCutoffTypes.world);
	}


	#endregion


	/// <summary>
	/// Shape of every preset: it receives the DropPreset to fill and returns nothing, so a preset
	/// can only act through calls on that object. The private helpers match this signature.
	/// </summary>
	public delegate void ExecuteSpawn(DropPreset dropPreset);
	/// <summary>
	/// The collection initializer calls Add for each pair, so a repeated key throws
	/// ArgumentException during static initialization. That error surfaces as a
	/// TypeInitializationException the first time LootSpawner's statics are touched. The field is
	/// public, static and not readonly, so other code can add, remove or replace entries, or swap
	/// the whole dictionary.
	/// </summary>
	public static Dictionary<string, ExecuteSpawn> allLootSpawns = new Dictionary<string, ExecuteSpawn>
	{
		//
		// --- debug ---
		//
		{ "debugLoot", (dropPreset) => {
			// The three debug entries differ only in cutoff (world, champion, boss); debugLoot and
			// debugLootWorld pass identical arguments.
			dropPreset.addToPreset_And("equipment", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "debugLootWorld", (dropPreset) => {
			dropPreset.addToPreset_And("equipment", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "debugLootChampion", (dropPreset) => {
			dropPreset.addToPreset_And("equipment", "1,100", DropPreset.DropCutoffTypes.champion);
		}},
		{ "debugLootBoss", (dropPreset) => {
			dropPreset.addToPreset_And("equipment", "1,100", DropPreset.DropCutoffTypes.boss);
		}},
		//
		// --- cat ---
		//
		{ "catPawn", (dropPreset) => {
			// Builds its own pawn set instead of calling genericPawn. It uses supercharger
			// "0,90|1,10" where worldsupercharger has "0,99|1,1", has no lifePill line, and puts
			// the throwable pattern on the main call through _Replace.
			dropPreset.addToPreset_Replace("supercharger", "0,90|1,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("throwable", "0,70|1,30", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Resource(1, 0);
		}},
		//
		//---shopStandBig---
		//
		{ "shopStandBig", (dropPreset) => {
			// shopStandBig and shopStandSmall differ only in cutoff, bigshop against shop, on the
			// same _And call.
			dropPreset.addToPreset_And("story,equipment", "1,100", DropPreset.DropCutoffTypes.bigshop);
		}},
		//
		//---shopStandSmall---
		//
		{ "shopStandSmall", (dropPreset) => {
			dropPreset.addToPreset_And("story,equipment", "1,100", DropPreset.DropCutoffTypes.shop);
		}},
		//
		// --- shopStandArmor ---
		//
		{ "shopStandArmorBig", (dropPreset) => {
			// The armor, items and trinket stands each add a third tag (eqArmors, eqUsables,
			// eqTrinket) and use _Replace rather than the _And of the plain shop stands. Each type
			// comes in a bigshop and a shop variant.
			dropPreset.addToPreset_Replace("story,equipment,eqArmors", "1,100", DropPreset.DropCutoffTypes.bigshop);

		}},
		{ "shopStandArmorSmall", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment,eqArmors", "1,100", DropPreset.DropCutoffTypes.shop);
		}},
		//
		// --- shopStandItems ---
		//
		{ "shopStandItemsBig", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment,eqUsables", "1,100", DropPreset.DropCutoffTypes.bigshop);
		}},
		{ "shopStandItemsSmall", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment,eqUsables", "1,100", DropPreset.DropCutoffTypes.shop);
		}},
		//
		// --- shopStandTrinkets ---
		//
		{ "shopStandTrinketsBig", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment,eqTrinket", "1,100", DropPreset.DropCutoffTypes.bigshop);
		}},
		{ "shopStandTrinketsSmall", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment,eqTrinket", "1,100", DropPreset.DropCutoffTypes.shop);
		}},
		//
		// --- shopStandGamble---
		//
		{ "shopStandBronzeGamble", (dropPreset) => {
			// The gamble stands use common cutoff with underscore-prefixed tags. bronzeSurprise,
			// silverSurprise and goldSurprise further down are separate keys that use
			// story,equipment with the gamble cutoffs.
			dropPreset.addToPreset_Replace("_bronzeSurprise", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "shopStandSilverGamble", (dropPreset) => {
			dropPreset.addToPreset_Replace("_silverSurprise", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "shopStandGoldGamble", (dropPreset) => {
			dropPreset.addToPreset_Replace("_goldSurprise", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		//
		// --- shopStandGimmick ---
		//
		{ "shopStandMolla", (dropPreset) => {
			// The two gimmick stands are the only shop entries with unique cutoff.
			dropPreset.addToPreset_Replace("equipmentMolla", "1,100", DropPreset.DropCutoffTypes.unique);
		}},
		{ "shopStandModem", (dropPreset) => {
			dropPreset.addToPreset_Replace("equipmentModem", "1,100", DropPreset.DropCutoffTypes.unique);
		}},
		//
		// --- Keyness ---
		//
		{ "redKey", (dropPreset) => {
			// The four key entries differ only in their "_<colour>_key" tag; each is a single
			// "1,100" line at common cutoff.
			dropPreset.addToPreset_Replace("_red_key", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "greenKey", (dropPreset) => {
			dropPreset.addToPreset_Replace("_green_key", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "yellowKey", (dropPreset) => {
			dropPreset.addToPreset_Replace("_yellow_key", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "purpleKey", (dropPreset) => {
			dropPreset.addToPreset_Replace("_purple_key", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		//
		// --- _itemstands ---
		//
		{ "itemStandSimple", (dropPreset) => {
			// itemStandSimple and itemStandAdvanced pass the same arguments as shopStandSmall, so
			// all three fill a preset identically.
			dropPreset.addToPreset_And("story,equipment", "1,100", DropPreset.DropCutoffTypes.shop);
		}},
		{ "itemStandAdvanced", (dropPreset) => {
			dropPreset.addToPreset_And("story,equipment", "1,100", DropPreset.DropCutoffTypes.shop);
		}},
		{ "throwableStand", (dropPreset) => {
			// throwableStand uses _And on "throwable", while tutorialThrowableStand below uses
			// _Replace on "anyRock", the same call as the anyRock entry.
			dropPreset.addToPreset_And("throwable", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "tutorialThrowableStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("anyRock", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "superchargerStand", (dropPreset) => {
			// Same single call as the "supercharger" entry further down.
			dropPreset.addToPreset_Replace("supercharger", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaPowerStand", (dropPreset) => {
			// The arena stands are each one _Replace line with "1,100" at world cutoff. The
			// exception is frozenArenaItemStand, which uses unique cutoff on arena,equipment,
			// matching arenaChest's first line.
			dropPreset.addToPreset_Replace("arenaPowerup", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaBombStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("_bomb", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaJellyStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("_greenjelly", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaShieldStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("_arenaShieldPotion", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "bakeryArenaStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("donutFactory", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaInstaGibStaffStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("_instaGibStaff", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaThrowMasteryStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("_yellowPotion", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaSpringStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("_arenaSpringTool", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "frozenArenaItemStand", (dropPreset) => {
			dropPreset.addToPreset_Replace("arena,equipment", "1,100", DropPreset.DropCutoffTypes.unique);
		}},
		//
		// --- _elemental blocks ---
		//
		{ "elementalBlock", (dropPreset) => {
			// The resource call comes first here, (1, 1), against genericPawn's (1, 0).
			// grassLoot's "0,50|1,50" second values total 100, and worldlifePill is appended last.
			dropPreset.addToPreset_Resource(1, 1);
			dropPreset.addToPreset_Replace("grassLoot", "0,50|1,50", DropPreset.DropCutoffTypes.world);
			worldlifePill(dropPreset);
		}},
		//
		// --- _worldItemDrop ---
		//
		{ "worldItemDrop", (dropPreset) => {
			// Same "0,999|1,1" pattern as worldlifePill, applied to story,equipment.
			dropPreset.addToPreset_Replace("story,equipment", "0,999|1,1", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- X ---
		//
		{ "genericExtraThrowable", (dropPreset) => {
			// Each entry in this group only forwards to the helper of the same name. A helper
			// change therefore alters both its entry and every composite that calls it.
			genericExtraThrowable(dropPreset);
		}},
		{ "worldsupercharger", (dropPreset) => {
			worldsupercharger(dropPreset);
		}},
		{ "smallsupercharger", (dropPreset) => {
			smallsupercharger(dropPreset);
		}},
		{ "mediumsupercharger", (dropPreset) => {
			mediumsupercharger(dropPreset);
		}},
		{ "bigsupercharger", (dropPreset) => {
			bigsupercharger(dropPreset);
		}},
		{ "supercharger", (dropPreset) => {
			// A single "1,100" main call. partysupercharger below repeats it and adds the same
			// pattern on the Extra call.
			dropPreset.addToPreset_Replace("supercharger", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "partysupercharger", (dropPreset) => {
			dropPreset.addToPreset_Replace("supercharger", "1,100", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("supercharger", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "worldlifePill", (dropPreset) => {
			worldlifePill(dropPreset);
		}},
		{ "smalllifePill", (dropPreset) => {
			smalllifePill(dropPreset);
		}},
		{ "mediumlifePill", (dropPreset) => {
			mediumlifePill(dropPreset);
		}},
		{ "lifePill", (dropPreset) => {
			// Unlike the lifePill tiers above, this is one "1,100" line rather than a helper.
			dropPreset.addToPreset_Replace("lifePill", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- genericpawn ---
		//
		{ "genericPawn", (dropPreset) => {
			// Runs the genericPawn helper; the region pawns below use the same base.
			genericPawn(dropPreset);
		}},
		//
		// --- genericbully ---
		//
		{ "genericBully", (dropPreset) => {
			// Plain bully with no region line, the starting point of every region bully.
			genericBully(dropPreset);
		}},
		//
		// --- genericboss ---
		//
		{ "genericBoss", (dropPreset) => {
			// Plain boss with no bigChest line.
			genericBoss(dropPreset);
		}},
		//
		// --- universals ---
		//
		{ "universalPawn", (dropPreset) => {
			genericPawn(dropPreset);
			// The only region-style pawn that adds its equipment line through _And. The other
			// pawns use _Replace with the same "0,95|1,5" pattern.
			dropPreset.addToPreset_And("universal,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
		}},
		{ "universalBully", (dropPreset) => {
			genericBully(dropPreset);
			// The universal tag on the standard bully chest line; other regions substitute their
			// own tag with the same "0,90|1,10".
			dropPreset.addToPreset_Replace("universal,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "universalBoss", (dropPreset) => {
			// Runs through the universalBoss helper, which goldPawn also uses.
			universalBoss(dropPreset);
		}},
		//
		// --- hills ---
		//
		{ "hillsPawn", (dropPreset) => {
			// Forwards to the hillsPawn helper; hillsBully and hillsBoss follow the inline region
			// pattern.
			hillsPawn(dropPreset);
		}},
		{ "hillsBully", (dropPreset) => {
			genericBully(dropPreset);
			// Same bully layout as universalBully, with hills as the chest tag.
			dropPreset.addToPreset_Replace("hills,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "hillsBoss", (dropPreset) => {
			genericBoss(dropPreset);
			dropPreset.addToPreset_Replace("hills,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- volcano ---
		//
		{ "volcanoPawn", (dropPreset) => {
			// Inline equivalent of the hillsPawn and oceanPawn helpers with the volcano tag.
			genericPawn(dropPreset);
			dropPreset.addToPreset_Replace("volcano,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
		}},
		{ "volcanoBully", (dropPreset) => {
			genericBully(dropPreset);
			dropPreset.addToPreset_Replace("volcano,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "volcanoBoss", (dropPreset) => {
			genericBoss(dropPreset);
			// Boss layout: genericBoss, then a "volcano,bigChest" line with "1,100".
			dropPreset.addToPreset_Replace("volcano,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- ancient ---
		//
		{ "ancientPawn", (dropPreset) => {
			genericPawn(dropPreset);
			dropPreset.addToPreset_Replace("ancient,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
		}},
		{ "wraithDrop", (dropPreset) => {
			// ancientPawn's two steps plus an always-present "_lightBulb" line with "1,100".
			genericPawn(dropPreset);
			dropPreset.addToPreset_Replace("ancient,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("_lightBulb", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "ancientBully", (dropPreset) => {
			genericBully(dropPreset);
			dropPreset.addToPreset_Replace("ancient,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "ancientBoss", (dropPreset) => {
			genericBoss(dropPreset);
			dropPreset.addToPreset_Replace("ancient,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "crystalPawn", (dropPreset) => {
			genericPawn(dropPreset);
			dropPreset.addToPreset_Replace("crystal,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
		}},
		{ "crystalBully", (dropPreset) => {
			genericBully(dropPreset);
			// The only bully that adds a food line ("2,80|3,20", the same pattern as supplySmall)
			// before its stdChest line.
			dropPreset.addToPreset_Replace("food", "2,80|3,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("crystal,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "crystalBoss", (dropPreset) => {
			genericBoss(dropPreset);
			dropPreset.addToPreset_Replace("crystal,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- Realm of Fear ---
		//
		{ "realPawn", (dropPreset) => {
			// genericPawn's steps minus genericExtraThrowable. It then adds a universal equipment
			// line and a main "throwable,real" line with "0,50|1,50".
			worldsupercharger(dropPreset);
			worldlifePill(dropPreset);
			dropPreset.addToPreset_Resource(1, 0);
			dropPreset.addToPreset_Replace("universal,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("throwable,real", "0,50|1,50", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- wpd ---
		//
		{ "wpdPawn", (dropPreset) => {
			genericPawn(dropPreset);
			// Pawn layout with the wpd tag; wpdBully and wpdBoss follow the bully and boss
			// layouts.
			dropPreset.addToPreset_Replace("wpd,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
		}},
		{ "wpdBully", (dropPreset) => {
			genericBully(dropPreset);
			dropPreset.addToPreset_Replace("wpd,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "wpdBoss", (dropPreset) => {
			genericBoss(dropPreset);
			dropPreset.addToPreset_Replace("wpd,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- ocean ---
		//
		{ "oceanPawn", (dropPreset) => {
			// Forwards to the oceanPawn helper, which uramakiBombThrowable also calls.
			oceanPawn(dropPreset);
		}},
		{ "oceanBully", (dropPreset) => {
			genericBully(dropPreset);
			dropPreset.addToPreset_Replace("ocean,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "oceanBoss", (dropPreset) => {
			genericBoss(dropPreset);
			dropPreset.addToPreset_Replace("ocean,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- daw ---
		//
		{ "dawPawn", (dropPreset) => {
			genericPawn(dropPreset);
			// Pawn layout with the daw tag.
			dropPreset.addToPreset_Replace("daw,equipment", "0,95|1,5", DropPreset.DropCutoffTypes.world);
		}},
		{ "dawBully", (dropPreset) => {
			genericBully(dropPreset);
			dropPreset.addToPreset_Replace("daw,stdChest", "0,90|1,10", DropPreset.DropCutoffTypes.world);
		}},
		{ "dawBoss", (dropPreset) => {
			genericBoss(dropPreset);
			dropPreset.addToPreset_Replace("daw,bigChest", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- gold ---
		//
		{ "goldPawn", (dropPreset) => {
			// universalBoss already runs genericBoss, which makes addToPreset_Resource(14, 6).
			// This line makes a second call with the same values, so the resource method runs
			// twice for goldPawn.
			universalBoss(dropPreset);
			dropPreset.addToPreset_Resource(14, 6);
		}},
		//
		// --- coconuts ---
		//
		{ "coconut", (dropPreset) => {
			// The only single-pair pattern here whose first value is 2 rather than 1.
			dropPreset.addToPreset_Replace("coconutPart", "2,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- Throwables ---
		//
		{ "anyRock", (dropPreset) => {
			// The throwable entries are each one "1,100" line whose tag matches the key.
			dropPreset.addToPreset_Replace("anyRock", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "plant", (dropPreset) => {
			dropPreset.addToPreset_Replace("plant", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "explosive", (dropPreset) => {
			dropPreset.addToPreset_Replace("explosive", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- chests ---
		//
		{ "supplySmall", (dropPreset) => {
			// The three supply sizes share one layout: food on the main call, food on the Extra
			// call, then powerUp. Here the patterns are "2,80|3,20", "0,50|1,50" and "1,20|0,80".
			dropPreset.addToPreset_Replace("food", "2,80|3,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("food", "0,50|1,50", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("powerUp", "1,20|0,80", DropPreset.DropCutoffTypes.world);
		}},
		{ "equipBag", (dropPreset) => {
			// Equipment at champion cutoff through _And, plus the (4, 2) resource call
			// normalChestBase also makes.
			dropPreset.addToPreset_And("story,equipment", "1,100", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Resource(4, 2);
		}},
		{ "moneyBag", (dropPreset) => {
			// The 0.5f shows that the second parameter of addToPreset_Resource takes a float.
			// largeMoneyBag passes (3, 1), and extraLifeKibbles passes 0 as its first argument
			// with 7.0f as its second.
			dropPreset.addToPreset_Resource(1, 0.5f);
		}},
		{ "largeMoneyBag", (dropPreset) => {
			dropPreset.addToPreset_Resource(3, 1);
		}},
		{ "extraLifeKibbles", (dropPreset) => {
			dropPreset.addToPreset_Resource(0, 7.0f);
		}},
		{ "supplyMedium", (dropPreset) => {
			// Medium size: the Extra food call becomes "1,100", and powerUp rises to "1,50|0,50".
			dropPreset.addToPreset_Replace("food", "2,80|3,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("food", "1,100", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("powerUp", "1,50|0,50", DropPreset.DropCutoffTypes.world);
		}},
		{ "supplyLocker", (dropPreset) => {
			dropPreset.addToPreset_Replace("food", "1,80|2,20", DropPreset.DropCutoffTypes.world);
			// The lockerItem line uses common cutoff while the food and powerUp lines use world.
			dropPreset.addToPreset_Replace("lockerItem", "0,90|1,10", DropPreset.DropCutoffTypes.common);
			dropPreset.addToPreset_Replace("powerUp", "1,10|0,90", DropPreset.DropCutoffTypes.world);
		}},
		{ "supplyBig", (dropPreset) => {
			// Big size: a three-pair main food pattern whose second values are 10 + 60 + 30 = 100.
			dropPreset.addToPreset_Replace("food", "2,10|3,60|4,30", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("food", "1,80|2,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("powerUp", "1,80|0,20", DropPreset.DropCutoffTypes.world);
		}},
		{ "supplyCrateCall", (dropPreset) => {
			// Inline food and powerUp lines come first, followed by the worldlifePill and
			// worldsupercharger helpers.
			dropPreset.addToPreset_Replace("food", "1,80|2,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("powerUp", "0,70|1,30", DropPreset.DropCutoffTypes.world);
			worldlifePill(dropPreset);
			worldsupercharger(dropPreset);
		}},
		{ "malvagiusFinal", (dropPreset) => {
			dropPreset.addToPreset_Replace("malvagiusSupply", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		{ "monsterBomb", (dropPreset) => {
			dropPreset.addToPreset_Replace("monsterBomb", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		// --- singles ---
		//
		{ "jellyPotion", (dropPreset) => {
			// Three pairs whose second values are 49 + 49 + 2 = 100.
			dropPreset.addToPreset_Replace("slimePart", "1,49|2,49|3,2", DropPreset.DropCutoffTypes.world);
		}},
		{ "cryptVase", (dropPreset) => {
			// Adds the same (1, 0) resource call that genericPawn makes.
			dropPreset.addToPreset_Replace("remains", "0,60|1,40", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Resource(1, 0);
		}},
		{ "lavaEgg", (dropPreset) => {
			dropPreset.addToPreset_Replace("lavaEgg", "1,100", DropPreset.DropCutoffTypes.world);
		}},

		{ "watermelon", (dropPreset) => {
			// watermelon and melon differ only in tag; both use "2,80|3,20" on the main call and
			// "0,80|1,20" on the Extra call.
			dropPreset.addToPreset_Replace("watermelonPart", "2,80|3,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("watermelonPart", "0,80|1,20", DropPreset.DropCutoffTypes.world);
		}},
		{ "melon", (dropPreset) => {
			dropPreset.addToPreset_Replace("melonPart", "2,80|3,20", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("melonPart", "0,80|1,20", DropPreset.DropCutoffTypes.world);
		}},
		{ "walnut", (dropPreset) => {
			// One-pattern part drop; fishCan below uses the same main pattern and adds an Extra
			// call.
			dropPreset.addToPreset_Replace("walnutPart", "1,60|2,40", DropPreset.DropCutoffTypes.world);
		}},
		{ "fishCan", (dropPreset) => {
			dropPreset.addToPreset_Replace("fishCanPart", "1,60|2,40", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("fishCanPart", "0,75|1,25", DropPreset.DropCutoffTypes.world);
		}},
		{ "foodContainer", (dropPreset) => {
			// The resource call precedes the food lines here. The main food pattern
			// "2,50|3,45|4,5" and the Extra "0,70|1,30" are reused by the fruit, meat and sweet
			// chests with a second tag.
			dropPreset.addToPreset_Resource(1, 0);
			dropPreset.addToPreset_Replace("food", "2,50|3,45|4,5", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("food", "0,70|1,30", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("powerUp", "1,10|0,90", DropPreset.DropCutoffTypes.world);
		}},
		{ "fruitChest", (dropPreset) => {
			// Same food patterns as foodContainer with the plant tag added; there is no resource
			// or powerUp call.
			dropPreset.addToPreset_Replace("plant,food", "2,50|3,45|4,5", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("plant,food", "0,70|1,30", DropPreset.DropCutoffTypes.world);
		}},
		{ "meatChest", (dropPreset) => {
			dropPreset.addToPreset_Replace("meat,food", "2,50|3,45|4,5", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("meat,food", "0,70|1,30", DropPreset.DropCutoffTypes.world);
		}},
		{ "sweetChest", (dropPreset) => {
			dropPreset.addToPreset_Replace("cake,food", "2,50|3,45|4,5", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("cake,food", "0,70|1,30", DropPreset.DropCutoffTypes.world);
		}},
		{ "lavaBakeryBox", (dropPreset) => {
			// Volcano cake with the "2,80|3,20" pattern.
			dropPreset.addToPreset_Replace("volcano,cake", "2,80|3,20", DropPreset.DropCutoffTypes.world);
		}},
		{ "powerUpBox", (dropPreset) => {
			// A single pair "2,100" on the main call, followed by an Extra powerUp call.
			dropPreset.addToPreset_Replace("powerUp", "2,100", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("powerUp", "0,70|1,30", DropPreset.DropCutoffTypes.world);
		}},
		{ "arenaChest", (dropPreset) => {
			// Equipment uses unique cutoff. The throwable lines use _And on both the main and
			// Extra calls, and powerUp uses a "2,50|1,50" pattern.
			dropPreset.addToPreset_Replace("arena,equipment", "1,100", DropPreset.DropCutoffTypes.unique);
			dropPreset.addToPreset_And("throwable", "1,100", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_And("throwable", "0,50|1,50", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("powerUp", "2,50|1,50", DropPreset.DropCutoffTypes.world);
		}},




		//
		// --- normal chests ---
		//
		{ "normalChestBase", (dropPreset) => {
			// The chest bases are exposed under their helper names.
			normalChestBase(dropPreset);
		}},
		{ "bigChestBase", (dropPreset) => {
			bigChestBase(dropPreset);
		}},
		{ "universalChest", (dropPreset) => {
			// Gives the same preset as stealthChest, which calls the same helper.
			universalChest(dropPreset);
		}},
		{ "bigUniversalChest", (dropPreset) => {
			bigChestBase(dropPreset);
			// Six equipment calls: main and Extra for each of world, champion and boss. Champion
			// rises to "1,45|0,55" and "1,25|0,75" from universalChest's "1,25|0,75" and
			// "1,15|0,85", and boss adds "1,95|2,5" and "1,35|0,65". The big region chests repeat
			// these six patterns.
			dropPreset.addToPreset_Replace("universal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("universal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("universal,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("universal,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("universal,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("universal,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);

		}},
		{ "volcanoChest", (dropPreset) => {
			normalChestBase(dropPreset);
			// Inline copy of universalChest's equipment and powerUp lines with the volcano tag.
			dropPreset.addToPreset_Replace("volcano,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("volcano,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("volcano,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("volcano,equipment", "1,15|0,85", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("powerUp", "1,50|0,50", DropPreset.DropCutoffTypes.world);
		}},
		{ "bigVolcanoChest", (dropPreset) => {
			// Big layout: bigChestBase, then the six patterns of bigUniversalChest with the
			// volcano tag.
			bigChestBase(dropPreset);
			dropPreset.addToPreset_Replace("volcano,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("volcano,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("volcano,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("volcano,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("volcano,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("volcano,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);

		}},
		{ "hillsChest", (dropPreset) => {
			// Small chest layout, hills tag.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("hills,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("hills,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("hills,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("hills,equipment", "1,15|0,85", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("powerUp", "1,50|0,50", DropPreset.DropCutoffTypes.world);
		}},
		{ "bigHillsChest", (dropPreset) => {
			bigChestBase(dropPreset);
			dropPreset.addToPreset_Replace("hills,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("hills,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("hills,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("hills,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("hills,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("hills,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);
		}},
		{ "ancientChest", (dropPreset) => {
			// Small chest layout, ancient tag.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("ancient,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("ancient,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("ancient,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("ancient,equipment", "1,15|0,85", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("powerUp", "1,50|0,50", DropPreset.DropCutoffTypes.world);

		}},
		{ "bigAncientChest", (dropPreset) => {
			bigChestBase(dropPreset);
			dropPreset.addToPreset_Replace("ancient,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("ancient,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("ancient,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("ancient,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("ancient,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("ancient,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);

		}},
		{ "crystalChest", (dropPreset) => {
			// Small chest layout, crystal tag.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("crystal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("crystal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("crystal,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("crystal,equipment", "1,15|0,85", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("powerUp", "1,50|0,50", DropPreset.DropCutoffTypes.world);

		}},
		{ "bigCrystalChest", (dropPreset) => {
			bigChestBase(dropPreset);
			dropPreset.addToPreset_Replace("crystal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("crystal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("crystal,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("crystal,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("crystal,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("crystal,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);

		}},
		{ "wpdChest", (dropPreset) => {
			// World calls use the universal tag, while the champion and boss calls use the wpd tag
			// with the big-chest patterns, all on a normalChestBase base and with no powerUp line.
			// oceanChest and dawChest follow this same layout.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("universal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("universal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("wpd,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("wpd,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("wpd,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("wpd,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);
		}},
		{ "wpdChestMinor", (dropPreset) => {
			// normalChestBase plus lockerItem: "1,100" on the main call and "1,20|0,80" on the
			// Extra call.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("lockerItem", "1,100", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("lockerItem", "1,20|0,80", DropPreset.DropCutoffTypes.world);
		}},
		{ "wpdTutorialChestWeapons", (dropPreset) => {
			// The three tutorial chests run normalChestBase and then put one tag on both the main
			// and Extra calls with "1,100" at common cutoff. The tutorial stands below make only
			// the main call.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("tutorialWeapon", "1,100", DropPreset.DropCutoffTypes.common);
			dropPreset.addToPresetExtra_Replace("tutorialWeapon", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "wpdTutorialChestGear", (dropPreset) => {
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("tutorialGear", "1,100", DropPreset.DropCutoffTypes.common);
			dropPreset.addToPresetExtra_Replace("tutorialGear", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "wpdTutorialChestOffhand", (dropPreset) => {
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("tutorialOffhand", "1,100", DropPreset.DropCutoffTypes.common);
			dropPreset.addToPresetExtra_Replace("tutorialOffhand", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "wpdTutorialStandOffhand", (dropPreset) => {
			dropPreset.addToPreset_Replace("tutorialOffhand", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "wpdTutorialStandWeapons", (dropPreset) => {
			dropPreset.addToPreset_Replace("tutorialWeapon", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		{ "syderDisk", (dropPreset) => {
			// A single common-cutoff line.
			dropPreset.addToPreset_Replace("syderTrinket", "1,100", DropPreset.DropCutoffTypes.common);
		}},

		{ "oceanChest", (dropPreset) => {
			// Same layout as wpdChest, with the ocean tag for champion and boss.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("universal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("universal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("ocean,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("ocean,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("ocean,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("ocean,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);

		}},


		{ "dawChest", (dropPreset) => {
			// Same layout as wpdChest, with the daw tag for champion and boss.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("universal,equipment", "1,90|2,10", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPresetExtra_Replace("universal,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("daw,equipment", "1,45|0,55", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPresetExtra_Replace("daw,equipment", "1,25|0,75", DropPreset.DropCutoffTypes.champion);
			dropPreset.addToPreset_Replace("daw,equipment", "1,95|2,5", DropPreset.DropCutoffTypes.boss);
			dropPreset.addToPresetExtra_Replace("daw,equipment", "1,35|0,65", DropPreset.DropCutoffTypes.boss);

		}},
		//
		// --- preorder ---
		//
		{ "PC_Preorder_Chest", (dropPreset) => {
			// Each preorder chest uses nounique cutoff on all three lines: story,equipment, then
			// its own preorder tag on the main and Extra calls.
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.nounique);
			dropPreset.addToPreset_Replace("PC_DLC_preorder,equipment", "1,100", DropPreset.DropCutoffTypes.nounique);
			dropPreset.addToPresetExtra_Replace("PC_DLC_preorder,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.nounique);
		}},
		{ "PS4_Preorder_Chest", (dropPreset) => {
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.nounique);
			dropPreset.addToPreset_Replace("PS4_DLC_preorder,equipment", "1,100", DropPreset.DropCutoffTypes.nounique);
			dropPreset.addToPresetExtra_Replace("PS4_DLC_preorder,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.nounique);
		}},
		{ "SWITCH_Preorder_Chest", (dropPreset) => {
			normalChestBase(dropPreset);
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.nounique);
			dropPreset.addToPreset_Replace("Switch_DLC_preorder,equipment", "1,100", DropPreset.DropCutoffTypes.nounique);
			dropPreset.addToPresetExtra_Replace("Switch_DLC_preorder,equipment", "1,40|0,60", DropPreset.DropCutoffTypes.nounique);
		}},
		
		//
		//---Unique chests---
		//
		{ "stealthChest", (dropPreset) => {
			// Forwards to universalChest, so it matches that entry exactly.
			universalChest(dropPreset);
		}},
		{ "uniqueChest", (dropPreset) => {
			normalChestBase(dropPreset);
			// normalChestBase plus story,equipment at unique cutoff.
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.unique);
		}},
		{ "mimicChest", (dropPreset) => {
			// This chest has no chest base: "remains" with "2,60|3,40", then Mimic at unique
			// cutoff.
			dropPreset.addToPreset_Replace("remains", "2,60|3,40", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("Mimic", "1,100", DropPreset.DropCutoffTypes.unique);
		}},
		//
		//---Surprises---
		//
		{ "bronzeSurprise", (dropPreset) => {
			// The three surprises differ only in their gamble cutoff; tag and pattern are the
			// same.
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.gambleBronze);
		}},
		{ "silverSurprise", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.gambleSilver);
		}},
		{ "goldSurprise", (dropPreset) => {
			dropPreset.addToPreset_Replace("story,equipment", "1,100", DropPreset.DropCutoffTypes.gambleGold);
		}},
		//
		//---lava minion ---
		//
		{ "lavaLordMinion", (dropPreset) => {
			// A single world line. The key and the tag differ in the case of one letter, and the
			// key must be looked up exactly as written.
			dropPreset.addToPreset_Replace("lavalordMinion", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---iceorb---
		//
		{ "iceOrb", (dropPreset) => {
			// Three pairs with first values 0, 1 and 2; the second values are 40 + 50 + 10 = 100.
			dropPreset.addToPreset_Replace("iceOrb", "0,40|1,50|2,10", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---Boss drops---
		//
		{ "bombDrop", (dropPreset) => {
			// Same call as arenaBombStand.
			dropPreset.addToPreset_Replace("_bomb", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		
		//
		//---fire boss throwable drop---
		//
		{ "fireBossThrowbaleCake", (dropPreset) => {
			// Callers must use the key spelling shown here, since the dictionary matches keys
			// exactly.
			dropPreset.addToPreset_Replace("volcano,cake", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---fire boss throwable drop---
		//
		{ "fireBossThrowbaleRock", (dropPreset) => {
			dropPreset.addToPreset_Replace("volcano,anyRock", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---pawn throwable drop---
		//
		{ "fireBulletSpawner", (dropPreset) => {
			// The bullet spawners combine "pawn" with a region tag (volcano, space, ancient), each
			// as "1,100".
			dropPreset.addToPreset_Replace("pawn,volcano", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---pawn throwable drop---
		//
		{ "alienBulletSpawner", (dropPreset) => {
			dropPreset.addToPreset_Replace("pawn,space", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---pawn throwable drop---
		//
		{ "ancientBulletSpawner", (dropPreset) => {
			dropPreset.addToPreset_Replace("pawn,ancient", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---dawCaneMeteor---
		//
		{ "dawCaneMeteor", (dropPreset) => {
			// A single world line.
			dropPreset.addToPreset_Replace("dawMeteor", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//---powerUp Spawner---
		//
		{ "randomPowerUp", (dropPreset) => {
			// Uses common cutoff, unlike the world cutoff every other powerUp line in this table
			// uses.
			dropPreset.addToPreset_Replace("powerUp", "1,100", DropPreset.DropCutoffTypes.common);
		}},
		//
		//---Grass Loot---
		//
		{ "worldGrassDrop", (dropPreset) => {
			// "0,19|1,1" second values total 20, against elementalBlock's "0,50|1,50" on the same
			// tag. worldlifePill follows.
			dropPreset.addToPreset_Replace("grassLoot", "0,19|1,1", DropPreset.DropCutoffTypes.world);
			worldlifePill(dropPreset);
		}},
		//
		//---dawCandy---
		//
		{ "dawCandy", (dropPreset) => {
			// A single world line whose tag matches the key.
			dropPreset.addToPreset_Replace("dawCandy", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		
		//
		//---ocean boss fish throwables---
		//
		{ "uramakiBombThrowable", (dropPreset) => {
			// Runs the whole oceanPawn set first, then adds explosive with "1,100".
			oceanPawn(dropPreset);
			dropPreset.addToPreset_Replace("explosive", "1,100", DropPreset.DropCutoffTypes.world);
		}},
		//
		//--alberosaggio pawn drop stuff---
		//
		{ "alberoSaggioPawn", (dropPreset) => {
			// No pawn base: a food line with "1,100" and a "_bomb" line with "0,50|1,50".
			dropPreset.addToPreset_Replace("food", "1,100", DropPreset.DropCutoffTypes.world);
			dropPreset.addToPreset_Replace("_bomb", "0,50|1,50", DropPreset.DropCutoffTypes.world);
		}},
		
		
	};
}
