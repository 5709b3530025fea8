/*
 * Fills a tooltip's label slots with one row per perk of a unit that has icons, and records which
 * perk type each row shows. Hovering or marking a row then opens the stat inspector with that
 * perk's name and description. Labels are cached on the first fillSheet call. rows holds the
 * number of filled rows, so selection ignores the empty ones.
 */
using UnityEngine;

public class SCMEffectsTooltipPanel : SCMInventoryMarkerPanel
{
    string[] shownPerks;

    private UILabel[] labels;

    public void fillSheet(GameUnit gameUnit)
    {
        if (labels == null)
        {
            this.shownPerks = new string[this.slots.Length];
            this.labels = new UILabel[this.slots.Length];

            for (int i = 0; i < this.slots.Length; i++)
            {
                this.labels[i] = this.slots[i].GetComponent<UILabel>();
            }
        }

        Perk[] perksToBeSorted = gameUnit.getAllPerks();

        // j walks the perks separately from the row index i, skipping perks without icons. For
        // example, perks [A (no icons), B, C] put B in row 0 and C in row 1, and every later row
        // is cleared.
        int j = 0;
        int rowsUsed = 0;
        for (int i = 0; i < this.labels.Length; i++)
        {
            string entry = string.Empty;
            while (entry == string.Empty)
            {
                if (j < perksToBeSorted.Length)
                {
                    string icons = PerkBarManager.getPerkIconsString(perksToBeSorted[j], false);
                    if (!icons.IsNullOrEmpty())
                    {
                        entry = icons + " " + CatalogManager.Self[perksToBeSorted[j].perkType].ToUpper();
                        this.labels[i].text = entry;
                        // Entries past rowsUsed are not cleared; selection only reads indices
                        // below rows.
                        this.shownPerks[i] = perksToBeSorted[j].perkType;
                        rowsUsed++;
                    }
                    j++;
                }
                else
                {
                    this.labels[i].text = string.Empty;
                    break;
                }
            }
        }
        this.rows = rowsUsed;
    }

    protected override void onMarked(GameObject go)
    {
        if (go == null || this.ownerPlayerController.superActionHandler == null)
            return;
        
        int childValueName = -1;
        // The row index is the child object's name parsed as an integer, and the object must be a
        // direct child of this panel.
        if (int.TryParse(go.name, out childValueName)
            && go.transform.parent.GetComponent<SCMEffectsTooltipPanel>() == this
            && childValueName < this.rows)
            this.selected(childValueName);

    }

    protected override void onHover(GameObject go)
    {
        if (go == null || this.ownerPlayerController.superActionHandler == null)
            return;
        
        int childValueName = -1;
        if (int.TryParse(go.name, out childValueName) 
            && go.transform.parent.GetComponent<SCMEffectsTooltipPanel>() == this 
            && childValueName < this.rows)
            this.selected(childValueName);

    }
    public override void updateSelectionMarker()
    {
        // Hides the move marker instead of placing it.
        this.moveSrcMarker.color = Color.clear;
    }

    private void selected(int childValueName)
    {
        this.guiInventory.inspectorGui.toggleStatInspector(true, CatalogManager.Self[shownPerks[childValueName]], CatalogManager.Self[shownPerks[childValueName] + "_PerkDescription"]);
    }
}
