/*
 * Declares the hand-written part of the unit catalogue as a static dictionary from unit name to
 * GameUnitInformation, built once when the class is first initialized. Entries set some of
 * prefabPath, onSpawnLogic, rpgUnitType, onSpawnTags, overrideDefaultAI and a createGameUnit
 * delegate. initializeCustomGameUnits runs each delegate once against a fresh stats container,
 * clears it, and registers the entry's key and prefab path with GameUnitFactory. Because the
 * lookup methods search this table before allGameUnitsDefinitionsNew, a name defined here hides a
 * parsed record of the same name, and the onSpawnLogic values already carry the Defaults/ prefix
 * that the parser adds to SPAWN_LOGIC values.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameUnitsManager
{
	/// <summary>
	/// The collection initializer calls Add for each pair, so a repeated key throws during type
	/// initialization and the whole class becomes unusable. Keys are compared case-sensitively.
	/// Several entries share a prefab under different keys: the sharedInventory and
	/// sharedStashInventory0 to 4 units differ only by key, and each Delayed spawn point reuses its
	/// plain counterpart's prefab with different onSpawnLogic. The coin and dogCookie entries give
	/// an empty delegate, which leaves their container as freshly created.
	/// </summary>
	public static Dictionary<string, GameUnitInformation> customGameUnitsDefinitions = new Dictionary<string, GameUnitInformation>
	{
		{
			"Academy_ArmorsShop",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_ArmorsShop"
			}
		},
		{
			"Academy_SalamiBank",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_SalamiBank"
			}
		},
		{
			"Academy_ComicsHouse",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_ComicsHouse"
			}
		},
		{
			"Academy_ShinyMuffin",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_ShinyMuffin"
			}
		},
		{
			"Academy_Houselab",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_Houselab"
			}
		},
		{
			"Academy_SwordsShop",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_SwordsShop"
			}
		},
		{
			"Academy_Tavern",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/Academy_Tavern"
			}
		},
		{
			"Academy_Building_Door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/academy_building_door"
			}
		},
		{
			"Academy_Streetlamp",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/academy_streetlamp"
			}
		},
		{
			"Academy_Bench",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/academy_bench"
			}
		},
		{
			"Academy_Flowerpotp",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/academy_flowerpot"
			}
		},
		{
			"Academy_Flowerpot_weird",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/Building",
				prefabPath = "StaticObjects/Buildings/academy_flowerpot_weird"
			}
		},
		{
			"sharedInventory",
			new GameUnitInformation
			{
				rpgUnitType = RPGUnit.RpgUnitType.SharedInventory,
				prefabPath = "Objects/sharedInventory"
			}
		},
		{
			"sharedStashInventory0",
			new GameUnitInformation
			{
				rpgUnitType = RPGUnit.RpgUnitType.SharedInventory,
				prefabPath = "Objects/sharedInventory"
			}
		},
		{
			"sharedStashInventory1",
			new GameUnitInformation
			{
				rpgUnitType = RPGUnit.RpgUnitType.SharedInventory,
				prefabPath = "Objects/sharedInventory"
			}
		},
		{
			"sharedStashInventory2",
			new GameUnitInformation
			{
				rpgUnitType = RPGUnit.RpgUnitType.SharedInventory,
				prefabPath = "Objects/sharedInventory"
			}
		},
		{
			"sharedStashInventory3",
			new GameUnitInformation
			{
				rpgUnitType = RPGUnit.RpgUnitType.SharedInventory,
				prefabPath = "Objects/sharedInventory"
			}
		},
		{
			"sharedStashInventory4",
			new GameUnitInformation
			{
				rpgUnitType = RPGUnit.RpgUnitType.SharedInventory,
				prefabPath = "Objects/sharedInventory"
			}
		},
		{
			"PlayerStart",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// PlayerStart writes 0 to keys 116 and 117 of group 14;
					// createStats_DefaultEquipment sets key 116 of that group to 1. ScenePrefab,
					// Navmesh, Placeholder, TilemapNavmesh, Spline, LogicEngineDummy and Trigger
					// repeat this same pair of zero writes.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					// PlayerStart sets no onSpawnLogic, so that field keeps its default, unlike
					// PlayerRegroupArea just below, which names Defaults/PlayerRegroupArea.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/UnifiedSpawnPoint"
			}
		},
		{
			"PlayerRegroupArea",
			new GameUnitInformation
			{
				prefabPath = "Objects/PlayerRegroupArea",
				onSpawnLogic = "Defaults/PlayerRegroupArea"
			}
		},
		{
			"RespawnDenyArea",
			new GameUnitInformation
			{
				prefabPath = "StaticObjects/RespawnDenyArea"
			}
		},
		{
			"SmartElevator1",
			new GameUnitInformation
			{
				prefabPath = "Objects/smartElevator1"
			}
		},
		{
			"SmartElevator2",
			new GameUnitInformation
			{
				prefabPath = "Objects/smartElevator2"
			}
		},
		{
			"SmartElevator3",
			new GameUnitInformation
			{
				prefabPath = "Objects/smartElevator3"
			}
		},
		{
			"SmartElevator4",
			new GameUnitInformation
			{
				prefabPath = "Objects/smartElevator4"
			}
		},
		{
			"RespawnArea",
			new GameUnitInformation
			{
				prefabPath = "Objects/firepitRespawnArea"
			}
		},
		{
			"Academy_Thin_Double_Door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/academy_thin_double_door"
			}
		},
		{
			"Academy_Thin_Door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/academy_thin_door"
			}
		},
		{
			"Academy_Thin_Wc_Door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/academy_thin_wc_door"
			}
		},
		{
			"Monastery_Thin_Wc_Door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/monastery_thin_wc_door"
			}
		},
		{
			"GenericStateChangingObject",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/GenericStateChangingObject"
			}
		},
		{
			"CakeVillaDoor",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/cake_villa_door"
			}
		},
		{
			"CryptStateChangingObject",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/CryptStateChangingObject"
			}
		},
		{
			"RealStateChangingObject",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/GenericStateChangingObject",
				prefabPath = "StaticObjects/RealStateChangingObject"
			}
		},
		{
			"PlayerTrigger",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/PlayerTrigger",
				prefabPath = "StaticObjects/PlayerTrigger"
			}
		},
		{
			"PlayerTriggerBig",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/PlayerTrigger",
				prefabPath = "StaticObjects/PlayerTriggerBig"
			}
		},
		{
			"PlayerTriggerWide",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/PlayerTrigger",
				prefabPath = "StaticObjects/PlayerTriggerWide"
			}
		},
		{
			"PlayerTriggerHuge",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/PlayerTrigger",
				prefabPath = "StaticObjects/PlayerTriggerHuge"
			}
		},
		{
			"RoomSingleSpawnPoint",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/RoomSingleSpawnPoint",
				prefabPath = "StaticObjects/LogicRoomSingleSpawnPoint"
			}
		},
		{
			"DelayedRoomSingleSpawnPoint",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/DelayedRoomSingleSpawnPoint",
				prefabPath = "StaticObjects/LogicRoomSingleSpawnPoint"
			}
		},
		{
			"RoomPackSpawnPoint",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/RoomPackSpawnPoint",
				prefabPath = "StaticObjects/LogicRoomPackSpawnPoint"
			}
		},
		{
			"DelayedRoomPackSpawnPoint",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/DelayedRoomPackSpawnPoint",
				prefabPath = "StaticObjects/LogicRoomPackSpawnPoint"
			}
		},
		{
			"Elevator",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator"
			}
		},
		{
			"Elevator_row5",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator_row5"
			}
		},
		{
			"ElevatorCrypt",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator_crypt"
			}
		},
		{
			"ElevatorCryptLarge",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator_crypt_large"
			}
		},
		{
			"ElevatorVolcano",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator_volcano"
			}
		},
		{
			"ElevatorBakeryLarge",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator_bakery_large"
			}
		},
		{
			"ElevatorBakerySmall",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/elevator",
				prefabPath = "Objects/elevator_bakery_small"
			}
		},
		{
			"dirt_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/dirt_door"
			}
		},
		{
			"dirtsand_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/dirtsand_door"
			}
		},
		{
			"greybricks_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/greybricks_door"
			}
		},
		{
			"small_fence_gate",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hills_door"
			}
		},
		{
			"hills_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hills_door"
			}
		},
		{
			"ocean_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/ocean_grey_door_walkable"
			}
		},
		{
			"hills_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hills_door_walkable"
			}
		},
		{
			"redcave_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/redcave_door"
			}
		},
		{
			"hills_archway_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hills_archway_door_walkable"
			}
		},
		{
			"lavillage_archway_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/lavillage_archway_door_walkable"
			}
		},
		{
			"bakery_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/bakery_door_office"
			}
		},
		{
			"bakery_door_reinforced",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/bakery_door_reinforced"
			}
		},
		{
			"moon_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/moon_door"
			}
		},
		{
			"monastery_door_in",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/monastery_door_in"
			}
		},
		{
			"monastery_door_in_out",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/monastery_door_in_out"
			}
		},
		{
			"monastery_door_out_in",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/monastery_door_out_in"
			}
		},
		{
			"crypt_wooden_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/crypt_wooden_door_walkable"
			}
		},
		{
			"crypt_stone_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/crypt_stone_door_walkable"
			}
		},
		{
			"monasterySummitDoor",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/monasterySummitDoor"
			}
		},
		{
			"crypt_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/crypt_door"
			}
		},
		{
			"hori_fence_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hori_fence_gate"
			}
		},
		{
			"hori_fence_door_bakery",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hori_fence_gate_bakery"
			}
		},
		{
			"vert_fence_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/vert_fence_gate"
			}
		},
		{
			"volcano_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/volcano_door_walkable"
			}
		},
		{
			"volcano_door_secret",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/volcano_door_secret"
			}
		},
		{
			"mountain_door_secret",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/mountain_door_secret"
			}
		},
		{
			"hills_door_secret",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hills_door_secret"
			}
		},
		{
			"real_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/real_door"
			}
		},
		{
			"real_door_secret",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/real_door_secret"
			}
		},
		{
			"frozen_door_walkable",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/frozen_door_walkable"
			}
		},
		{
			"tutorial_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/tutorial_door"
			}
		},
		{
			"volcano_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/volcano_door"
			}
		},
		{
			"WPD_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/WPD_door"
			}
		},
		{
			"WPD_jail_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/WPD_jail_door"
			}
		},
		{
			"realworld_door",
			new GameUnitInformation
			{
				onSpawnLogic = "Defaults/door",
				prefabPath = "StaticObjects/Doors/hills_door_walkable"
			}
		},
		{
			"NOT_FOUND",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// NOT_FOUND uses its own name as prefab path and writes it into group 2 key
					// 19. createStats_DefaultEquipment fills that slot with Missing_ref for parsed
					// equipment records.
					TorletraStatsContainer.setStat(statsContainer, 2, 19, "NOT_FOUND");
				},
				prefabPath = "NOT_FOUND"
			}
		},
		{
			"ScenePrefab",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// ScenePrefab, Navmesh, Placeholder, TilemapNavmesh and Spline differ only in
					// key and prefab path; each runs the same two zero writes as PlayerStart and
					// sets no spawn logic or tags.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/ScenePrefab"
			}
		},
		{
			"Navmesh",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Navmesh and TilemapNavmesh are separate entries with separate prefabs under
					// Objects, each named after its key.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/Navmesh"
			}
		},
		{
			"Placeholder",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/Placeholder"
			}
		},
		{
			"TilemapNavmesh",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/TilemapNavmesh"
			}
		},
		{
			"Spline",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/Spline"
			}
		},
		{
			"coin1_1",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin1_1"
			}
		},
		{
			"coin1_2",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin1_2"
			}
		},
		{
			"coin1_3",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin1_3"
			}
		},
		{
			"coin10_1",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin10_1"
			}
		},
		{
			"coin10_2",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin10_2"
			}
		},
		{
			"coin10_3",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin10_3"
			}
		},
		{
			"coin100_1",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin100_1"
			}
		},
		{
			"coin100_2",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin100_2"
			}
		},
		{
			"coin100_3",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/coin100_3"
			}
		},
		{
			"dogCookie1",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/dogCookie1"
			}
		},
		{
			"dogCookie10",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/dogCookie10"
			}
		},
		{
			"dogCookie100",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/dogCookie100"
			}
		},
		{
			"dogCookie1000",
			new GameUnitInformation
			{
				createGameUnit = delegate
				{
				},
				prefabPath = "StaticObjects/Currency/dogCookie1000"
			}
		},
		{
			"Lava",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Lava opens six entries (Lava, Energon, Water, Mud, Caramel, Poison) that set
					// no prefabPath, so GameUnitFactory.addGameUnit receives whatever value
					// GameUnitInformation gives that field by default. Each one writes the same
					// four group-15 keys in the same order: 119 through setStat with a float, 120
					// through setStatVal, and 121 and 122 as strings.
					TorletraStatsContainer.setStat(statsContainer, 15, 119, 12f);
					// Key 120 takes 200 here, against 10, 50, 0, 0 and 10 in the following five
					// entries; the values are passed as written.
					TorletraStatsContainer.setStatVal(statsContainer, 15, 120, 200f);
					// Lava, Energon and Water leave key 121 empty, while Mud, Caramel and Poison
					// put a name there: mudSlow, caramelSlow and poisoned.
					TorletraStatsContainer.setStat(statsContainer, 15, 121, string.Empty);
					// All six entries write key 122 as an empty string, so every one of them sets
					// the key with no content.
					TorletraStatsContainer.setStat(statsContainer, 15, 122, string.Empty);
				}
			}
		},
		{
			"Energon",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Energon differs from Lava only in the float passed for key 119 (13 against
					// 12) and in key 120 (10 against 200).
					TorletraStatsContainer.setStat(statsContainer, 15, 119, 13f);
					TorletraStatsContainer.setStatVal(statsContainer, 15, 120, 10f);
					TorletraStatsContainer.setStat(statsContainer, 15, 121, string.Empty);
					TorletraStatsContainer.setStat(statsContainer, 15, 122, string.Empty);
				}
			}
		},
		{
			"Water",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Water's key-119 float is 11. Across the six entries these floats run from 11
					// to 16 with no two alike, and it is the only value that sets every entry
					// apart from every other.
					TorletraStatsContainer.setStat(statsContainer, 15, 119, 11f);
					TorletraStatsContainer.setStatVal(statsContainer, 15, 120, 50f);
					TorletraStatsContainer.setStat(statsContainer, 15, 121, string.Empty);
					TorletraStatsContainer.setStat(statsContainer, 15, 122, string.Empty);
				}
			}
		},
		{
			"Mud",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Mud and Caramel pair 0 in key 120 with a named string in key 121.
					TorletraStatsContainer.setStat(statsContainer, 15, 119, 14f);
					TorletraStatsContainer.setStatVal(statsContainer, 15, 120, 0f);
					TorletraStatsContainer.setStat(statsContainer, 15, 121, "mudSlow");
					TorletraStatsContainer.setStat(statsContainer, 15, 122, string.Empty);
				}
			}
		},
		{
			"Caramel",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Caramel matches Mud in every value except the float for key 119 (15 against
					// 14) and the name in key 121.
					TorletraStatsContainer.setStat(statsContainer, 15, 119, 15f);
					TorletraStatsContainer.setStatVal(statsContainer, 15, 120, 0f);
					TorletraStatsContainer.setStat(statsContainer, 15, 121, "caramelSlow");
					TorletraStatsContainer.setStat(statsContainer, 15, 122, string.Empty);
				}
			}
		},
		{
			"Poison",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Poison closes the group-15 entries. Like Energon, it writes 10 to key 120,
					// and like Mud and Caramel, it names a string in key 121.
					TorletraStatsContainer.setStat(statsContainer, 15, 119, 16f);
					TorletraStatsContainer.setStatVal(statsContainer, 15, 120, 10f);
					TorletraStatsContainer.setStat(statsContainer, 15, 121, "poisoned");
					TorletraStatsContainer.setStat(statsContainer, 15, 122, string.Empty);
				}
			}
		},
		{
			"sealed_warning_sign",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// sealed_warning_sign writes 1 to group 14 key 118, the single write that
					// every gate, exit and portal entry from hills_tube_gate to the end of the
					// table repeats. It sets onSpawnTags directly to a one-element array, the
					// field the parser fills from SPAWN_TAG lines, and pairs the sign tag with
					// Defaults/InfoSign.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "StaticObjects/Generic_Decoration/sealed_warning_sign",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/InfoSign"
			}
		},
		{
			"LogicEngineDummy",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// LogicEngineDummy is the only entry in this table that sets
					// overrideDefaultAI; its stats are the same pair of zeros that PlayerStart
					// writes.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/LogicEngineDummy",
				overrideDefaultAI = true
			}
		},
		{
			"GenericGU",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// GenericGU uses the dummy prefab and carries the generic spawn tag.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					// GenericGU writes 1 rather than 0 to key 117, which is the only difference
					// between its stats and those of the zero-pair entries.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 1f);
				},
				prefabPath = "Objects/dummy",
				onSpawnTags = new string[1] { "generic" }
			}
		},
		{
			"Trigger",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Trigger pairs the zero-pair stats with Defaults/defaultTrigger, and it is
					// the only entry naming that logic.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 116, 0f);
					TorletraStatsContainer.setStatVal(statsContainer, 14, 117, 0f);
				},
				prefabPath = "Objects/Trigger",
				onSpawnLogic = "Defaults/defaultTrigger"
			}
		},
		{
			"hills_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// The seven tube gates that start here (hills, wpd, australia, ocean,
					// monastery, bakery, crypt) share one shape: the key-118 write, the sign tag
					// and Defaults/TubeExit, with the prefab named after the key under Objects.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/hills_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"wpd_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/wpd_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"australia_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/australia_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"ocean_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// The stats delegate uses only its parameter, so a new tube gate can copy it
					// unchanged and supply its own key and prefab path.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/ocean_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"monastery_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/monastery_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"bakery_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/bakery_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"crypt_tube_gate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// crypt_tube_gate is the last TubeExit entry. Most gates after it use
					// Defaults/ChallengeExit with no tag; InternetGate and InvisiblePortalGate
					// keep the sign tag with their own logic, and the horse portals use
					// Defaults/HorsePortalLogic.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/crypt_tube_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/TubeExit"
			}
		},
		{
			"ComicbookGateA",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// The four comicbook gates map keys A to D onto the prefabs comicbook_exit_1
					// to comicbook_exit_4, so each key and its prefab name differ.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/comicbook_exit_1",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"ComicbookGateB",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/comicbook_exit_2",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"ComicbookGateC",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/comicbook_exit_3",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"ComicbookGateD",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/comicbook_exit_4",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"ChallengeExit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// The key ChallengeExit and the logic value Defaults/ChallengeExit are
					// separate strings: one is a dictionary key and the other an onSpawnLogic
					// value.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/challengeExit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"WpdExit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// WpdExit points at Objects/wpdExit, whose lower-case first letter differs
					// from the key.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/wpdExit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"InternetGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// InternetGate is the only entry using Defaults/InternetGate;
					// InternetGateReturn below uses ChallengeExit and carries no tag.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/internet_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/InternetGate"
			}
		},
		{
			"InternetGateReturn",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/internet_gate_return",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"InvisiblePortalGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// InvisiblePortalGate is the only entry using Defaults/PortalExit. Along with
					// the tube gates, InternetGate and sealed_warning_sign, it is one of the
					// entries tagged sign.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/invisible_portal_gate",
				onSpawnTags = new string[1] { "sign" },
				onSpawnLogic = "Defaults/PortalExit"
			}
		},
		{
			"MountainDarkGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Five dark gates (Mountain, Bakery, Hills, Volcano, Crypt) follow, each with
					// a key-118 write, ChallengeExit logic and a lower-case, underscore-separated
					// prefab name under Objects.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/mountain_dark_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"BakeryDarkGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/bakery_dark_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"HillsDarkGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/hills_dark_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"VolcanoDarkGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/volcano_dark_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"CryptDarkGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/crypt_dark_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"MountainWallGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Six wall gates (Mountain, Hills, Volcano, Crypt, Moon, Ocean) follow the
					// same pattern as the dark gates.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/mountain_wall_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"HillsWallGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/hills_wall_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"VolcanoWallGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/volcano_wall_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"CryptWallGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/crypt_wall_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"MoonWallGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/moon_wall_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"OceanWallGate",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// OceanWallGate closes the gates; the ground-hole and ladder exits after it
					// keep the same stats and logic.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/ocean_wall_gate",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"frozen_ground_hole_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Ground-hole exits for frozen, crypt, underwater, volcano and hills follow,
					// interleaved with a crypt ladder exit; each ground-hole prefab name matches
					// its key.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/frozen_ground_hole_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"crypt_ground_hole_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/crypt_ground_hole_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"crypt_ladder_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// crypt_ladder_exit is the one exit whose prefab name carries an extra _LG
					// suffix beyond its key.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/crypt_ladder_exit_LG",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"underwater_ground_hole_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/underwater_ground_hole_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"volcano_ground_hole_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/volcano_ground_hole_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"hills_ground_hole_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/hills_ground_hole_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"pipes_ladder_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Four ladder exits remain (pipes, volcano rocky, frozen rocky, hills rocky),
					// each with the same key-118 write and ChallengeExit logic.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/pipes_ladder_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"volcano_rocky_ladder_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/volcano_rocky_ladder_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"frozen_rocky_ladder_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/frozen_rocky_ladder_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"hills_rocky_ladder_exit",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/hills_rocky_ladder_exit",
				onSpawnLogic = "Defaults/ChallengeExit"
			}
		},
		{
			"HorsePortal",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// Twelve horse portals run from here to the end of the table. Each uses
					// Defaults/HorsePortalLogic with no tag, and its prefab path is Objects/
					// followed by its key.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortal",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalAcademy",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalAcademy",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalHills",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalHills",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalJail",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalJail",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalMountain",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalMountain",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalVolcano",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalVolcano",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalMoon",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalMoon",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalCrypt",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalCrypt",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalVolcanoDungeon",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// The Dungeon variants reuse the same logic and stats as their plain
					// counterparts; only the key and prefab differ.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalVolcanoDungeon",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalHillsDungeon",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalHillsDungeon",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalCryptDungeon",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalCryptDungeon",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		},
		{
			"HorsePortalLavaBakery",
			new GameUnitInformation
			{
				createGameUnit = delegate(TorletraStatsContainer statsContainer)
				{
					// HorsePortalLavaBakery is the last pair in the initializer.
					// initializeCustomGameUnits walks entries in the dictionary's enumeration
					// order, and Dictionary does not promise that this order matches the order
					// written here.
					TorletraStatsContainer.setStatVal(statsContainer, 14, 118, 1f);
				},
				prefabPath = "Objects/HorsePortalLavaBakery",
				onSpawnLogic = "Defaults/HorsePortalLogic"
			}
		}
	};
}
