/*
 * Counts which collectible items the save marks as unlocked and turns that count into museum
 * dialogue and reward points. Reading museumChiefResponse has side effects: it grants any reward
 * tiers reached and sets museumPointsGiven. checkPointsGiven later consumes that flag to play the
 * level-up effect once, so the property must be read before that method runs. The static helpers
 * count, unlock and reset entries in the two name lists, whose names serve as saved bool keys.
 */
using System;
using UnityEngine;

[LogicEngineClass]
public class MuseumManager : MonoBehaviour
{
	private bool museumPointsGiven;

	/// <summary>
	/// The backer list has 105 entries, which is also the top step in stepMuseumItemsGained.
	/// </summary>
	private int totalNumberOfItems
	{
		get
		{
			return MuseumManager.backerItemsList.Length;
		}
	}

	[LogicEngineMethod(null, new string[]
	{
		"Propagate"
	})]
	public void checkPointsGiven(LEBCallMethod.MessageCallback callback)
	{
		// The flag is cleared before the effect plays, so one award shows the effect only once.
		if (this.museumPointsGiven)
		{
			this.museumPointsGiven = false;
			MuseumManager.showPointsEffect();
		}
		callback("Propagate", null);
	}

	[LogicEngineProperty]
	public string museumChiefResponse
	{
		get
		{
			int unlockedItemsNumber = MuseumManager.getUnlockedItemsNumber();
			// Sums the points granted on this read, for the talk line.
			int num = 0;
			// Each tier compares the saved point total with a cap equal to the running sum of
			// grants (1, 3, 6, 10, 15), so a tier pays only if earlier reads have not. E.g. with
			// 20 items unlocked and 0 points, the first tier adds 1, the second adds 2 if the
			// saved total then reads below 3, and num ends at 3.
			if (unlockedItemsNumber >= 5 && TorletraProfileSavegame.getDogPointsFromCollection() < 1)
			{
				num++;
				TorletraProfileSavegame.addDogPointsFromCollection(1);
				this.museumPointsGiven = true;
			}
			if (unlockedItemsNumber >= 15 && TorletraProfileSavegame.getDogPointsFromCollection() < 3)
			{
				num += 2;
				TorletraProfileSavegame.addDogPointsFromCollection(2);
				this.museumPointsGiven = true;
			}
			if (unlockedItemsNumber >= 30 && TorletraProfileSavegame.getDogPointsFromCollection() < 6)
			{
				num += 3;
				TorletraProfileSavegame.addDogPointsFromCollection(3);
				this.museumPointsGiven = true;
			}
			if (unlockedItemsNumber >= 50 && TorletraProfileSavegame.getDogPointsFromCollection() < 10)
			{
				num += 4;
				TorletraProfileSavegame.addDogPointsFromCollection(4);
				this.museumPointsGiven = true;
			}
			if (unlockedItemsNumber >= 80 && TorletraProfileSavegame.getDogPointsFromCollection() < 15)
			{
				num += 5;
				TorletraProfileSavegame.addDogPointsFromCollection(5);
				this.museumPointsGiven = true;
			}
			// "[1]" and "[2]" are replaced by the unlocked and total counts. A points line is
			// added only if something was granted, and the closing line differs when every item is
			// unlocked.
			string text = CatalogManager.Self["MuseumChiefTalk1"];
			text = text.Replace("[1]", unlockedItemsNumber.ToString("0"));
			text = text.Replace("[2]", this.totalNumberOfItems.ToString("0"));
			if (num != 0)
			{
				text += CatalogManager.Self["MuseumChiefTalk3"].Replace("[1]", num.ToString("0"));
			}
			if (unlockedItemsNumber == this.totalNumberOfItems)
			{
				text += CatalogManager.Self["MuseumChiefTalk4"];
			}
			else
			{
				text += CatalogManager.Self["MuseumChiefTalk2"];
			}
			return text;
		}
	}

	[LogicEngineProperty]
	public int stepMuseumItemsGained
	{
		get
		{
			// Returns the highest threshold reached; e.g. 40 unlocked gives 30, fewer than 5 gives
			// 0, and 105 needs every backer item.
			int unlockedItemsNumber = MuseumManager.getUnlockedItemsNumber();
			int result = 0;
			if (unlockedItemsNumber >= 5)
			{
				result = 5;
			}
			if (unlockedItemsNumber >= 15)
			{
				result = 15;
			}
			if (unlockedItemsNumber >= 30)
			{
				result = 30;
			}
			if (unlockedItemsNumber >= 50)
			{
				result = 50;
			}
			if (unlockedItemsNumber >= 80)
			{
				result = 80;
			}
			if (unlockedItemsNumber >= 105)
			{
				result = 105;
			}
			return result;
		}
	}

