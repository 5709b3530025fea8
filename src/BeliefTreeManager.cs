/*
 * Static access point for belief-tree data held in the profile savegame and for the perks those
 * trees grant. The perk list is built lazily on first use by getSavedBeliefPerks, addRuntimePerk
 * or checkIfLeafActive. It is headed by one shared master perk; each acquired perk whose name
 * starts with "beliefDot_" is summed into that master perk, and other perks are added as separate
 * entries. clearSavedBeliefPerks drops the list so the next access rebuilds it from the save.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeliefTreeManager
{
	private static List<Perk> allPlayersBeliefPerks = null;
	private static Perk masterPerk;
	public static BeliefTree[] savedBeliefTrees
	{
		get
		{
			return TorletraProfileSavegame.getSavedBeliefTrees();
		}
	}

	/// <summary>
	/// Scales linearly with level: at level 10 with a per-level cost of 50 the respec costs 500.
	/// </summary>
	public static int getRespecCost()
	{
		return TorletraProfileSavegame.getExperienceLevel() * GameOptions.Self.respecCostPerLevel;
	}

	/// <summary>
	/// Builds seven trees; unlockStatuses needs at least seven entries, and trees whose flag is
	/// false keep BeliefTree's default state.
	/// </summary>
	public static BeliefTree[] initBeliefs(bool[] unlockStatuses)
	{
		BeliefTree[] trees = new BeliefTree[7];

		for (int i = 0; i < trees.Length; i++)
		{
			trees[i] = new BeliefTree();

			if (unlockStatuses[i])
			{
				trees[i].currentTreeState = BeliefTreeState.Known;
			}
		}

		return trees;
	}

	public static void unlockTree(int treeNumber)
	{
		TorletraProfileSavegame.setBeliefUnlockStatus(BeliefTreeState.Known, treeNumber);
	}

	public static void lockTree(int treeNumber)
	{
		TorletraProfileSavegame.setBeliefUnlockStatus(BeliefTreeState.Unknown, treeNumber);
	}

	private static void buildSavedBeliefPerks()
	{
		allPlayersBeliefPerks = new List<Perk>();
		masterPerk = new Perk("masterBeliefPerk");
		masterPerk.mode = PerkMode.permanent;
		masterPerk.perkUnique = true;
		masterPerk.perkNotified = false;
		masterPerk.perkIcons = string.Empty;
		masterPerk.perkPhase = 1;
		allPlayersBeliefPerks.Add(masterPerk);

		// Any exception while reading the saved trees is treated as bad data: it is logged and the
		// save's beliefs and points are reset, and the list keeps the master perk plus whatever
		// was added before the failure.
		try
		{
			for (int i = 0; i < savedBeliefTrees.Length; i++)
			{
				if (savedBeliefTrees[i].leaves == null)
				{
					continue;
				}

				for (int j = 0; j < savedBeliefTrees[i].leaves.Length; j++)
				{
					if (savedBeliefTrees[i].leaves[j] == null)
					{
						continue;
					}

					if (savedBeliefTrees[i].leaves[j].state == BeliefTreeLeaf.LeafState.Acquired)
					{
						addPerkToSharedBeliefPerks(savedBeliefTrees[i].leaves[j].perk);
					}
				}
			}
		} catch
		{
			Debug.LogError("Unable to Load Belief Trees, Resetting");
			TorletraProfileSavegame.resetLoadedSaveBeliefsAndPoints(true);
		}
	}

	/// <summary>
	/// Perks without the "beliefDot_" prefix come from the factory and are returned so the caller
	/// can apply them. Prefixed perks are passed to masterPerk.hijackWholePerkAndSum, every playing
	/// player recalculates perks, and null is returned.
	/// </summary>
	private static Perk addPerkToSharedBeliefPerks(string perk)
	{
		if (!perk.StartsWith("beliefDot_"))
		{
			Perk IcantBelieveItsNotNormalPerk = PerkFactory.Self.getPerk(perk);
			allPlayersBeliefPerks.Add(IcantBelieveItsNotNormalPerk);
			return IcantBelieveItsNotNormalPerk;
		}

		Perk beliefPerk = PerkFactory.perksRepository[perk];
		masterPerk.hijackWholePerkAndSum(beliefPerk);

		foreach (GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers)
		{
			player.playerController.connector.gameUnit.rpgUnit.recalcPerks();
		}

		return null;
	}

	public static void clearSavedBeliefPerks()
	{
		allPlayersBeliefPerks = null;
	}

	/// <summary>
	/// The list is built first if needed, so saved perks are in place before the new one. A
	/// returned standalone perk is applied to each playing player; merged perks only get the
	/// recalculation done inside addPerkToSharedBeliefPerks.
	/// </summary>
	public static void addRuntimePerk(string perkName)
	{
		if (allPlayersBeliefPerks == null)
		{
			buildSavedBeliefPerks();
		}

		Perk excluded = addPerkToSharedBeliefPerks(perkName);

		if (excluded != null)
		{
			foreach (GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers)
			{
				player.playerController.applyBeliefsPerk(excluded);
			}
		}
	}

	public static List<Perk> getSavedBeliefPerks()
	{
		if (allPlayersBeliefPerks == null)
		{
			buildSavedBeliefPerks();
		}

		return allPlayersBeliefPerks;
	}

	/// <summary>
	/// Missing trees or leaves, or out-of-range indices, end in the catch, which logs an error and
	/// returns false.
	/// </summary>
	private static bool checkIfLeafActive(int tree, int leaf)
	{
		if (allPlayersBeliefPerks == null)
		{
			buildSavedBeliefPerks();
		}

		try
		{
			if (savedBeliefTrees == null || savedBeliefTrees[0] == null || savedBeliefTrees[0].leaves == null)
			{
				return savedBeliefTrees[tree].leaves[leaf].state == BeliefTreeLeaf.LeafState.Acquired;
			}
			else
			{
				return savedBeliefTrees[tree].leaves[leaf].state == BeliefTreeLeaf.LeafState.Acquired;
			}
		} catch
		{
			Debug.LogError("Unable to access Belief Trees!");
			return false;
		}
	}

	public static bool checkIfExtraLifeActive()
	{
		// Reads whether leaf 26 of tree 5 is Acquired in the save.
		return checkIfLeafActive(5, 26);
	}
}
