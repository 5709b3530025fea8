/*
 * One level tile in the picker. create adds it as a child through NGUITools, loads the icon from
 * LevelIcons/<level> with a fallback icon, sets the uppercase localized name and stores the
 * callback. An empty level name turns it into an invisible, unclickable placeholder.
 */
using UnityEngine;

public class SelectLevelGuiButton : MonoBehaviour 
{
	public string level;
	
	public UITexture icon;
	public UILabel nameLabel;
	SelectLevelGui.OnSelection onSelection;
	
    public static SelectLevelGuiButton create(GameObject parent, string level, SelectLevelGui.OnSelection onSelection)
	{
		GameObject go = (GameObject)NGUITools.AddChild(parent, (GameObject)Resources.Load("Gui/SelectLevelGuiButton"));
		SelectLevelGuiButton plgb = go.GetComponent<SelectLevelGuiButton>();
		plgb.level = level;

		plgb.icon.mainTexture = (Texture)Resources.Load("LevelIcons/" + level);

		if (plgb.icon.mainTexture == null)
		{
			plgb.icon.mainTexture = (Texture)Resources.Load("Items/Icons/cosoCosaSignature_Icon");
		}
		plgb.nameLabel.text = CatalogManager.Self["LVL_" + level].ToUpper();
		plgb.onSelection = onSelection;

		if (level == string.Empty)
		{
			// The true argument also includes inactive children, so every widget in the tile
			// becomes transparent.
			UIWidget[] widgets = plgb.GetComponentsInChildren<UIWidget>(true);
			foreach(UIWidget widget in widgets)
			{
				widget.color = Color.clear;
			}
			// Removed immediately so the tile cannot react to clicks, and the cleared callback
			// makes clickEvent do nothing.
			DestroyImmediate(plgb.GetComponent<UIButton>());
			plgb.onSelection = null;
		}
		
		return plgb;
	}

	public void clickEvent()
	{
		if (onSelection != null)
		{
			onSelection(level);
		}
	}	
}
