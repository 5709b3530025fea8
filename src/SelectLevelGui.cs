/*
 * Level picker carousel. create instantiates the prefab and adds one button per level name, named
 * by index. The buttons are kept in a static array that the static rotate methods also use. The
 * horizontal selector wraps from either end. Every frame the view centers on the selected button
 * and shows its description. In the first frames a short wait lets the table be repositioned once.
 */
using UnityEngine;

public class SelectLevelGui : MonoBehaviour 
{

	public delegate void OnSelection(string preset);

	string[] levels;
	public GameObject buttonsContainer;
	public UISelectButtonWithKeys selector;
	public UICenterOnChild centerOnChild;
	public UILabel infoLabel;
	
	OnSelection onSelectionDelegate;
	
	int initWait = 0;
	int waitFrames = 1;
	UITable table;
	/// <summary>
	/// Static, so only the most recently created picker's buttons are held; each create replaces
	/// the array.
	/// </summary>
	private static SelectLevelGuiButton[] buttons;

    public static void moveLevelsRight()
	{
		// Rotates by one toward the front: [a,b,c] becomes [b,c,a]. Shifted buttons take their new
		// index as name, while the wrapped one is named buttons.Length.
		SelectLevelGuiButton tmp = buttons[0];
        for (int i = 1; i < buttons.Length; i++)
		{
			int j = i - 1;
			buttons[j] = buttons[i];
            buttons[j].gameObject.name = j.ToString();
		}
		buttons[buttons.Length - 1] = tmp;
        buttons[buttons.Length - 1].gameObject.name = buttons.Length.ToString();
    }

    public static void moveLevelsLeft()
    {
        // Rotates by one toward the back: [a,b,c] becomes [c,a,b]. The wrapped button is renamed
        // "0".
        SelectLevelGuiButton tmp = buttons[buttons.Length - 1];
        for (int i = buttons.Length - 2; i >= 0; i--)
        {
            int j = i + 1;
            buttons[j] = buttons[i];
            buttons[j].gameObject.name = j.ToString();
        }
        buttons[0] = tmp;
        buttons[0].gameObject.name = "0";
    }

    void Update () 
	{
        this.refresh();

		// With waitFrames 1, frame 0 only refreshes, frame 1 also repositions the table and
		// refreshes again, and later frames only do the per-frame refresh.
		if (initWait > waitFrames)
			return;
		
		if (initWait == waitFrames)
		{
			table.Reposition();	
			this.refresh();
		}
		initWait ++;
	}

    public static SelectLevelGui create(string[] levels, OnSelection onSelection)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Gui/SelectLevelGui"));
		SelectLevelGui slg = go.GetComponent<SelectLevelGui>();
		slg.levels = levels;
		slg.onSelectionDelegate = onSelection;
		
		int i = 0;
        buttons = new SelectLevelGuiButton[levels.Length];
		foreach(string s in levels)
		{
			SelectLevelGuiButton slgb = SelectLevelGuiButton.create(slg.buttonsContainer, s, slg.onSelectionEvent);
            slgb.GetComponent<UIWidget>().UpdateAnchors();
            slgb.gameObject.name = i.ToString();

            SimpleGameMenuButtonBehaviour b = slgb.GetComponent<SimpleGameMenuButtonBehaviour>();
			b.masterSelector = slg.selector;
			b.setOnClick(delegate(GameObject sender) {
				slgb.clickEvent();
			});
            buttons[i] = slgb;
			i++;
		}

		// Moving left past the first button re-enables the selector on the last one, and moving
		// right past the last returns to the first.
		slg.selector.outOfBoundLeft = delegate(UISelectButtonWithKeys selector)
		{
            selector.enableSelector(buttons.Length - 1, 0);
		};
		slg.selector.outOfBoundRight = delegate(UISelectButtonWithKeys selector)
		{
			selector.enableSelector(0, 0);
		};

        // All buttons sit in a single row, one column per level.
        slg.selector.columns = buttons.Length;
        if (buttons.Length > 0)
        {
            slg.centerOnChild.CenterOn(buttons[0].transform);
        }
        return slg;
	}
	
	void onSelectionEvent(string level)
	{
		if (onSelectionDelegate != null)
		{
			onSelectionDelegate(level);
		}
	}

	void Start()
	{
		this.table = GetComponentInChildren<UITable>();
		this.refresh();
	}

    private void refresh()
    {
        // With no levels there is nothing to center or describe.
        if (levels.Length == 0)
        {
            return;
        }
        // Clamped so a selector index outside the button range still maps to a real button.
        int selected = Mathf.Clamp(this.selector.selectedI, 0, buttons.Length - 1);
        this.centerOnChild.CenterOn(buttons[selected].transform);
        this.infoLabel.text = CatalogManager.Self["LVL_" + buttons[selected].level + "_Description"];
    }
}
