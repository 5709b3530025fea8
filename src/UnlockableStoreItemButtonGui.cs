/*
 * Builds and drives one store button. create instantiates the prefab under a parent and wires its
 * click to onSelection with the item. For a null item it instead shows the secret texture, or
 * blanks every widget and removes the button component. Start copies the item's icon and rect, and
 * Update turns on the unlocked texture and background once the item reports unlocked.
 */
using UnityEngine;

public class UnlockableStoreItemButtonGui : MonoBehaviour 
{
	public delegate void OnSelection(UnlockableItemsManager.Item item);

	private UnlockableItemsManager.Item item;

	public UITexture icon;

	public UITexture unlockedTexture;
	public UISprite unlockedBackground;

    public Texture secretTexture;

	public static UnlockableStoreItemButtonGui create(GameObject parent, UnlockableItemsManager.Item item, OnSelection onSelection, bool secrets = false)
	{
		GameObject newObj = NGUITools.AddChild(parent, (GameObject)Resources.Load("Gui/UnlockableStoreItemButtonGui"));
		UnlockableStoreItemButtonGui slot = newObj.GetComponent<UnlockableStoreItemButtonGui>();
		slot.item = item;
		if(item == null)
		{
            if(!secrets)
            {
                foreach(UIWidget w in slot.GetComponentsInChildren<UIWidget>(true))
                {
                    w.color = Color.clear;
                }
			    // Removed immediately, so the blank slot cannot be clicked.
			    Object.DestroyImmediate(slot.GetComponent<UIButton>());
            }
            else
            {
                slot.icon.mainTexture = slot.secretTexture;
            }
		}
		else
		{
	    	slot.GetComponent<SimpleGameMenuButtonBehaviour>().setOnClick(delegate(GameObject sender)
			{
		    	if(onSelection != null)
			  	{
					onSelection(item);
			  	}
			});
		}

		return slot;
	}

	private void Start()
	{
		if(item == null)
		{
			return;
		}

		icon.mainTexture = item.storeIcon;
		icon.uvRect = item.storeIconRect;
	}

	private void Update()
	{
		if(item != null && item.isUnlocked())
		{
			unlocked();
		}
	}

	public void unlocked()
	{
		// The enabled texture serves as the done marker, so the per-frame calls from Update switch
		// things on once.
		if(unlockedTexture.enabled)
		{
			return;
		}

		unlockedTexture.enabled = true;
		unlockedBackground.enabled = true;
	}
}