	public static void showPointsEffect()
	{
		// Spawns the effect on each playing player who is not dead, then plays one global sound
		// however many effects were shown.
		foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
		{
			if (!playerEntity.playerController.isDead())
			{
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/LevelUp", playerEntity.playerController.myTransform.position, Quaternion.identity, null);
			}
		}
		EvilAudioManager.Self.PlaySFX("GLOBAL", "LevelUp", EvilAudioManager.LoopType.NoLoop);
	}

	public static int getUnlockedItemsNumber()
	{
		int num = 0;
		for (int i = 0; i < MuseumManager.backerItemsList.Length; i++)
		{
			if (TorletraProfileSavegame.GetSavedBool(MuseumManager.backerItemsList[i]))
			{
				num++;
			}
		}
		return num;
	}

	public static int getMuseumOnlyItemsNumber()
	{
		int num = 0;
		for (int i = 0; i < MuseumManager.backerMuseumOnlyItemsList.Length; i++)
		{
			if (TorletraProfileSavegame.GetSavedBool(MuseumManager.backerMuseumOnlyItemsList[i]))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Unlocks the first museum-only name not yet saved, in list order; when all are set it does
	/// nothing. These names are also in backerItemsList, so each unlock raises
	/// getUnlockedItemsNumber too.
	/// </summary>
	public static void unlockNextMuseumOnlyItem()
	{
		for (int i = 0; i < MuseumManager.backerMuseumOnlyItemsList.Length; i++)
		{
			string text = MuseumManager.backerMuseumOnlyItemsList[i];
			if (!TorletraProfileSavegame.GetSavedBool(text))
			{
				TorletraProfileSavegame.SetSavedBool(text, true);
				return;
			}
		}
	}

	/// <summary>
	/// Clears every backerItemsList key, which includes the twelve museum-only names.
	/// </summary>
	public static void resetUnlockedBackerItems()
	{
		for (int i = 0; i < MuseumManager.backerItemsList.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(MuseumManager.backerItemsList[i], false);
		}
	}

	/// <summary>
	/// Names are used as saved bool keys; all twelve also appear in backerItemsList.
	/// </summary>
	public static string[] backerMuseumOnlyItemsList = new string[]
	{
		"assorbitore",
		"ruttolone",
		"carciofo",
		"bobolo",
		"wctramp",
		"assuero",
		"slurpf",
		"bananau",
		"zornoft",
		"brompton",
		"tubbambolo",
		"sierogneppico"
	};

	public static string[] backerItemsList = new string[]
	{
		"pozor",
		"paninoAtomico",
		"boomerangDiFuoco",
		"tortaViglia",
		"fragolaADueTeste",
		"paneDiMercato",
		"bomboniera",
		"mortadellaVolante",
		"pozioneAntipatica",
		"fumettoDispettoso",
		"ludicomix",
		"trook",
		"vongolfiera",
		"rollo",
		"sassoFurbuffo",
		"pallinaDiGioia",
		"zumpronta",
		"razzotalpa",
		"crata",
		"Tone",
		"Salutone",
		"Frullato",
		"Pandizenzero",
		"Why",
		"Giudittinghili",
		"Trasformatore",
		"Bicchierefuoco",
		"Pannocchia",
		"Torcizeppola",
		"GymPizza",
		"uovoStruzzo",
		"sgnopfunz",
		"assorbitore",
		"ruttolone",
		"carciofo",
		"bobolo",
		"wctramp",
		"assuero",
		"slurpf",
		"bananau",
		"zornoft",
		"brompton",
		"tubbambolo",
		"sierogneppico",
		"tilesArmor",
		"beardArmor",
		"camiceDRB",
		"cacofono",
		"boccale",
		"colbaccoBislacco",
		"calzino",
		"splendiagrumi",
		"cosoDex",
		"attaccaFuoco",
		"va",
		"chicchiricchi",
		"chiaveViolino",
		"baffiCarini",
		"saltabubbolatore",
		"sdrexPants",
		"kickFistPants",
		"bagnacauda",
		"angurio",
		"lampaSpada",
		"tritaPeppe",
		"spadaFormaggio",
		"cureMagiche",
		"generatorePozzanghere",
		"lastbyte",
		"picchiBummi",
		"shishkebab",
		"cannoneAriaCompressa",
		"serpenteASonetti",
		"ghiaccioloOssobuco",
		"essoTomahawk",
		"focaMimetica",
		"scuotivento",
		"cincillotto",
		"cucinobot",
		"pollaroid",
		"aspiranuvole",
		"defibArmor",
		"scarArmor",
		"dugongoArmor",
		"astronautoArmor",
		"verox",
		"lanciaPiccioni",
		"modellino",
		"bottigliag",
		"bricksPasta",
		"tromba",
		"theremin",
		"polentaGlass",
		"sputz",
		"redSword",
		"ediblePants",
		"puzzoboll",
		"fanfoffiache",
		"moparoid",
		"goldrak",
		"trottola",
		"pizzetto",
		"collanaVisibilita",
		"sirena",
		"antani"
	};
}
