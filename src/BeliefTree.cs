/*
 * Snapshots a BeliefTreePanel into a serializable array: saveTree copies each panel leaf's current
 * state and perk into a new BeliefLeaf and records that state as the panel leaf's saved state.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BeliefTree
{
	public BeliefTreeState				currentTreeState;

	public BeliefLeaf[] 				leaves;
	
	public BeliefTree()
	{
	}

	public void			saveTree( BeliefTreePanel treePanel )
	{
		// The array is rebuilt on every save, so it always matches the panel's leaf count.
		leaves = new BeliefLeaf[treePanel.leaves.Length];
	
		for ( int a = 0; a < treePanel.leaves.Length; ++a )
		{
			treePanel.leaves[a].savedState = treePanel.leaves[a].currentState;
			leaves[a] = new BeliefLeaf();
			leaves[a].state = treePanel.leaves[a].currentState;
			leaves[a].perk = treePanel.leaves[a].perkApplied;
		}
	}

	[Serializable]
	public class BeliefLeaf
	{
		public BeliefTreeLeaf.LeafState	state;
		public string					 perk;
	}
}
