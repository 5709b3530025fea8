/*
 * Shows a tooltip for a belief-tree leaf. Callers must call toggleLeafInspector(true, leaf) in
 * every frame the leaf is hovered. LateUpdate hides the tooltip in any frame where that call did
 * not happen, then clears the flag for the next frame. getLeafStats turns the leaf's perk info
 * into one colored NGUI text line, split into two rows.
 */
using UnityEngine;
using System;

public class SCMBeliefInspectorGui : MonoBehaviour
{
    private CharacterController ownerController;

    public UISprite statusSprite;
    public UILabel objectName;
    public UILabel objectStats;
    public UILabel statusLabel;
    public UILabel objectDescription;
    private bool isInspectorBeingUsed;

    public void LateUpdate()
    {
        if (!this.isInspectorBeingUsed)
        {
            this.toggleLeafInspector(false);
        }
        this.isInspectorBeingUsed = false;
    }
    public void toggleLeafInspector(bool show, BeliefTreeLeaf leaf = null)
    {
        if (show)
        {
            this.isInspectorBeingUsed = true;
            // A non-null leaf is required whenever show is true; name and description are catalog
            // lookups on the perk key.
            this.objectName.text = CatalogManager.Self[leaf.perkApplied];
            this.objectDescription.text = CatalogManager.Self[leaf.perkApplied + "_Desc"];
            if (leaf.leafType == BeliefTreeLeaf.LeafType.Gem)
            {
                this.objectStats.text = string.Empty;
            }
            else
            {
                this.objectStats.text = getLeafStats(leaf);
            }
            this.statusSprite.color = leaf.currentStateColor;
            // statusLabel gets its text here, but its active state is not toggled with the other
            // widgets below.
            this.statusLabel.text = CatalogManager.Self["BeliefLeaf_" + leaf.currentStateString];
        }
        this.objectName.gameObject.SetActive(show);
        this.objectDescription.gameObject.SetActive(show);
        this.objectStats.gameObject.SetActive(show);
        this.statusSprite.gameObject.SetActive(show);
    }

    public static string getLeafStats(BeliefTreeLeaf leaf)
    {
        string s = string.Empty;
        bool newLine = true;
        string itemInfo = PerkFactory.getPerkInfoString(leaf.perkApplied, (int)ItemProperty.ITEM_WINNER, (int)ItemProperty.ITEM_INFO);
        string[] infoList = itemInfo.Split(',');
        for (int i = 0; i < infoList.Length; i++)
        {
            string[] arr = infoList;
            string color = "FFF449";

            // Stops at the first empty entry, so a trailing comma in the info string adds nothing.
            if (arr[i].IsNullOrEmpty())
            {
                break;
            }
            // Inserts one line break before the second half of the entries. For example, 5 entries
            // give CeilToInt(2.5) = 3, so entries 3 and 4 go on the second line.
            if (i >= Mathf.CeilToInt((float)infoList.Length * 0.5f) && newLine)
            {
                s += "\n";
                newLine = false;
            }
            // Each entry is expected as key#value: the key is localized and drawn in yellow, the
            // value is drawn in green, and three spaces separate entries.
            string[] infoElement = arr[i].Split(new string[] { "#" }, StringSplitOptions.None);
            s += "["+color+"]" + CatalogManager.Self[infoElement[0]] + "[-] [A0DF41]" + infoElement[1] + "[-]" + "   ";
        }
        return s;
    }
}
