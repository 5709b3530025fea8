/*
 * Runs a belief-tree panel whose slots hold leaves. init restores each leaf's state from a saved
 * tree or from its default, and wires a click handler to it. Hover and mark events show the leaf
 * in the inspector. Spending a point on an unlocked leaf puts it in a waiting-for-confirmation
 * state, lowers the shared unspent-point count, queues the leaf in leavesWaitingForAcquisition and
 * shows the revert/apply GUI. Clicking a waiting leaf hands it back to BeliefsInterface to be
 * reverted.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeliefTreePanel : SCMMarkerPanel
{
    public SCMBeliefInspectorGui inspectorGui;
    private BeliefTreeLeaf[] _leaves;

    [HideInInspector]
    public List<BeliefTreeLeaf> leavesWaitingForAcquisition = new List<BeliefTreeLeaf>();

    /// <summary>
    /// Built from slots on first read and then cached, so slots must be filled before then and
    /// later slot changes are not seen. Null slots and slots without a BeliefTreeLeaf are skipped,
    /// so a leaf's index can differ from its slot index.
    /// </summary>
    public BeliefTreeLeaf[] leaves
    {
        get
        {
            if (this._leaves != null)
                return this._leaves;

            List<BeliefTreeLeaf> _leaves = new List<BeliefTreeLeaf>();

            for (int i = 0; i < this.slots.Length; i++)
            {
                if (this.slots[i] != null)
                {
                    BeliefTreeLeaf leaf = this.slots[i].GetComponent<BeliefTreeLeaf>();
                    if (leaf != null)
                        _leaves.Add(leaf);
                }
            }

            this._leaves = _leaves.ToArray();

            return this._leaves;
        }
    }

    protected override void onMarked(GameObject go)
    {
        if (go == null)
            return;

        BeliefTreeLeaf leaf = go.GetComponent<BeliefTreeLeaf>();

        // The confirm button is checked only here, and the leaf is selected into the inspector
        // whether or not a point was spent.
        if (leaf != null && this.ownerPlayerController.inputPlayer.GetButtonDown("Confirm"))
        {
            if (leaf.currentState == BeliefTreeLeaf.LeafState.Unlocked && BeliefsInterface.cachedUnspentDogPoints > 0)
                this.OnBealiefButtonPress(leaf);
            else
                EvilAudioManager.Self.PlaySFX("GLOBAL", "failed", EvilAudioManager.LoopType.NoLoop);
        }

        if (leaf != null)
            this.selected(leaf);
    }

    protected override void onHover(GameObject go)
    {
        if (go == null)
            return;

        BeliefTreeLeaf leaf = go.GetComponent<BeliefTreeLeaf>();
        if (leaf != null)
            this.selected(leaf);
    }

    public override void updateSelectionMarker()
    {
    }

    public void init(PlayerController _ownerPlayer, BeliefTree savedTree)
    {
        this.initializePanel(_ownerPlayer);

        for (int i = 0; i < this.leaves.Length; i++)
        {
            this.leaves[i].init();

            // Leaf i takes the state of savedTree.leaves[i] by position, so the saved array must
            // be in the same order and at least as long as leaves.
            if (savedTree.leaves != null)
                this.leaves[i].savedState = savedTree.leaves[i].state;
            else
                this.leaves[i].savedState = this.leaves[i].defaultState;

            this.leaves[i].changeLeafState(this.leaves[i].savedState, false, null);

            // Clicking a leaf that is already waiting for confirmation cancels it through
            // revertPointsFromLeaf. Clicking an unlocked leaf spends a point if any remain, and
            // any other click only plays the failure sound.
            this.leaves[i].GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
            {
                BeliefTreeLeaf l = sender.GetComponent<BeliefTreeLeaf>();
                if (l.currentState == BeliefTreeLeaf.LeafState.WaitingAcquisitionConfirm)
                {
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
                    BeliefsInterface.self.revertPointsFromLeaf(l, true);
                }
                else if (l.currentState == BeliefTreeLeaf.LeafState.Unlocked && BeliefsInterface.cachedUnspentDogPoints > 0)
                    this.OnBealiefButtonPress(l);
                else
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "failed", EvilAudioManager.LoopType.NoLoop);
            });
            this.leaves[i].myTreePanel = this;
        }
    }

    /// <summary>
    /// The point is spent before the purchase is confirmed. The leaf stays in
    /// leavesWaitingForAcquisition until the revert/apply GUI, switched on here, settles it.
    /// </summary>
    void OnBealiefButtonPress(BeliefTreeLeaf leaf)
    {
        BeliefsInterface.cachedUnspentDogPoints--;
        leaf.changeLeafState(BeliefTreeLeaf.LeafState.WaitingAcquisitionConfirm, true, null);

        this.leavesWaitingForAcquisition.Add(leaf);
        EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
        BeliefsInterface.self.revertApplyGui.gameObject.SetActive(true);
    }

    public void OnDestroy()
    {
    }

    /// <summary>
    /// container and slot are ignored; this only refreshes the selection.
    /// </summary>
    public void setMoveSource(string container, int slot)
    {
        this.updateSelection();
    }

    private void selected(BeliefTreeLeaf leaf)
    {
        inspectorGui.toggleLeafInspector(true, leaf);
    }
}
