/*
 * Holds a single static table that maps spawn-pack keys to LootSpawner.ExecuteSpawn delegates.
 * Each delegate is an anonymous method that takes one DropPreset and hands it, together with a
 * "PK1|n" tag and one or more comma-separated name lists, to the static DropPreset helpers
 * addToPresetExtra_Pack1, _PackEven, _PackOdd or _Pack7. The table is built once, when the class
 * is first used, and because the field is static every caller shares it. Building the table runs
 * none of the entries. An entry's calls run in written order only when a caller invokes its
 * delegate with a preset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class has no instance members and no methods of its own. An instance would expose nothing
/// beyond the static table, which is reached through the class name.
/// </summary>
public class PackSpawner
{
	/// <summary>
	/// Filled by a collection initializer, which calls Dictionary.Add once per pair. A key entered
	/// twice makes Add throw ArgumentException during static initialisation; that surfaces as a
	/// TypeInitializationException and the whole table becomes unusable. Keys use the default
	/// string comparer, so lookups are exact and case-sensitive, and "DawPreBoss" needs its capital
	/// D. ExecuteSpawn must take one DropPreset and return nothing, since these anonymous methods
	/// declare that parameter and return no value. The field is public and not readonly, so code
	/// elsewhere can replace the table or add and remove entries at run time.
	/// </summary>
	public static Dictionary<string, LootSpawner.ExecuteSpawn> allSpawnPacks = new Dictionary<string, LootSpawner.ExecuteSpawn>()
	{
		{
			"batNestBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Two Pack1 calls, each given a single name; the figures after the bar are 70 and
				// 30, which total 100. Both calls receive the same preset object, one after the
				// other.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|70", "FlyingOrb");
				// BrownSlime here is the same name that greenSlimeDrop later passes in pairs.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|30", "BrownSlime");
			}
		},
		{
			"batNestBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// The Alt key is a separate entry with three Pack1 calls at 70 + 20 + 10 = 100.
				// FireSkull takes the place of FlyingOrb, and the slime names differ from the base
				// entry.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|70", "FireSkull");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "GreenSlime");
				// BlueSlime is the smallest figure in this entry, at 10.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|10", "BlueSlime");
			}
		},
		{
			"sarcophagusBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// One call, one name, figure 100. The Alt key below has the same shape and swaps
				// Mummy for MummyWizard.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "Mummy");
			}
		},
		{
			"sarcophagusBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// MummyWizard also leads the last two Pack7 calls of cryptChallengeSpawner.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "MummyWizard");
			}
		},
		{
			"singleTombBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Three Pack1 calls at 33 each, 99 together. Names are passed exactly as written,
				// so the spelling must match whatever DropPreset looks up.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "Scheletro");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "ScheletroMago");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "ScheletroFighter");
			}
		},
		{
			"singleTombBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// Same 33/33/33 shape as the base tomb entry, with a wholly different trio of
				// names.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "ScheletroMagoDark");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "SkeletonKnight");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "Wraith");
			}
		},
		{
			"ancientHeapBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// From here on, PackEven and PackOdd each take four comma-separated lists after
				// the tag, called slots 1 to 4 below. A list may repeat a name, as in
				// "FireSkull,FireSkull". In this entry the calls alternate Even, Odd, Even, Odd at
				// 50 each, so the Even figures total 100 and the Odd figures total 100.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "ScheletroMago,Scheletro", "ScheletroFighter,ScheletroMago", "ScheletroFighter,Scheletro,ScheletroMago", "ScheletroFighter,ScheletroMago,SkeletonKnight");
				// These four lists reappear word for word in cryptSpawnPacks. They are separate
				// string literals, so changing one copy leaves the other as it is.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "ScheletroFighter,FireSkull", "ScheletroFighter,FireSkull,FireSkull", "SkeletonKnight,FireSkull,FireSkull", "ScheletroFighter,FireSkull,SkeletonKnight");
				// This list set is also duplicated verbatim in cryptSpawnPacks, where it carries
				// 20 instead of 50.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "GreenSlime,FireSkull", "GreenSlime,FireSkull,FireSkull", "GreenSlime,GreenSlime,FireSkull", "GreenSlime,FireSkull,GreenSlime,FireSkull");
				// The last list is the only one in this call without GreenSlime, and it uses two
				// ScheletroFighter names.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "GreenSlime,ScheletroFighter", "GreenSlime,ScheletroFighter,GreenSlime", "GreenSlime,Scheletro,SkeletonPlaguer", "ScheletroFighter,ScheletroFighter,SkeletonPlaguer");
			}
		},
		{
			"ancientHeapBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// The Alt entry matches the base one call for call: Even, Odd, Even, Odd at 50
				// each. Its lists lean on Wraith and ScheletroMagoDark, and all four of these
				// calls are copied word for word into cryptSpawnPacksAlt.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "ScheletroFighter,ScheletroMagoDark", "Wraith,ScheletroMagoDark", "Wraith,ScheletroMagoDark,ScheletroFighter", "Wraith,ScheletroMagoDark,SkeletonKnight");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "ScheletroFighter,FireSkull", "ScheletroFighter,Wraith", "ScheletroFighter,FireSkull,Wraith", "Wraith,FireSkull,ScheletroMagoDark");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "GreenSlime,FireSkull", "GreenSlime,Wraith", "GreenSlime,FireSkull,Wraith", "GreenSlime,FireSkull,FireSkull,Wraith");
				// The second slot is the only list here that holds GreenSlime twice.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "GreenSlime,ScheletroFighter", "GreenSlime,ScheletroFighter,GreenSlime", "GreenSlime,SkeletonPlaguer,Scheletro", "ScheletroFighter,SkeletonPlaguer,GreenSlime");
			}
		},
		{
			"cryptSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// Six calls. The PackEven figures are 30 + 20 + 50 = 100 and the PackOdd figures
				// are 30 + 20 + 50 = 100. This first list set differs from
				// ancientHeapBulletSpawner's in its last two slots, while the next three calls
				// repeat that entry's lists with smaller figures.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|30", "ScheletroMago,Scheletro", "ScheletroFighter,ScheletroMago", "ScheletroFighter,ScheletroMago,Scheletro", "ScheletroFighter,ScheletroMago,ScheletroMago");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|30", "ScheletroFighter,FireSkull", "ScheletroFighter,FireSkull,FireSkull", "SkeletonKnight,FireSkull,FireSkull", "ScheletroFighter,FireSkull,SkeletonKnight");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|20", "GreenSlime,FireSkull", "GreenSlime,FireSkull,FireSkull", "GreenSlime,GreenSlime,FireSkull", "GreenSlime,FireSkull,GreenSlime,FireSkull");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|20", "GreenSlime,ScheletroFighter", "GreenSlime,ScheletroFighter,GreenSlime", "GreenSlime,Scheletro,SkeletonPlaguer", "ScheletroFighter,ScheletroFighter,SkeletonPlaguer");
				// Mummy-based lists close the entry at 50 for PackOdd and 50 for PackEven, half of
				// each kind's total.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "Mummy,FireSkull", "Scheletro,Mummy,FireSkull", "ScheletroMago,Mummy,FireSkull", "Mummy,FireSkull,SkeletonKnight");
				// SkeletonPlaguer leads the fourth slot, the only list in this call not led by
				// GreenSlime.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "GreenSlime,Mummy", "GreenSlime,Mummy,FireSkull", "GreenSlime,Mummy,ScheletroFighter", "SkeletonPlaguer,GreenSlime,Mummy");
			}
		},
		{
			"cryptSpawnPacksAlt",
			delegate(DropPreset dropPreset)
			{
				// Mirrors cryptSpawnPacks figure for figure (30, 30, 20, 20, 50, 50). Its first
				// four calls repeat ancientHeapBulletSpawnerAlt's lists verbatim, again as
				// independent literals.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|30", "ScheletroFighter,ScheletroMagoDark", "Wraith,ScheletroMagoDark", "Wraith,ScheletroMagoDark,ScheletroFighter", "Wraith,ScheletroMagoDark,SkeletonKnight");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|30", "ScheletroFighter,FireSkull", "ScheletroFighter,Wraith", "ScheletroFighter,FireSkull,Wraith", "Wraith,FireSkull,ScheletroMagoDark");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|20", "GreenSlime,FireSkull", "GreenSlime,Wraith", "GreenSlime,FireSkull,Wraith", "GreenSlime,FireSkull,FireSkull,Wraith");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|20", "GreenSlime,ScheletroFighter", "GreenSlime,ScheletroFighter,GreenSlime", "GreenSlime,SkeletonPlaguer,Scheletro", "ScheletroFighter,SkeletonPlaguer,GreenSlime");
				// The final pair brings in Mummy and MummyWizard alongside Wraith. Wraith appears
				// in every list of both calls.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "Mummy,Wraith", "ScheletroFighter,Mummy,Wraith", "ScheletroMagoDark,Mummy,Wraith", "Wraith,Mummy,SkeletonKnight");
				// MummyWizard takes the place that Mummy holds in the base entry's closing
				// PackEven call.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "Wraith,MummyWizard", "GreenSlime,MummyWizard,Wraith", "ScheletroFighter,MummyWizard,Wraith", "SkeletonKnight,MummyWizard,Wraith");
			}
		},
		{
			"cryptJellyPack",
			delegate(DropPreset dropPreset)
			{
				// Pack7 takes seven lists after the tag, slots 1 to 7. Here they hold 2, 3, 3, 3,
				// 4, 4, 4 GreenSlime names. The 95 here plus the 5 on the next call total 100.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|95", "GreenSlime,GreenSlime", "GreenSlime,GreenSlime,GreenSlime", "GreenSlime,GreenSlime,GreenSlime", "GreenSlime,GreenSlime,GreenSlime", "GreenSlime,GreenSlime,GreenSlime,GreenSlime", "GreenSlime,GreenSlime,GreenSlime,GreenSlime", "GreenSlime,GreenSlime,GreenSlime,GreenSlime");
				// GoldenSlime opens each list, followed by GreenSlime names, for lengths 1, 2, 2,
				// 3, 3, 4, 4.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|5", "GoldenSlime", "GoldenSlime,GreenSlime", "GoldenSlime,GreenSlime", "GoldenSlime,GreenSlime,GreenSlime", "GoldenSlime,GreenSlime,GreenSlime", "GoldenSlime,GreenSlime,GreenSlime,GreenSlime", "GoldenSlime,GreenSlime,GreenSlime,GreenSlime");
			}
		},
		{
			"blueJellyPack",
			delegate(DropPreset dropPreset)
			{
				// Same 95/5 split as the green pack. The BlueSlime lists run 1, 2, 2, 3, 3, 4, 4
				// names, one shorter in slot 1 than cryptJellyPack's.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|95", "BlueSlime", "BlueSlime,BlueSlime", "BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime");
				// GoldenSlime leads each list, and each slot has the same length as the matching
				// slot of the call above.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|5", "GoldenSlime", "GoldenSlime,BlueSlime", "GoldenSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime");
			}
		},
		{
			"brownJellyPack",
			delegate(DropPreset dropPreset)
			{
				// A single Pack7 call at 100 with no GoldenSlime variant. Slot lengths are 2, 2,
				// 3, 3, 4, 4, 4.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "BrownSlime,BrownSlime", "BrownSlime,BrownSlime", "BrownSlime,BrownSlime,BrownSlime", "BrownSlime,BrownSlime,BrownSlime", "BrownSlime,BrownSlime,BrownSlime,BrownSlime", "BrownSlime,BrownSlime,BrownSlime,BrownSlime", "BrownSlime,BrownSlime,BrownSlime,BrownSlime");
			}
		},
		{
			"hillsFlyerPack",
			delegate(DropPreset dropPreset)
			{
				// BlueBird is in every list, and FireBird joins from slot 3 on. Lengths run 2, 2,
				// 2, 3, 3, 4, 4.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "BlueBird,BlueBird", "BlueBird,BlueBird", "BlueBird,FireBird", "BlueBird,BlueBird,FireBird", "BlueBird,BlueBird,FireBird", "BlueBird,BlueBird,BlueBird,FireBird", "BlueBird,BlueBird,BlueBird,FireBird");
			}
		},
		{
			"hillsFireBirdPack",
			delegate(DropPreset dropPreset)
			{
				// Seven lists of FireBird only, lengths 1, 2, 2, 3, 3, 3, 3, so slots 4 to 7 are
				// the same string.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "FireBird", "FireBird,FireBird", "FireBird,FireBird", "FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird");
			}
		},
		{
			"hillsUC_A1",
			delegate(DropPreset dropPreset)
			{
				// FlyingOrb only, lengths 2, 3, 3, 4, 4, 5, 5. After slot 1, neighbouring slots
				// repeat in pairs.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb");
			}
		},
		{
			"hillsUC_A2",
			delegate(DropPreset dropPreset)
			{
				// FireSkull only, lengths 1, 1, 2, 2, 3, 3, 4. This is the only list set here that
				// reaches four names in slot 7 alone.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "FireSkull", "FireSkull", "FireSkull,FireSkull", "FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull,FireSkull");
			}
		},
		{
			"hillsUC_B",
			delegate(DropPreset dropPreset)
			{
				// Every list starts with ScheletroMagoDark, and that name's share grows slot by
				// slot. Slots 1 to 3 hold three names with one, two and three Dark copies; slots 4
				// to 7 hold four names with one to four Dark copies. Slot 7 is ScheletroMagoDark
				// alone.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "ScheletroMagoDark,ScheletroMago,ScheletroMago", "ScheletroMagoDark,ScheletroMagoDark,ScheletroMago", "ScheletroMagoDark,ScheletroMagoDark,ScheletroMagoDark", "ScheletroMagoDark,ScheletroMago,ScheletroMago,ScheletroMago", "ScheletroMagoDark,ScheletroMagoDark,ScheletroMago,ScheletroMago", "ScheletroMagoDark,ScheletroMagoDark,ScheletroMagoDark,ScheletroMago", "ScheletroMagoDark,ScheletroMagoDark,ScheletroMagoDark,ScheletroMagoDark");
			}
		},
		{
			"hillsUC_C",
			delegate(DropPreset dropPreset)
			{
				// The 95 and 5 split again. The BlueSlime lists are larger here, at 3, 4, 4, 5, 5,
				// 6, 6 names.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|95", "BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime", "BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime");
				// GoldenSlime plus BlueSlime names, each slot the same length as the matching slot
				// above.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|5", "GoldenSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime", "GoldenSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime,BlueSlime");
			}
		},
		{
			"hillsUC_D",
			delegate(DropPreset dropPreset)
			{
				// SkeletonPlaguer and SkeletonKnight appear in all seven lists. Slots 1 to 3 hold
				// three names and slots 4 to 7 hold four.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "SkeletonPlaguer,ScheletroFighter,SkeletonKnight", "SkeletonPlaguer,SkeletonAxeThrower,SkeletonKnight", "SkeletonPlaguer,SkeletonPlaguer,SkeletonKnight", "SkeletonPlaguer,SkeletonAxeThrower,SkeletonKnight,ScheletroFighter", "SkeletonPlaguer,SkeletonAxeThrower,SkeletonKnight,SkeletonKnight", "SkeletonPlaguer,SkeletonPlaguer,SkeletonKnight,ScheletroFighter", "SkeletonPlaguer,SkeletonPlaguer,SkeletonKnight,SkeletonKnight");
			}
		},
		{
			"hillsUC_F1",
			delegate(DropPreset dropPreset)
			{
				// A single Pack1 call with one name at 100 gives this key exactly one list. The
				// name differs from the FakeMummyWizardBoss used under hillsUC_Illusions.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "MummyWizardBoss");
			}
		},
		{
			"hillsUC_F2",
			delegate(DropPreset dropPreset)
			{
				// Slots 1 to 3 are the same two WraithDoctor names, and slots 4 to 7 are the same
				// three-name list ending in Mummy.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "WraithDoctor,WraithDoctor", "WraithDoctor,WraithDoctor", "WraithDoctor,WraithDoctor", "WraithDoctor,WraithDoctor,Mummy", "WraithDoctor,WraithDoctor,Mummy", "WraithDoctor,WraithDoctor,Mummy", "WraithDoctor,WraithDoctor,Mummy");
			}
		},
		{
			"hillsUC_Illusions",
			delegate(DropPreset dropPreset)
			{
				// Only FakeMummyWizardBoss appears. Slots 1 and 2 hold two copies and slots 3 to 7
				// hold three.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "FakeMummyWizardBoss,FakeMummyWizardBoss", "FakeMummyWizardBoss,FakeMummyWizardBoss", "FakeMummyWizardBoss,FakeMummyWizardBoss,FakeMummyWizardBoss", "FakeMummyWizardBoss,FakeMummyWizardBoss,FakeMummyWizardBoss", "FakeMummyWizardBoss,FakeMummyWizardBoss,FakeMummyWizardBoss", "FakeMummyWizardBoss,FakeMummyWizardBoss,FakeMummyWizardBoss", "FakeMummyWizardBoss,FakeMummyWizardBoss,FakeMummyWizardBoss");
			}
		},
		{
			"cryptBatPack",
			delegate(DropPreset dropPreset)
			{
				// PackEven and PackOdd both carry 100 here, each with FlyingOrb-only lists.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb, FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb", "FlyingOrb,FlyingOrb,FlyingOrb,FlyingOrb");
			}
		},
		{
			"cryptFireSkullPack",
			delegate(DropPreset dropPreset)
			{
				// Same shape as cryptBatPack, using FireSkull. The PackEven and PackOdd calls pass
				// identical strings in all four slots.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull,FireSkull");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull", "FireSkull,FireSkull,FireSkull,FireSkull");
			}
		},
		{
			"potatoPack",
			delegate(DropPreset dropPreset)
			{
				// Each list ends in one plantedPad after one to three PotatoFace names. The Even
				// and Odd calls pass the same four lists.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "PotatoFace,plantedPad", "PotatoFace,plantedPad", "PotatoFace,PotatoFace,plantedPad", "PotatoFace,PotatoFace,PotatoFace,plantedPad");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "PotatoFace,plantedPad", "PotatoFace,plantedPad", "PotatoFace,PotatoFace,plantedPad", "PotatoFace,PotatoFace,PotatoFace,plantedPad");
			}
		},
		{
			"singlePotato",
			delegate(DropPreset dropPreset)
			{
				// PotatoFace alone, without the plantedPad that potatoPack pairs it with.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "PotatoFace");
			}
		},
		{
			"cryptChallengeSpawner",
			delegate(DropPreset dropPreset)
			{
				// Four Pack7 calls at 25 each total 100. The first two calls lead every list with
				// Mummy, the last two with MummyWizard.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "Mummy,FireSkull", "Mummy,FlyingOrb", "Mummy,FireSkull,FlyingOrb", "Mummy,FireSkull,ScheletroFighter", "Mummy,FireSkull,SkeletonPlaguer", "Mummy,FireSkull,FlyingOrb,ScheletroFighter", "Mummy,FireSkull,FlyingOrb,SkeletonPlaguer");
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "Mummy,Scheletro", "Mummy,ScheletroFighter", "Mummy,Scheletro,Scheletro", "Mummy,Scheletro,ScheletroFighter", "Mummy,ScheletroFighter,ScheletroFighter", "Mummy,Scheletro,SkeletonKnight", "Mummy,ScheletroFighter,SkeletonKnight");
				// The seventh list ends with Mummy, so this call mixes both mummy names.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "MummyWizard,GreenSlime", "MummyWizard,ScheletroFighter", "MummyWizard,GreenSlime,GreenSlime", "MummyWizard,GreenSlime,ScheletroFighter", "MummyWizard,ScheletroFighter,ScheletroFighter", "MummyWizard,GreenSlime,SkeletonKnight", "MummyWizard,GreenSlime,Mummy");
				// This call's lists are the first call's lists with MummyWizard in place of Mummy,
				// except that the slot 5 and slot 7 tails use ScheletroMago where the first call
				// uses SkeletonPlaguer.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "MummyWizard,FireSkull", "MummyWizard,FlyingOrb", "MummyWizard,FireSkull,FlyingOrb", "MummyWizard,FireSkull,ScheletroFighter", "MummyWizard,FireSkull,ScheletroMago", "MummyWizard,FireSkull,FlyingOrb,ScheletroFighter", "MummyWizard,FireSkull,FlyingOrb,ScheletroMago");
			}
		},
		{
			"cryptBossSpawner",
			delegate(DropPreset dropPreset)
			{
				// Two Pack7 calls at 50 each. This one leads every list with PoisonMole and the
				// next with SkeletonKing. Both differ from the lists of poisonMoleSpawner and
				// skeletonKingSpawner further down, so those keys are not copies of this one.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "PoisonMole,ScheletroMago", "PoisonMole,FlyingOrb,ScheletroMago", "PoisonMole,FlyingOrb,ScheletroMagoDark", "PoisonMole,PoisonMole,ScheletroMago", "PoisonMole,PoisonMole,ScheletroMagoDark", "PoisonMole,FlyingOrb,MummyWizard", "PoisonMole,PoisonMole,MummyWizard");
				// SkeletonPlaguer closes slots 5 to 7 of this call.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "SkeletonKing,ScheletroMago", "SkeletonKing,ScheletroMagoDark", "SkeletonKing,ScheletroMago,Scheletro", "SkeletonKing,ScheletroMagoDark,ScheletroFighter", "SkeletonKing,ScheletroMago,SkeletonPlaguer", "SkeletonKing,ScheletroMagoDark,SkeletonPlaguer", "SkeletonKing,MummyWizard,SkeletonPlaguer");
			}
		},
		{
			"skeletonKingSpawner",
			delegate(DropPreset dropPreset)
			{
				// SkeletonKing opens every list. The second name alternates between ScheletroMago
				// and ScheletroMagoDark over slots 1 to 6, and slot 7 uses MummyWizard.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "SkeletonKing,ScheletroMago", "SkeletonKing,ScheletroMagoDark", "SkeletonKing,ScheletroMago,ScheletroFighter", "SkeletonKing,ScheletroMagoDark,ScheletroFighter", "SkeletonKing,ScheletroMago,SkeletonKnight", "SkeletonKing,ScheletroMagoDark,SkeletonKnight", "SkeletonKing,MummyWizard,SkeletonKnight");
			}
		},
		{
			"poisonMoleSpawner",
			delegate(DropPreset dropPreset)
			{
				// PoisonMole comes first and ScheletroMago last in every list. Lengths run 2, 3,
				// 4, 3, 5, 6, 7, so slot 4 is shorter than slot 3.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "PoisonMole,ScheletroMago", "PoisonMole,FireSkull,ScheletroMago", "PoisonMole,FlyingOrb,FlyingOrb,ScheletroMago", "PoisonMole,PoisonMole,ScheletroMago", "PoisonMole,PoisonMole,FireSkull,FlyingOrb,ScheletroMago", "PoisonMole,PoisonMole,FireSkull,FlyingOrb,FlyingOrb,ScheletroMago", "PoisonMole,PoisonMole,FireSkull,FlyingOrb,FireSkull,FlyingOrb,ScheletroMago");
			}
		},
		{
			"skeletonKingGuards",
			delegate(DropPreset dropPreset)
			{
				// SkeletonAxeThrower only, lengths 1, 2, 2, 3, 3, 3, 3.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "SkeletonAxeThrower", "SkeletonAxeThrower,SkeletonAxeThrower", "SkeletonAxeThrower,SkeletonAxeThrower", "SkeletonAxeThrower,SkeletonAxeThrower,SkeletonAxeThrower", "SkeletonAxeThrower,SkeletonAxeThrower,SkeletonAxeThrower", "SkeletonAxeThrower,SkeletonAxeThrower,SkeletonAxeThrower", "SkeletonAxeThrower,SkeletonAxeThrower,SkeletonAxeThrower");
			}
		},
		{
			"abominationMeleeMinion",
			delegate(DropPreset dropPreset)
			{
				// Two single-name Pack1 calls at 50 each, so the figures total 100.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|50", "RealMelee");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|50", "RealFlying");
			}
		},
		{
			"abominationLaserMinion",
			delegate(DropPreset dropPreset)
			{
				// Like alberoSaggioMinion below, a single Pack1 call with one name at 100.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "plantedReale");
			}
		},
		{
			"alberoSaggioMinion",
			delegate(DropPreset dropPreset)
			{
				// plantedAlberoSaggio is also mixed into the tutorialHillsSpawner lists that
				// follow.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "plantedAlberoSaggio");
			}
		},
		{
			"tutorialHillsSpawner",
			delegate(DropPreset dropPreset)
			{
				// Treppiede leads every list, with plantedAlberoSaggio beside it from slot 2 on
				// except in slot 3. Lengths run 2, 2, 3, 3, 3, 4, 4.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "Treppiede,Treppiede", "Treppiede,plantedAlberoSaggio", "Treppiede,Treppiede,Treppiede", "Treppiede,Treppiede,plantedAlberoSaggio", "Treppiede,plantedAlberoSaggio,plantedAlberoSaggio", "Treppiede,Treppiede,Treppiede,plantedAlberoSaggio", "Treppiede,Treppiede,plantedAlberoSaggio,plantedAlberoSaggio");
			}
		},
		{
			"hillsTotemBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Five Pack1 calls at 20 each, one name apiece, total 100. The Alt key below keeps
				// the same five-by-20 shape with other names.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "TomatoMan");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "CarrotMan");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "Treppiede");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "BlueBird");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "FireBird");
			}
		},
		{
			"hillsTotemBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// Two Dark names and TomatoManBomber appear here and not in the base totem entry.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "OnionManDark");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "CarrotManDark");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "OnionMan");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "BroccoliMan");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "TomatoManBomber");
			}
		},
		{
			"hillsTotemBigBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Two PackEven calls at 50 and two PackOdd calls at 50. Lists here are one to
				// three names long, so these helpers are also given single-name lists.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "Treppiede,BlueBird", "Treppiede,Treppiede,FireBird", "BlueBird,BlueBird,Treppiede", "BlueBird,Treppiede,FireBird");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "OnionMan", "OnionMan,BlueBird", "OnionMan,TomatoMan", "OnionMan,FireBird");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "CarrotMan", "CarrotMan,TomatoMan", "CarrotMan,BlueBird", "CarrotMan,FireBird");
				// The last two lists of this PackOdd call switch from CarrotMan to
				// TomatoManBomber.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "CarrotMan", "CarrotMan,BlueBird", "TomatoManBomber", "TomatoManBomber,BlueBird");
			}
		},
		{
			"hillsTotemBigBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// The Alt entry keeps 50 per call. OnionMan, OnionManDark, CarrotManDark and
				// TomatoManBomber each lead every list of one call.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "OnionMan", "OnionMan,BlueBird", "OnionMan,TomatoMan", "OnionMan,FireBird");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "OnionManDark", "OnionManDark,BlueBird", "OnionManDark,TomatoMan", "OnionManDark,FireBird");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "CarrotManDark", "CarrotManDark,BlueBird", "CarrotManDark,TomatoMan", "CarrotManDark,OnionMan");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "TomatoManBomber", "TomatoManBomber,TomatoMan", "TomatoManBomber,BlueBird", "TomatoManBomber,FireBird");
			}
		},
		{
			"hillsRabbitHoleBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Four Pack7 calls at 25 each total 100. This one is Treppiede only, lengths 2, 2,
				// 3, 3, 3, 4, 4.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "Treppiede,Treppiede", "Treppiede,Treppiede", "Treppiede,Treppiede,Treppiede", "Treppiede,Treppiede,Treppiede", "Treppiede,Treppiede,Treppiede", "Treppiede,Treppiede,Treppiede,Treppiede", "Treppiede,Treppiede,Treppiede,Treppiede");
				// BlueBird leads every list, with its count rising from one to three across the
				// slots.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "BlueBird,Treppiede", "BlueBird,Treppiede", "BlueBird,Treppiede,Treppiede", "BlueBird,BlueBird,Treppiede", "BlueBird,BlueBird,Treppiede", "BlueBird,BlueBird,Treppiede,Treppiede", "BlueBird,BlueBird,BlueBird,Treppiede");
				// BlueBird-only lists with the same lengths as this entry's Treppiede-only call.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "BlueBird,BlueBird", "BlueBird,BlueBird", "BlueBird,BlueBird,BlueBird", "BlueBird,BlueBird,BlueBird", "BlueBird,BlueBird,BlueBird", "BlueBird,BlueBird,BlueBird,BlueBird", "BlueBird,BlueBird,BlueBird,BlueBird");
				// plantedPad leads every list, with BlueBird and Treppiede after it.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "plantedPad,Treppiede", "plantedPad,BlueBird", "plantedPad,Treppiede,Treppiede", "plantedPad,BlueBird,Treppiede", "plantedPad,BlueBird,BlueBird", "plantedPad,BlueBird,Treppiede,Treppiede", "plantedPad,BlueBird,BlueBird,Treppiede");
			}
		},
		{
			"hillsRabbitHoleBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// Same four-by-25 layout as the base rabbit-hole entry. This call leads each list
				// with plantedPad and puts two of them in slots 4 to 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "plantedPad,Treppiede", "plantedPad,BlueBird", "plantedPad,Treppiede,BlueBird", "plantedPad,plantedPad,Treppiede", "plantedPad,plantedPad,BlueBird", "plantedPad,plantedPad,Treppiede,BlueBird", "plantedPad,plantedPad,BlueBird,BlueBird");
				// FireBird leads every list, one copy in slots 1 to 4 and two in slots 5 to 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "FireBird,BlueBird", "FireBird,BlueBird", "FireBird,BlueBird,Treppiede", "FireBird,BlueBird,BlueBird", "FireBird,FireBird,BlueBird", "FireBird,FireBird,BlueBird,Treppiede", "FireBird,FireBird,BlueBird,BlueBird");
				// FireBird only, with the same lengths as the BlueBird-only call in the base
				// entry.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "FireBird,FireBird", "FireBird,FireBird", "FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird,FireBird", "FireBird,FireBird,FireBird,FireBird");
				// Slots 1 and 2 differ only in BlueBird versus FireBird after plantedPad.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|25", "plantedPad,BlueBird", "plantedPad,FireBird", "plantedPad,BlueBird,BlueBird", "plantedPad,BlueBird,FireBird", "plantedPad,FireBird,FireBird", "plantedPad,BlueBird,BlueBird,FireBird", "plantedPad,BlueBird,FireBird,FireBird");
			}
		},
		{
			"hillsFootPackEasy",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "BlueBird, Treppiede", "BlueBird,BlueBird, BlueBird", "BlueBird,BlueBird,Treppiede", "BlueBird,BlueBird,BlueBird,Treppiede");
				// The Even and Odd figures are each 50 + 50. TomatoMan and CarrotMan lead the
				// PackOdd lists in this entry, one name per call.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "TomatoMan", "TomatoMan,BlueBird", "TomatoMan,BlueBird,BlueBird", "TomatoMan,OnionMan,BlueBird");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "Treppiede, BlueBird", "Treppiede,Treppiede,Treppiede", "Treppiede,Treppiede,BlueBird", "Treppiede,Treppiede,Treppiede,BlueBird");
				// CarrotMan leads all four lists, the last adding OnionMan.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "CarrotMan", "CarrotMan,Treppiede", "CarrotMan,Treppiede,Treppiede", "CarrotMan,OnionMan,Treppiede");
			}
		},
		{
			"hillsFootPack",
			delegate(DropPreset dropPreset)
			{
				// Same 50-per-call layout as the easy variant, built from TomatoMan, CarrotMan,
				// OnionMan and BroccoliMan, with Treppiede and BlueBird also appearing.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "TomatoMan,Treppiede", "TomatoMan,CarrotMan", "TomatoMan,CarrotMan,Treppiede", "TomatoMan,CarrotMan,BroccoliMan");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "CarrotMan, Treppiede", "CarrotMan,TomatoMan", "CarrotMan,CarrotMan,Treppiede", "CarrotMan,CarrotMan,OnionMan");
				// BroccoliMan appears in every list of this call.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "TomatoMan,BroccoliMan", "OnionMan,BroccoliMan", "CarrotMan,TomatoMan,BroccoliMan", "CarrotMan,OnionMan,BroccoliMan");
				// TomatoMan leads every list here, and slot 2 is TomatoMan twice.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "TomatoMan,BlueBird", "TomatoMan,TomatoMan", "TomatoMan,BlueBird,TomatoMan", "TomatoMan,BlueBird,OnionMan");
			}
		},
		{
			"hillsSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// Six Pack7 calls: 15 here and 17 on each of the other five, so 15 + 5 × 17 = 100.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|15", "BlueBird,Treppiede", "BlueBird,Treppiede", "BlueBird,Treppiede,Treppiede", "BlueBird,BlueBird,Treppiede", "FireBird,BlueBird,Treppiede", "FireBird,BlueBird,Treppiede,Treppiede", "FireBird,FireBird,BlueBird,Treppiede");
				// CarrotMan leads all seven lists, with a second CarrotMan from slot 5 on.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "CarrotMan,Treppiede", "CarrotMan,TomatoMan", "CarrotMan,OnionMan", "CarrotMan,TomatoMan,TomatoMan", "CarrotMan,CarrotMan,Treppiede", "CarrotMan,CarrotMan,TomatoMan", "CarrotMan,CarrotMan,OnionMan");
				// Slot 1 is the only list in this call without CarrotMan.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "plantedPad,BlueBird", "CarrotMan,BlueBird", "CarrotMan,plantedPad", "CarrotMan,plantedPad,BlueBird", "CarrotMan,plantedPad,FireBird", "CarrotMan,plantedPad,plantedPad", "CarrotMan,plantedPad,CarrotMan");
				// BroccoliMan sits in the second position of every list.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "TomatoMan,BroccoliMan", "Treppiede,BroccoliMan,Treppiede", "TomatoMan,BroccoliMan,Treppiede", "TomatoMan,BroccoliMan,TomatoMan", "Treppiede,BroccoliMan,OnionMan", "TomatoMan,BroccoliMan,BroccoliMan", "OnionMan,BroccoliMan,BroccoliMan");
				// Slots 1 and 2, 4 and 5, and 6 and 7 hold identical lists in this call.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "BroccoliMan,Treppiede,Treppiede", "BroccoliMan,Treppiede,Treppiede", "BroccoliMan,Treppiede,TomatoMan", "BroccoliMan,Treppiede,Treppiede,Treppiede", "BroccoliMan,Treppiede,Treppiede,Treppiede", "BroccoliMan,BroccoliMan,Treppiede,Treppiede", "BroccoliMan,BroccoliMan,Treppiede,Treppiede");
				// TomatoMan leads all seven lists.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "TomatoMan,Treppiede", "TomatoMan,TomatoMan", "TomatoMan,BroccoliMan", "TomatoMan,Treppiede,BroccoliMan", "TomatoMan,TomatoMan,BroccoliMan", "TomatoMan,BroccoliMan,BroccoliMan", "TomatoMan,OnionMan,BroccoliMan");
			}
		},
		{
			"hillsSpawnPacksAlt",
			delegate(DropPreset dropPreset)
			{
				// The Alt entry repeats the 15 + 5 × 17 = 100 split, swapping in Dark names and
				// TomatoManBomber.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|15", "FireBird,TomatoMan", "FireBird,OnionManDark", "FireBird,FireBird,TomatoMan", "FireBird,FireBird,OnionMan", "FireBird,TomatoMan,OnionManDark", "FireBird,FireBird,FireBird,OnionMan", "FireBird,FireBird,TomatoMan,OnionManDark");
				// CarrotManDark leads every list, doubled from slot 5 on.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "CarrotManDark,Treppiede", "CarrotManDark,TomatoMan", "CarrotManDark,OnionMan", "CarrotManDark,TomatoMan,OnionManDark", "CarrotManDark,CarrotManDark,Treppiede", "CarrotManDark,CarrotManDark,TomatoMan", "CarrotManDark,CarrotManDark,OnionMan");
				// CarrotManDark leads every list, with plantedPad from slot 3 on.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "CarrotManDark,BlueBird", "CarrotManDark,FireBird", "CarrotManDark,plantedPad", "CarrotManDark,plantedPad,BlueBird", "CarrotManDark,plantedPad,FireBird", "CarrotManDark,plantedPad,plantedPad", "CarrotManDark,plantedPad,CarrotManDark");
				// BroccoliManDark appears in every list, once in slots 1 to 5 and twice in slots 6
				// and 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "TomatoMan,BroccoliManDark", "OnionMan,BroccoliManDark", "OnionManDark,BroccoliManDark", "OnionManDark,BroccoliManDark,TomatoMan", "OnionManDark,BroccoliManDark,OnionMan", "OnionMan,BroccoliManDark,BroccoliManDark", "OnionManDark,BroccoliManDark,BroccoliManDark");
				// TomatoManBomber leads every list, and slot 1 is that name alone.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "TomatoManBomber", "TomatoManBomber,TomatoMan", "TomatoManBomber,TomatoMan,Treppiede", "TomatoManBomber,OnionMan", "TomatoManBomber,OnionManDark", "TomatoManBomber,OnionManDark,Treppiede", "TomatoManBomber,OnionManDark,TomatoMan");
				// BroccoliManDark leads every list, doubled from slot 5 on.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|17", "BroccoliManDark,TomatoMan", "BroccoliManDark,Treppiede,Treppiede", "BroccoliManDark,TomatoMan,Treppiede", "BroccoliManDark,TomatoMan,TomatoMan", "BroccoliManDark,BroccoliManDark,TomatoMan", "BroccoliManDark,BroccoliManDark,Treppiede,Treppiede", "BroccoliManDark,BroccoliManDark,TomatoMan,Treppiede");
			}
		},
		{
			"hillsChallengeSpawner",
			delegate(DropPreset dropPreset)
			{
				// Two Pack7 calls at 50 each. This one pairs OnionMan or OnionManDark with a
				// BroccoliMan variant; the next leads every list with BroccoliManDark.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "OnionMan,BroccoliMan", "OnionManDark,BroccoliMan", "OnionManDark,BroccoliManDark", "OnionMan,BroccoliMan,CarrotMan", "OnionManDark,BroccoliMan,CarrotMan", "OnionManDark,BroccoliManDark,CarrotMan", "OnionManDark,BroccoliManDark,CarrotManDark");
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "BroccoliManDark,TomatoMan", "BroccoliManDark,OnionMan", "BroccoliManDark,TomatoMan,TomatoMan", "BroccoliManDark,OnionManDark,TomatoMan", "BroccoliManDark,OnionMan,OnionManDark", "BroccoliManDark,BroccoliManDark,OnionMan", "BroccoliManDark,BroccoliManDark,OnionManDark");
			}
		},
		{
			"verdooraBrosBossSpawner",
			delegate(DropPreset dropPreset)
			{
				// A Pack1 list can name more than one spawn. This one passes two hunter names
				// together at 100 as its only list.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "BossHunterMortar,BossHunterMachinegun");
			}
		},
		{
			"verdooraBrosAddSpawner",
			delegate(DropPreset dropPreset)
			{
				// Lengths here are 3, 1, 2, 2, 2, 2, 2, so a later slot can hold fewer names than
				// an earlier one. Slots 4 to 7 are the same string.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "WereRock,WereRock,WereRock", "BossHunterPetYellow", "BossHunterPetYellow,WereRock", "BossHunterPetRed,BossHunterPetYellow", "BossHunterPetRed,BossHunterPetYellow", "BossHunterPetRed,BossHunterPetYellow", "BossHunterPetRed,BossHunterPetYellow");
			}
		},
		{
			"hillsBossSpawner",
			delegate(DropPreset dropPreset)
			{
				// Five Pack7 calls at 30, 30, 10, 15 and 15 total 100. These lists use
				// BossHunterMortarLoot where huntersSpawner and verdooraBrosBossSpawner use
				// BossHunterMortar.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|30", "BossHunterMortarLoot,BossHunterMachinegun,WereRock,WereRock,BroccoliMan", "BossHunterMortarLoot,BossHunterMachinegun,BossHunterPetYellow,BroccoliMan", "BossHunterMortarLoot,BossHunterMachinegun,BossHunterPetYellow,BroccoliManDark", "BossHunterMortarLoot,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow,BroccoliMan", "BossHunterMortarLoot,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow,BroccoliMan", "BossHunterMortarLoot,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow,BroccoliManDark", "BossHunterMortarLoot,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow,BroccoliManDark");
				// The same seven lists appear verbatim as hillsMoleSpawner's only call, where the
				// figure is 100 instead of 30.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|30", "HillsMole,BroccoliMan", "HillsMole,BroccoliManDark", "HillsMole,BroccoliMan,BroccoliMan", "HillsMole,HillsMole,BroccoliManDark", "HillsMole,HillsMole,BroccoliMan,BroccoliMan", "HillsMole,HillsMole,BroccoliManDark,BroccoliMan", "HillsMole,HillsMole,BroccoliManDark,BroccoliManDark");
				// This call and the next two share an identical tail after their lead names, slot
				// for slot. Only LudoThorn, DawNaso, or the pair DawGiudice,DawDottore changes.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|10", "LudoThorn", "LudoThorn,BroccoliManDark", "LudoThorn,BroccoliManDark,CarrotMan", "LudoThorn,BroccoliManDark,CarrotManDark", "LudoThorn,BroccoliManDark,CarrotManDark,BlueBird", "LudoThorn,BroccoliManDark,CarrotManDark,BlueBird,BlueBird", "LudoThorn,BroccoliManDark,CarrotManDark,CarrotManDark");
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|15", "DawNaso", "DawNaso,BroccoliManDark", "DawNaso,BroccoliManDark,CarrotMan", "DawNaso,BroccoliManDark,CarrotManDark", "DawNaso,BroccoliManDark,CarrotManDark,BlueBird", "DawNaso,BroccoliManDark,CarrotManDark,BlueBird,BlueBird", "DawNaso,BroccoliManDark,CarrotManDark,CarrotManDark");
				// The lead pair here is the whole list that DawPreBoss passes on its own.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|15", "DawGiudice,DawDottore", "DawGiudice,DawDottore,BroccoliManDark", "DawGiudice,DawDottore,BroccoliManDark,CarrotMan", "DawGiudice,DawDottore,BroccoliManDark,CarrotManDark", "DawGiudice,DawDottore,BroccoliManDark,CarrotManDark,BlueBird", "DawGiudice,DawDottore,BroccoliManDark,CarrotManDark,BlueBird,BlueBird", "DawGiudice,DawDottore,BroccoliManDark,CarrotManDark,CarrotManDark");
			}
		},
		{
			"huntersSpawner",
			delegate(DropPreset dropPreset)
			{
				// Each list opens with BossHunterMortar and BossHunterMachinegun, the pair
				// verdooraBrosBossSpawner passes as its single list. Slots 2 and 3 match, as do
				// slots 4 to 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "BossHunterMortar,BossHunterMachinegun,WereRock,WereRock,WereRock", "BossHunterMortar,BossHunterMachinegun,BossHunterPetYellow", "BossHunterMortar,BossHunterMachinegun,BossHunterPetYellow", "BossHunterMortar,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow", "BossHunterMortar,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow", "BossHunterMortar,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow", "BossHunterMortar,BossHunterMachinegun,BossHunterPetRed,BossHunterPetYellow");
			}
		},
		{
			"hillsMoleSpawner",
			delegate(DropPreset dropPreset)
			{
				// These lists are separate literals from hillsBossSpawner's HillsMole call, so an
				// edit here does not carry over there.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "HillsMole,BroccoliMan", "HillsMole,BroccoliManDark", "HillsMole,BroccoliMan,BroccoliMan", "HillsMole,HillsMole,BroccoliManDark", "HillsMole,HillsMole,BroccoliMan,BroccoliMan", "HillsMole,HillsMole,BroccoliManDark,BroccoliMan", "HillsMole,HillsMole,BroccoliManDark,BroccoliManDark");
			}
		},
		{
			"mountainSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// PackEven figures are 30 + 20 and PackOdd figures are 30 + 20, so each kind
				// totals 50 in this entry.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|30", "PirateNinjaMelee,PirateNinjaRanged", "PirateNinjaRanged,PirateNinjaRanged", "PirateNinjaMelee,PirateNinjaRanged,PirateNinjaBomber", "PirateNinjaMelee,PirateNinjaRanged,PirateNinjaRanged");
				// Slots 1 and 2 are the same list, as are slots 3 and 4.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|30", "Cucciolone,LavaToucan,LavaToucan", "Cucciolone,LavaToucan,LavaToucan", "Cucciolone,LavaToucan,LavaToucan,LavaToucan", "Cucciolone,LavaToucan,LavaToucan,LavaToucan");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|20", "PirateNinjaSummoner,LavaToucan", "PirateNinjaSummoner,PirateNinjaBomber", "PirateNinjaSummoner,PirateNinjaBomber,LavaToucan", "PirateNinjaSummoner,PirateNinjaMelee,PirateNinjaRanged");
				// FrigoBully leads every list, paired with LavaToucan or Cubetto.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|20", "FrigoBully,LavaToucan", "FrigoBully,Cubetto", "FrigoBully,LavaToucan,LavaToucan", "FrigoBully,Cubetto,Cubetto");
			}
		},
		{
			"mountainFridgePack",
			delegate(DropPreset dropPreset)
			{
				// FrigoBully leads every list in both calls. The Even lists add Cubetto and the
				// Odd lists add LavaToucan, growing from none to three.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "FrigoBully", "FrigoBully,Cubetto", "FrigoBully,Cubetto,Cubetto", "FrigoBully,Cubetto,Cubetto,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "FrigoBully", "FrigoBully,LavaToucan", "FrigoBully,LavaToucan,LavaToucan", "FrigoBully,LavaToucan,LavaToucan,LavaToucan");
			}
		},
		{
			"mountainHardPiratePack",
			delegate(DropPreset dropPreset)
			{
				// Both calls carry 100. Their lists differ only in slot 3, PirateNinjaMelee versus
				// PirateNinjaRanged.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "PirateNinjaBomber,RedBeardNinjaPirate", "PirateNinjaBomber,PirateNinjaBomber,RedBeardNinjaPirate", "PirateNinjaBomber,PirateNinjaMelee,RedBeardNinjaPirate", "PirateNinjaBomber,RedBeardNinjaPirate,RedBeardNinjaPirate");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "PirateNinjaBomber,RedBeardNinjaPirate", "PirateNinjaBomber,PirateNinjaBomber,RedBeardNinjaPirate", "PirateNinjaBomber,PirateNinjaRanged,RedBeardNinjaPirate", "PirateNinjaBomber,RedBeardNinjaPirate,RedBeardNinjaPirate");
			}
		},
		{
			"mountainPiratePack",
			delegate(DropPreset dropPreset)
			{
				// Two PackEven calls and then two PackOdd calls, 50 each, so each kind totals 100
				// even though the calls do not alternate.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "PirateNinjaMelee,PirateNinjaMelee", "PirateNinjaMelee,PirateNinjaMelee,PirateNinjaMelee", "PirateNinjaRanged,PirateNinjaMelee,PirateNinjaMelee", "PirateNinjaRanged,PirateNinjaRanged,PirateNinjaMelee");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "PirateNinjaMelee,PirateNinjaRanged", "PirateNinjaRanged,PirateNinjaRanged", "PirateNinjaRanged,PirateNinjaRanged,PirateNinjaMelee", "PirateNinjaRanged,PirateNinjaRanged,PirateNinjaBomber");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "PirateNinjaBomber,PirateNinjaMelee", "PirateNinjaBomber,PirateNinjaRanged", "PirateNinjaBomber,PirateNinjaMelee,PirateNinjaMelee", "PirateNinjaBomber,PirateNinjaRanged,PirateNinjaMelee");
				// Slot 1 here is PirateNinjaBomber twice, and slots 2 to 4 end in
				// RedBeardNinjaPirate.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "PirateNinjaBomber,PirateNinjaBomber", "PirateNinjaBomber,PirateNinjaBomber,RedBeardNinjaPirate", "PirateNinjaBomber,PirateNinjaMelee,RedBeardNinjaPirate", "PirateNinjaBomber,PirateNinjaRanged,RedBeardNinjaPirate");
			}
		},
		{
			"mountainPirateSpawnerPack",
			delegate(DropPreset dropPreset)
			{
				// PirateNinjaSummoner leads every list. The Even set pairs it with
				// PirateNinjaMelee and the Odd set with PirateNinjaRanged from slot 2 on.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "PirateNinjaSummoner,LavaToucan", "PirateNinjaSummoner,PirateNinjaMelee", "PirateNinjaSummoner,PirateNinjaMelee,LavaToucan", "PirateNinjaSummoner,PirateNinjaMelee,PirateNinjaBomber");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "PirateNinjaSummoner,LavaToucan", "PirateNinjaSummoner,PirateNinjaRanged", "PirateNinjaSummoner,PirateNinjaRanged,LavaToucan", "PirateNinjaSummoner,PirateNinjaRanged,PirateNinjaBomber");
			}
		},
		{
			"iceMoundBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// The Even lists are Cubetto only, at 2, 3, 4 and 4 names. The Odd lists add a
				// leading Cucciolone.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "Cucciolone,Cubetto", "Cucciolone,Cubetto,Cubetto", "Cucciolone,Cubetto,Cubetto", "Cucciolone,Cubetto,Cubetto,Cubetto");
			}
		},
		{
			"monasteryRandomPack",
			delegate(DropPreset dropPreset)
			{
				// This entry opens with PackOdd. PackOdd figures are 30 + 50 + 20 = 100 and
				// PackEven figures are 30 + 50 + 20 = 100. IcemanBruiser, IcemanFighter and
				// IcemanBully each lead one Odd and one Even call.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|30", "IcemanBruiser,Cucciolone", "IcemanBruiser,Cucciolone,Cubetto", "IcemanBruiser,Cucciolone,Cubetto,Cubetto", "IcemanBruiser,Cucciolone,IcemanFighter");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|30", "IcemanBruiser,Cubetto,Cubetto", "IcemanBruiser,Cubetto,Cubetto,Cubetto", "IcemanBruiser,Cubetto,IcemanFighter", "IcemanBruiser,IcemanFighter,Cubetto,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "IcemanFighter,Cucciolone", "IcemanFighter,Cucciolone,Cubetto", "IcemanFighter,Cucciolone,Cubetto,Cubetto", "IcemanFighter,IcemanFighter,Cucciolone");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "IcemanFighter,Cubetto", "IcemanFighter,Cubetto,Cubetto", "IcemanFighter,Cubetto,IcemanFighter", "IcemanFighter,IcemanFighter,Cubetto,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|20", "IcemanBully,Cucciolone", "IcemanBully,Cucciolone,Cubetto", "IcemanBully,IcemanFighter,Cubetto", "IcemanBully,IcemanFighter,Cucciolone");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|20", "IcemanBully,Cubetto", "IcemanBully,Cubetto,Cubetto", "IcemanBully,Cubetto,Cubetto,Cubetto", "IcemanBully,IcemanFighter,Cubetto,Cubetto");
			}
		},
		{
			"monasteryBeamPack",
			delegate(DropPreset dropPreset)
			{
				// Every list leads with Cucciolone. There are two Even calls and two Odd calls at
				// 50 each.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "Cucciolone,Cubetto,Cubetto", "Cucciolone,Cubetto,Cubetto", "Cucciolone,Cubetto,Cubetto,Cubetto", "Cucciolone,Cucciolone,Cubetto,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "Cucciolone,Cucciolone", "Cucciolone,Cucciolone,Cubetto", "Cucciolone,Cucciolone,Cubetto,Cubetto", "Cucciolone,Cucciolone,Cucciolone,Cubetto");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "Cucciolone,IcemanBruiser", "Cucciolone,IcemanBruiser,Cubetto", "Cucciolone,IcemanBruiser,Cubetto,Cubetto", "Cucciolone,IcemanBruiser,Cucciolone,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "Cucciolone,IcemanFighter", "Cucciolone,IcemanFighter,Cubetto", "Cucciolone,IcemanFighter,Cubetto,Cubetto", "Cucciolone,IcemanFighter,Cucciolone,Cubetto");
			}
		},
		{
			"monasteryBullyPack",
			delegate(DropPreset dropPreset)
			{
				// IcemanBully leads every list. The Even calls come first, then the Odd calls, 50
				// each.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "IcemanBully,IcemanBruiser", "IcemanBully,IcemanBruiser,Cubetto", "IcemanBully,IcemanBruiser,Cubetto,Cubetto", "IcemanBully,IcemanBruiser,IcemanFighter");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "IcemanBully,Cucciolone", "IcemanBully,Cucciolone,Cubetto", "IcemanBully,Cucciolone,IcemanFighter", "IcemanBully,Cucciolone,Cucciolone,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "IcemanBully,IcemanFighter", "IcemanBully,IcemanFighter,Cubetto", "IcemanBully,IcemanFighter,Cubetto,Cubetto", "IcemanBully,IcemanFighter,IcemanFighter");
				// Slot 3 of this PackOdd call, IcemanBully twice, is shorter than slot 2.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "IcemanBully,Cubetto,Cubetto", "IcemanBully,Cubetto,Cubetto,Cubetto", "IcemanBully,IcemanBully", "IcemanBully,IcemanBully,Cubetto,Cubetto");
			}
		},
		{
			"monasteryFootPack",
			delegate(DropPreset dropPreset)
			{
				// Both calls carry 100. The Even lists start with IcemanBruiser, and the Odd lists
				// use only IcemanFighter with Cubetto.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "IcemanBruiser,IcemanFighter", "IcemanBruiser,IcemanFighter,Cubetto", "IcemanBruiser,IcemanFighter,Cubetto,Cubetto", "IcemanBruiser,IcemanFighter,IcemanFighter");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "IcemanFighter,IcemanFighter", "IcemanFighter,Cubetto,IcemanFighter", "IcemanFighter,IcemanFighter,Cubetto,Cubetto", "IcemanFighter,IcemanFighter,IcemanFighter");
			}
		},
		{
			"monasteryIceCubePack",
			delegate(DropPreset dropPreset)
			{
				// Cubetto only. The Even lists run 3, 3, 4, 4 names and the Odd lists 2, 3, 3, 4.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto,Cubetto");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto", "Cubetto,Cubetto,Cubetto,Cubetto");
			}
		},
		{
			"lavaPoolBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// The Even lists pair FireFace with FireFacePriest. The Odd lists lead with one or
				// two dogPudding names.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "FireFace,FireFacePriest", "FireFace,FireFacePriest,WereRock", "FireFacePriest,FireFace,WereRock", "FireFacePriest,FireFace,FireFace");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "dogPudding,WereRock,WereRock", "dogPudding,FireFace,WereRock", "dogPudding,dogPudding,FireFace,WereRock", "dogPudding,dogPudding,FireFace,FireFace");
			}
		},
		{
			"lavaPoolBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// Even and Odd calls alternate at 50 each. Slot 1 of this Even call is
				// FireFaceBully alone.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "FireFaceBully", "FireFace,FireFaceBully", "FireFaceBully,FireFacePriest", "FireFaceBully,FireFacePriest,FireFace");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "dogPuddingDark,FireFace", "dogPuddingDark,FireFace,FireFace", "dogPuddingDark,dogPuddingDark,FireFace", "dogPuddingDark,FireFace,dogPuddingDark,FireFace");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "FireFace,FireFacePriest", "FireFace,FireFacePriest,FireFace", "FireFace,FireFacePriest,FireFacePriest", "FireFace,FireFacePriest,FireFace,FireFacePriest");
				// dogPuddingDark leads all four lists, with FireFaceBully from slot 2 on.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "dogPuddingDark,dogPuddingDark", "dogPuddingDark,FireFaceBully", "dogPuddingDark,FireFaceBully,FireFace", "dogPuddingDark,FireFaceBully,dogPuddingDark");
			}
		},
		{
			"lavaPoolBulletSpawnerAlt2",
			delegate(DropPreset dropPreset)
			{
				// Two Even calls and then two Odd calls, 50 each. FireFaceBully leads every list
				// of one call of each kind.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "FireFaceBully,FireFace", "FireFaceBully,FireFaceFireFighter", "FireFaceBully,FireFaceFireFighter,FireFace", "FireFaceBully,FireFaceFireFighter,FireFaceFireFighter");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "FireFaceFighter,FireFacePriest", "FireFaceFighter,FireFacePriest,FireFace", "FireFaceFighter,FireFacePriest,FireFaceFighter", "FireFaceFighter,FireFacePriest,FireFaceExplosiveChampion");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "FireFaceBully,FireFacePriest", "FireFaceBully,FireFacePriest", "FireFaceBully,FireFacePriest,dogPuddingDark", "FireFaceBully,FireFacePriest,FireFacePriest");
				// dogPuddingDark and FireFaceFireFighter are the only names in this call.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "FireFaceFireFighter,dogPuddingDark", "dogPuddingDark,FireFaceFireFighter,dogPuddingDark", "dogPuddingDark,FireFaceFireFighter,FireFaceFireFighter", "dogPuddingDark,FireFaceFireFighter,dogPuddingDark,FireFaceFireFighter");
			}
		},
		{
			"lizardTotemBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Four single-list Pack1 calls: 30 + 30 + 20 + 20 = 100. The last list names
				// WereRock twice.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|30", "LizardMan");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|30", "LizardManAxeThrower");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "LizardManRainMaker");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "WereRock,WereRock");
			}
		},
		{
			"lizardTotemBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// Same 30/30/20/20 split as the base totem, with the last two names changed.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|30", "LizardMan");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|30", "LizardManAxeThrower");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "LizardManRainMakerDark");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "LizardManBrute");
			}
		},
		{
			"lizardTotemBigBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// One PackEven call at 100 and two PackOdd calls at 50, so each kind still totals
				// 100.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "LizardMan", "LizardMan,WereRock", "LizardMan,LizardMan", "LizardMan,LizardManAxeThrower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManRainMaker", "LizardManRainMaker,WereRock", "LizardManRainMaker,LizardMan", "LizardManRainMaker,LizardManAxeThrower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManAxeThrower", "LizardManAxeThrower,WereRock", "LizardManAxeThrower,LizardMan", "LizardManAxeThrower,LizardMan,WereRock");
			}
		},
		{
			"lizardTotemBigBulletSpawnerAlt",
			delegate(DropPreset dropPreset)
			{
				// The Alt entry keeps the 100 and 50 + 50 split and puts LizardManBrute at the
				// head of every Even list.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "LizardManBrute", "LizardManBrute,WereRock", "LizardManBrute,LizardMan", "LizardManBrute,LizardManAxeThrower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManRainMakerDark", "LizardManRainMakerDark,WereRock", "LizardManRainMakerDark,LizardMan", "LizardManRainMakerDark,LizardManAxeThrower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManAxeThrower,WereRock", "LizardManAxeThrower,LizardMan", "LizardManAxeThrower,LizardManAxeThrower", "LizardManAxeThrower,LizardManBrute");
			}
		},
		{
			"volcanoMeteorBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Five single-name Pack1 calls at 20 each total 100.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "WereRock");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "FireFace");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "FireFaceExplosiveChampion");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "FireFaceFighter");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|20", "FireFaceFireFighter");
			}
		},
		{
			"bakeryOvenBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "dogPudding, FireSlime", "dogPuddingDark,FireSlime", "dogPuddingDark,FireSlime,FireSlime", "dogPuddingDark,dogPuddingDark,FireSlime");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "dogPudding, FireSlime", "dogPudding,FireSlime,FireSlime", "dogPudding,dogPudding,FireSlime", "dogPudding,FireSlime,FireSlime,FireSlime");
			}
		},
		{
			"volcanoSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// Two Even and two Odd calls at 50 each, alternating. LizardManAxeThrower leads
				// both Even sets.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "LizardManAxeThrower,LizardMan", "LizardManAxeThrower,LizardMan,WereRock", "LizardManAxeThrower,LizardMan,LizardMan", "LizardManAxeThrower,LizardMan,LizardManAxeThrower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManRainMaker,LizardMan", "LizardManRainMaker,LizardMan,WereRock", "LizardManRainMaker,LizardMan,LizardMan", "LizardManRainMaker,LizardMan,LizardManRainMaker");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "LizardManAxeThrower,WereRock", "LizardManAxeThrower,LizardManRainMaker", "LizardManAxeThrower,LizardManRainMaker,WereRock", "LizardManAxeThrower,LizardManRainMaker,LizardMan");
				// LizardManBrute leads each list of this final Odd call.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManBrute,WereRock", "LizardManBrute,LizardManAxeThrower", "LizardManBrute,LizardManAxeThrower,LizardMan", "LizardManBrute,LizardManAxeThrower,LizardManRainMaker");
			}
		},
		{
			"volcanoSpawnPacksAlt",
			delegate(DropPreset dropPreset)
			{
				// The Alt entry uses LizardManRainMakerDark in the Odd lists and in the second
				// Even call, keeping the 50-per-call layout.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "LizardManAxeThrower,WereRock", "LizardManAxeThrower,LizardMan,WereRock", "LizardManAxeThrower,LizardMan,LizardMan", "LizardManAxeThrower,LizardMan,LizardManAxeThrower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManRainMakerDark,LizardMan", "LizardManRainMakerDark,LizardMan,WereRock", "LizardManRainMakerDark,LizardMan,LizardMan", "LizardManRainMakerDark,LizardMan,LizardManRainMaker");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "LizardManAxeThrower,LizardMan", "LizardManAxeThrower,LizardManRainMakerDark", "LizardManAxeThrower,LizardManRainMakerDark,WereRock", "LizardManAxeThrower,LizardManRainMakerDark,LizardMan");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "LizardManBrute,LizardMan", "LizardManBrute,LizardManRainMakerDark", "LizardManBrute,LizardManRainMakerDark,LizardMan", "LizardManBrute,LizardManAxeThrower,LizardManRainMakerDark");
			}
		},
		{
			"bakerySpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// Across each Even/Odd pair in this entry, the Even lists carry WereRock where the
				// Odd lists carry FireSlime, with the lead names matching slot for slot.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "FireFaceFireFighter,WereRock,WereRock", "FireFaceFireFighter,FireFaceFighter,WereRock", "FireFaceFireFighter,FireFace,WereRock,WereRock", "FireFaceFireFighter,FireFaceFighter,WereRock,WereRock");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "FireFaceFireFighter,FireSlime,FireSlime", "FireFaceFireFighter,FireFaceFighter,FireSlime", "FireFaceFireFighter,FireFace,FireSlime,FireSlime", "FireFaceFireFighter,FireFaceFighter,FireSlime,FireSlime");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "FireFacePriest,WereRock,WereRock", "FireFacePriest,FireFaceFighter,WereRock", "FireFacePriest,FireFace,WereRock,WereRock", "FireFacePriest,FireFaceFighter,WereRock,WereRock");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|50", "FireFacePriest,FireSlime,FireSlime", "FireFacePriest,FireFaceFighter,FireSlime", "FireFacePriest,FireFace,FireSlime,FireSlime", "FireFacePriest,FireFaceFighter,FireSlime,FireSlime");
			}
		},
		{
			"bakeryMeleeSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// FireFaceBully leads every list. The Even lists bring in FireFaceChampion and the
				// Odd lists FireFaceExplosiveChampion.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "FireFaceBully", "FireFaceBully,FireFace", "FireFaceBully,FireFaceChampion", "FireFaceBully,FireFace,FireFaceChampion");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "FireFaceBully", "FireFaceBully,FireFaceFighter", "FireFaceBully,FireFaceExplosiveChampion", "FireFaceBully,FireFace,FireFaceExplosiveChampion");
			}
		},
		{
			"volcanoChallengeSpawner",
			delegate(DropPreset dropPreset)
			{
				// Two Pack7 calls at 50 each. LizardManBrute leads all seven lists here.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "LizardManBrute,dogPudding", "LizardManBrute,dogPuddingDark", "LizardManBrute,LizardManRainMaker", "LizardManBrute,LizardManRainMaker,LizardMan", "LizardManBrute,LizardManRainMaker,dogPudding", "LizardManBrute,LizardManRainMaker,dogPuddingDark", "LizardManBrute,LizardManRainMaker,LizardManAxeThrower");
				// Slots 1 to 3 lead with LizardManRainMaker and slots 4 to 7 with
				// LizardManRainMakerDark.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "LizardManRainMaker,LizardMan", "LizardManRainMaker,LizardManBrute", "LizardManRainMaker,LizardMan,LizardMan", "LizardManRainMakerDark,LizardManBrute", "LizardManRainMakerDark,LizardMan,LizardMan", "LizardManRainMakerDark,LizardManBrute,LizardMan", "LizardManRainMakerDark,LizardManBrute,LizardManBrute");
			}
		},
		{
			"volcanoBossSpawner",
			delegate(DropPreset dropPreset)
			{
				// LavaLord leads every list, and slots 6 and 7 are identical.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "LavaLord,LizardMan,LizardManAxeThrower", "LavaLord,LizardManAxeThrower,LizardManAxeThrower", "LavaLord,LizardManRainMaker,LizardMan,LizardManAxeThrower", "LavaLord,LizardManRainMaker,LizardManAxeThrower,LizardManAxeThrower", "LavaLord,LizardManRainMakerDark,LizardMan,LizardManAxeThrower", "LavaLord,LizardManRainMakerDark,LizardManAxeThrower,LizardManAxeThrower", "LavaLord,LizardManRainMakerDark,LizardManAxeThrower,LizardManAxeThrower");
				// These seven FireMole lists are repeated verbatim as fireMoleSpawner's only call,
				// at 100.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "FireMole,LizardMan,LizardManAxeThrower", "FireMole,LizardManAxeThrower,LizardManAxeThrower", "FireMole,LizardManRainMaker,LizardManAxeThrower,LizardManAxeThrower", "FireMole,FireMole,LizardMan,LizardManAxeThrower", "FireMole,FireMole,LizardManAxeThrower,LizardManAxeThrower", "FireMole,FireMole,LizardManRainMaker,LizardManAxeThrower,LizardManAxeThrower", "FireMole,FireMole,LizardManRainMakerDark,LizardManAxeThrower,LizardManAxeThrower");
			}
		},
		{
			"lavaLordSpawner",
			delegate(DropPreset dropPreset)
			{
				// LavaLord leads each list, followed by FireFacePriest from slot 3 on.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "LavaLord,FireFaceFireFighter,FireFace", "LavaLord,FireFaceFireFighter,FireFaceFireFighter", "LavaLord,FireFacePriest,FireFaceFireFighter,FireFaceFireFighter", "LavaLord,FireFacePriest,FireFaceBully,FireFace", "LavaLord,FireFacePriest,FireFaceBully,FireFaceExplosiveChampion", "LavaLord,FireFacePriest,FireFaceBully,FireFaceFireFighter", "LavaLord,FireFacePriest,FireFaceBully,FireFaceBully");
			}
		},
		{
			"lavaLordMinions",
			delegate(DropPreset dropPreset)
			{
				// Four Pack7 calls at 30, 30, 10 and 30 total 100. Here slots 1 to 3 hold one
				// FireFaceFireFighter and slots 4 to 7 hold two.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|30", "FireFaceFireFighter", "FireFaceFireFighter", "FireFaceFireFighter", "FireFaceFireFighter,FireFaceFireFighter", "FireFaceFireFighter,FireFaceFireFighter", "FireFaceFireFighter,FireFaceFireFighter", "FireFaceFireFighter,FireFaceFireFighter");
				// All seven lists are the same single name, as in the FireFaceBully call that
				// follows.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|30", "FireFaceFighter", "FireFaceFighter", "FireFaceFighter", "FireFaceFighter", "FireFaceFighter", "FireFaceFighter", "FireFaceFighter");
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|10", "FireFaceBully", "FireFaceBully", "FireFaceBully", "FireFaceBully", "FireFaceBully", "FireFaceBully", "FireFaceBully");
				// FireFacePriest is alone in slots 1 and 2, with FireFace added in slots 3 to 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|30", "FireFacePriest", "FireFacePriest", "FireFacePriest,FireFace", "FireFacePriest,FireFace", "FireFacePriest,FireFace", "FireFacePriest,FireFace", "FireFacePriest,FireFace");
			}
		},
		{
			"fireMoleSpawner",
			delegate(DropPreset dropPreset)
			{
				// These are separate literals from the second call of volcanoBossSpawner, so edits
				// do not carry between the two keys.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "FireMole,LizardMan,LizardManAxeThrower", "FireMole,LizardManAxeThrower,LizardManAxeThrower", "FireMole,LizardManRainMaker,LizardManAxeThrower,LizardManAxeThrower", "FireMole,FireMole,LizardMan,LizardManAxeThrower", "FireMole,FireMole,LizardManAxeThrower,LizardManAxeThrower", "FireMole,FireMole,LizardManRainMaker,LizardManAxeThrower,LizardManAxeThrower", "FireMole,FireMole,LizardManRainMakerDark,LizardManAxeThrower,LizardManAxeThrower");
			}
		},
		{
			"keikoIngredientSpawnerEgg",
			delegate(DropPreset dropPreset)
			{
				// The three keiko keys each pass one name at 100 to Pack1. Only the name differs
				// between them.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "UovoRicetta");
			}
		},
		{
			"keikoIngredientSpawnerChoco",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "CioccolataRicetta");
			}
		},
		{
			"keikoIngredientSpawnerStraw",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "FragolaRicetta");
			}
		},
		{
			"ludoMimicSpawner",
			delegate(DropPreset dropPreset)
			{
				// Three Pack1 calls at 33 each, 99 together. Each list names two or three Ludo
				// spawns.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "LudoThornMiddle,LudoFace,LudoFace");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "LudoThornSmall,LudoThornSmall");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "LudoThornMiddle,LudoThornSmall");
			}
		},
		{
			"ludoBoss",
			delegate(DropPreset dropPreset)
			{
				// LudoThorn leads every list. Lengths run 1, 2, 3, 4, 5, 5, 5.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "LudoThorn", "LudoThorn,Treppiede", "LudoThorn,Treppiede,TomatoMan", "LudoThorn,TomatoMan,TomatoMan,BroccoliManDark", "LudoThorn,TomatoMan,TomatoMan,TomatoMan,BroccoliManDark", "LudoThorn,TomatoMan,OnionMan,BroccoliManDark,BroccoliManDark", "LudoThorn,OnionMan,OnionMan,BroccoliManDark,BroccoliManDark");
			}
		},
		{
			"fireMoleBoss",
			delegate(DropPreset dropPreset)
			{
				// The FireMole count rises from one in slots 1 to 3, to two in slots 4 to 6, to
				// three in slot 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "FireMole", "FireMole,LizardManRainMaker", "FireMole,LizardManRainMaker,LizardManRainMaker", "FireMole,FireMole,LizardManRainMaker", "FireMole,FireMole,LizardManRainMaker,FireFacePriest", "FireMole,FireMole,LizardManRainMakerDark,FireFacePriest", "FireMole,FireMole,FireMole,LizardManRainMakerDark,FireFacePriest");
			}
		},
		{
			"middleLudos",
			delegate(DropPreset dropPreset)
			{
				// This key and the next two each pass a single two-name list at 100.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "LudoThornMiddle,LudoThornMiddle");
			}
		},
		{
			"smallLudos",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "LudoThornSmall,LudoThornSmall");
			}
		},
		{
			"faceLudos",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "LudoFace,LudoFace");
			}
		},
		{
			"greenSlimeDrop",
			delegate(DropPreset dropPreset)
			{
				// Pack1 calls at 75 and 25 total 100. Both lists hold two names, BrownSlime among
				// them.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|75", "BrownSlime,BrownSlime");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "BlueSlime,BrownSlime");
			}
		},
		{
			"bossGreenSlimeDrop",
			delegate(DropPreset dropPreset)
			{
				// One two-name list at 100, using BossBrownSlime rather than the BrownSlime of the
				// entry above.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "BossBrownSlime,BossBrownSlime");
			}
		},
		{
			"fireFaceBully",
			delegate(DropPreset dropPreset)
			{
				// Four Pack1 calls at 25 each. Each list pairs one FireFace-family name with a
				// trailing FireFace.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "FireFace,FireFace");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "FireFaceFighter,FireFace");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "FireFaceChampion,FireFace");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "FireFaceExplosiveChampion,FireFace");
			}
		},
		{
			"fireFaceBullyInmate",
			delegate(DropPreset dropPreset)
			{
				// Two FireFaceInmate names as a single list at 100.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "FireFaceInmate,FireFaceInmate");
			}
		},
		{
			"pirateMeleeMinion",
			delegate(DropPreset dropPreset)
			{
				// This key and the two after it each map to one single-name Pack1 call at 100, one
				// key per pirate name.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "PirateNinjaMelee");
			}
		},
		{
			"pirateRangedMinion",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "PirateNinjaRanged");
			}
		},
		{
			"pirateBossMinion",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "PirateNinjaSummoner");
			}
		},
		{
			"nigiriRossoMinion",
			delegate(DropPreset dropPreset)
			{
				// The Nigiri keys follow the same one-name layout at 100, one key per Nigiri name.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "NigiriRosso");
			}
		},
		{
			"nigiriVerdeMinion",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "NigiriVerde");
			}
		},
		{
			"nigiriBluMinion",
			delegate(DropPreset dropPreset)
			{
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "NigiriBlu");
			}
		},
		{
			"poisonMoleMinions",
			delegate(DropPreset dropPreset)
			{
				// BossGreenSlime here is distinct from the BossBrownSlime pair in
				// bossGreenSlimeDrop.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "BossGreenSlime");
			}
		},
		{
			"uramakiBomb",
			delegate(DropPreset dropPreset)
			{
				// uramakiFaceBomb is also one of the four sushiCoreBulletLoad lists.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "uramakiFaceBomb");
			}
		},
		{
			"dawNinjasPack",
			delegate(DropPreset dropPreset)
			{
				// DawNinja lists grow from two to five names. Slots 4 and 5 match, as do slots 6
				// and 7.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "DawNinjaNero,DawNinjaGiallo", "DawNinjaNero,DawNinjaVerde,DawNinjaRosso", "DawNinjaNero,DawNinjaGiallo,DawNinjaRosso", "DawNinjaNero,DawNinjaGiallo,DawNinjaRosso,DawNinjaVerde", "DawNinjaNero,DawNinjaGiallo,DawNinjaRosso,DawNinjaVerde", "DawNinjaNero,DawNinjaGiallo,DawNinjaVerde,DawNinjaRosso,DawNinjaBlu", "DawNinjaNero,DawNinjaGiallo,DawNinjaVerde,DawNinjaRosso,DawNinjaBlu");
			}
		},
		{
			"DawPreBoss",
			delegate(DropPreset dropPreset)
			{
				// Same two-name pair that leads the last hillsBossSpawner call, passed alone to
				// Pack1 at 100.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "DawGiudice,DawDottore");
			}
		},
		{
			"DawMixedPack",
			delegate(DropPreset dropPreset)
			{
				// Even and Odd both carry 100, and slot 4 is the same string in both calls.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "CaneNelSecchio,DawNinjaGiallo", "CaneNelSecchio,CaneNelSecchio,DawNinjaGiallo", "CaneNelSecchio,DawNinjaGiallo,DawNinjaNero", "CaneNelSecchio,CaneNelSecchio,DawNinjaGiallo,DawNinjaVerde");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "CaneNelSecchio,DawNinjaVerde", "CaneNelSecchio,CaneNelSecchio,DawNinjaVerde", "CaneNelSecchio,DawNinjaVerde,DawNinjaNero", "CaneNelSecchio,CaneNelSecchio,DawNinjaGiallo,DawNinjaVerde");
			}
		},
		{
			"wpdBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Two Pack7 calls at 50. Every name here carries the Inmate suffix, and in both
				// calls slots 2 and 3, 4 and 5, and 6 and 7 repeat.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "FireFaceInmate,CubettoInmate", "FireFaceInmate,BroccoliManDarkInmate,CubettoInmate", "FireFaceInmate,BroccoliManDarkInmate,CubettoInmate", "FireFaceInmate,BroccoliManDarkInmate,dogPuddingDarkInmate", "FireFaceInmate,BroccoliManDarkInmate,dogPuddingDarkInmate", "FireFaceInmate,BroccoliManDarkInmate,dogPuddingDarkInmate,CubettoInmate", "FireFaceInmate,BroccoliManDarkInmate,dogPuddingDarkInmate,CubettoInmate");
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|50", "LizardManRainMakerDarkInmate,BlueBirdInmate", "LizardManRainMakerDarkInmate,IcemanFighterInmate,BlueBirdInmate", "LizardManRainMakerDarkInmate,IcemanFighterInmate,BlueBirdInmate", "LizardManRainMakerDarkInmate,IcemanFighterInmate,ScheletroMagoDarkInmate", "LizardManRainMakerDarkInmate,IcemanFighterInmate,ScheletroMagoDarkInmate", "LizardManRainMakerDarkInmate,IcemanFighterInmate,ScheletroMagoDarkInmate,BlueBirdInmate", "LizardManRainMakerDarkInmate,IcemanFighterInmate,ScheletroMagoDarkInmate,BlueBirdInmate");
			}
		},
		{
			"inmateHelpers",
			delegate(DropPreset dropPreset)
			{
				// Six Pack1 calls, four at 17 and two at 16, for 68 + 32 = 100. Each list holds
				// three or four Inmate names.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|17", "dogPuddingDarkInmate,IcemanFighterInmate,FireFaceInmate");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|17", "dogPuddingDarkInmate,BroccoliManDarkInmate,IcemanFighterInmate");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|17", "LizardManRainMakerDarkInmate,BroccoliManDarkInmate,FireFaceInmate");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|17", "CubettoInmate,BlueBirdInmate,BlueBirdInmate,ScheletroMagoDarkInmate");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|16", "CubettoInmate,CubettoInmate,BlueBirdInmate,FireFaceBullyInmate");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|16", "ScheletroMagoDarkInmate,LizardManRainMakerDarkInmate,CubettoInmate");
			}
		},
		{
			"oceanSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// RobotTower only, lengths 1, 2, 2, 3, 3, 3, 3.
				DropPreset.addToPresetExtra_Pack7(dropPreset, "PK1|100", "RobotTower", "RobotTower,RobotTower", "RobotTower,RobotTower", "RobotTower,RobotTower,RobotTower", "RobotTower,RobotTower,RobotTower", "RobotTower,RobotTower,RobotTower", "RobotTower,RobotTower,RobotTower");
			}
		},
		{
			"oceanAltSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// Two PackEven calls at 50 but one PackOdd call at 100, so both kinds total 100.
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "RobotLinear,RobotTower", "RobotLinear,RobotLinear", "RobotLinear,RobotLinear,RobotTower", "RobotLinear,RobotLinear,RobotLinear");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|50", "RobotLinear", "RobotLinear,RobotTower", "RobotLinear,RobotLinear", "RobotLinear,RobotLinear,RobotTower");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "RobotLinear", "RobotLinear,RobotTower", "RobotLinear,RobotTower,RobotTower", "RobotLinear,RobotTower,RobotTower");
			}
		},
		{
			"sushiCoreBulletLoad",
			delegate(DropPreset dropPreset)
			{
				// Four Pack1 calls at 25: three Nigiri pairs and uramakiFaceBomb, the name the
				// uramakiBomb key passes alone.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "NigiriBlu,NigiriRosso");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "NigiriVerde,NigiriBlu");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "NigiriRosso,NigiriVerde");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|25", "uramakiFaceBomb");
			}
		},
		{
			"sushiCoreBulletLoadOni",
			delegate(DropPreset dropPreset)
			{
				// OnigiriBully also appears in the Even and Odd lists of moonOnigiriPack.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|100", "OnigiriBully");
			}
		},
		{
			"moonBulletSpawner",
			delegate(DropPreset dropPreset)
			{
				// Odd and Even calls alternate at 30, 30, 70 and 70, so each kind totals 100. The
				// first and last list sets reappear verbatim in moonSpawnPacks.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|30", "Gunkan,uramakiFaceBomb", "Gunkan,uramakiFaceBomb,uramakiFaceBomb", "Gunkan,uramakiFaceBomb,Gunkan", "Gunkan,uramakiFaceBomb,Gunkan,uramakiFaceBomb");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|30", "uramakiFaceBomb,OnigiriBullyNinja", "uramakiFaceBomb,OnigiriBullyNinja", "uramakiFaceBomb,OnigiriBullyNinja,uramakiFaceBomb", "uramakiFaceBomb,OnigiriBullyNinja,Gunkan");
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|70", "Gunkan,OnigiriBullyNinja", "Gunkan,OnigiriBullyNinja", "Gunkan,OnigiriBullyNinja,uramakiFaceBomb", "Gunkan,OnigiriBullyNinja,Gunkan");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|70", "Gunkan,HosomakiTower", "Gunkan,Gunkan,HosomakiTower", "Gunkan,HosomakiTower,HosomakiTower", "Gunkan,Gunkan,HosomakiTower,HosomakiTower");
			}
		},
		{
			"moonSpawnPacks",
			delegate(DropPreset dropPreset)
			{
				// Both calls carry 100 and reuse, word for word, moonBulletSpawner's 30-figure Odd
				// lists and 70-figure Even lists.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "Gunkan,uramakiFaceBomb", "Gunkan,uramakiFaceBomb,uramakiFaceBomb", "Gunkan,uramakiFaceBomb,Gunkan", "Gunkan,uramakiFaceBomb,Gunkan,uramakiFaceBomb");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "Gunkan,HosomakiTower", "Gunkan,Gunkan,HosomakiTower", "Gunkan,HosomakiTower,HosomakiTower", "Gunkan,Gunkan,HosomakiTower,HosomakiTower");
			}
		},
		{
			"moonOnigiriPack",
			delegate(DropPreset dropPreset)
			{
				// Gunkan leads every Odd list and uramakiFaceBomb every Even list, each beside
				// OnigiriBully.
				DropPreset.addToPresetExtra_PackOdd(dropPreset, "PK1|100", "Gunkan,OnigiriBully", "Gunkan,OnigiriBully,Gunkan", "Gunkan,OnigiriBully,Gunkan", "Gunkan,OnigiriBully,Gunkan,Gunkan");
				DropPreset.addToPresetExtra_PackEven(dropPreset, "PK1|100", "uramakiFaceBomb,OnigiriBully", "uramakiFaceBomb,OnigiriBully,uramakiFaceBomb", "uramakiFaceBomb,OnigiriBully,uramakiFaceBomb", "uramakiFaceBomb,OnigiriBully,uramakiFaceBomb,uramakiFaceBomb");
			}
		},
		{
			"malvagiusFinalSpawner",
			delegate(DropPreset dropPreset)
			{
				// Three single-name Pack1 calls at 33 each, 99 together, in the last entry of the
				// table.
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "CatTower");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "CatRoller");
				DropPreset.addToPresetExtra_Pack1(dropPreset, "PK1|33", "CatFlying");
			}
		}
	};
}
