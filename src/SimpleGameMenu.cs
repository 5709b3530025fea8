/*
 * Builds NGUI menus from a list of GameMenuButton entries. Prefabs are loaded once into the static
 * menuBlueprints table. A SimpleGameMenu then instantiates the root prefab under the GUI root and
 * places each entry on a numbered hook, wiring it to its click handlers. preLoadMenuBlueprints
 * must run before any menu is constructed, since the constructor and draw index the table
 * directly. SimpleGameMenuButtonBehaviour is the per-button component that holds the handler,
 * plays the click sound and receives the label text; subclasses such as the savegame and two-line
 * buttons override setLabel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameMenuButton {
	public string buttonName;
	public OnClick onClick;
	public OnClick onClickR;
	public OnClick onClickL;
	/// <summary>
	/// UseMenuDefaultButton makes draw use the menu's own default prefab; onClickR and onClickL are
	/// wired only to "ButtonR" and "ButtonL" children of the prefab.
	/// </summary>
	public SimpleGameMenu.MenuBlueprints prefabName;
	public string interfaceAudioOnClick;
	
	public GameMenuButton(string name, OnClick handler, SimpleGameMenu.MenuBlueprints prefab = SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, 
		string audioOnClick = "confirm", OnClick handlerR = null, OnClick handlerL = null)
	{
		buttonName = name;
		onClick = handler;
		prefabName = prefab;
		interfaceAudioOnClick = audioOnClick;
		
		onClickR = handlerR;
		onClickL = handlerL;
	}
	
	public delegate void OnClick(GameObject sender);
}

public class SimpleGameMenu
{
	private string name;
	private List<GameMenuButton> menuButtons;
	private string menuType;
	private GameObject buttonBlueprint;
	
	public GameObject menuRoot; //To turn down the level menu
	
	public UISelectButtonWithKeys buttonSelector;
	
	public static Dictionary<MenuBlueprints, GameObject> menuBlueprints = new Dictionary<MenuBlueprints, GameObject>(new MenuBlueprintsComparer());
	
	/// <summary>
	/// Compares and hashes the enum by its integer value.
	/// </summary>
	public struct MenuBlueprintsComparer : IEqualityComparer<MenuBlueprints> {
		public bool Equals(MenuBlueprints x, MenuBlueprints y)
			{return x == y;}
		public int GetHashCode(MenuBlueprints x)
			{return (int)x;}
	}
	
	public enum MenuBlueprints : int
	{
		UseMenuDefaultButton = 0,
		SimpleMenuRoot= 1,
		StandardMenuButton = 2,
		SavegameMenuButton = 3,
		SavegameMenuButton2 = 4,
		BackMenuButton = 5,
		TwoLinesMenuButton = 6,
		StandardMenuButtonOperators = 7,
		ResumeMenuButton = 8,
		TravelMenuButton = 9,
		GreyTravelMenuButton = 10,
		StartGameButton = 11
	}
	
	/// <summary>
	/// Each call Adds every prefab, so a second call throws ArgumentException on the duplicate
	/// keys; UseMenuDefaultButton gets no entry and must never be looked up in the table.
	/// </summary>
	public static void preLoadMenuBlueprints()
	{
		menuBlueprints.Add(MenuBlueprints.SimpleMenuRoot, (GameObject)Resources.Load("SimpleGameMenu/SimpleMenuRoot"));
		menuBlueprints.Add(MenuBlueprints.StandardMenuButton, (GameObject)Resources.Load("SimpleGameMenu/StandardMenuButton"));
		menuBlueprints.Add(MenuBlueprints.SavegameMenuButton, (GameObject)Resources.Load("SimpleGameMenu/SavegameMenuButton"));
		menuBlueprints.Add(MenuBlueprints.SavegameMenuButton2, (GameObject)Resources.Load("SimpleGameMenu/SavegameMenuButton2"));
		menuBlueprints.Add(MenuBlueprints.BackMenuButton, (GameObject)Resources.Load("SimpleGameMenu/BackMenuButton"));
		menuBlueprints.Add(MenuBlueprints.TwoLinesMenuButton, (GameObject)Resources.Load("SimpleGameMenu/TwoLinesMenuButton"));
		menuBlueprints.Add(MenuBlueprints.StandardMenuButtonOperators, (GameObject)Resources.Load("SimpleGameMenu/StandardMenuButtonOperators"));
		menuBlueprints.Add(MenuBlueprints.ResumeMenuButton, (GameObject)Resources.Load("SimpleGameMenu/ResumeMenuButton"));
		menuBlueprints.Add(MenuBlueprints.TravelMenuButton, (GameObject)Resources.Load("SimpleGameMenu/TravelMenuButton"));
		menuBlueprints.Add(MenuBlueprints.GreyTravelMenuButton, (GameObject)Resources.Load("SimpleGameMenu/GreyTravelMenuButton"));
		menuBlueprints.Add(MenuBlueprints.StartGameButton, (GameObject)Resources.Load("SimpleGameMenu/StartGameButton"));
	}
	
	/// <summary>
	/// Throws KeyNotFoundException if the blueprints were not preloaded or if buttonPrefab is
	/// UseMenuDefaultButton.
	/// </summary>
	public SimpleGameMenu(string menuName, List<GameMenuButton> buttons, string _menuType = "", MenuBlueprints buttonPrefab = MenuBlueprints.StandardMenuButton)
	{
		name = menuName;
		menuButtons = buttons;
		menuType = _menuType;
		
		// Loading every prefab is slow :( use Dictionaries.
		
		buttonBlueprint = menuBlueprints[buttonPrefab];
	}
	
	// Creates and draws a menu, to use it in a generic way from anywhere in the code
	public static SimpleGameMenu createSimpleMenu(string name, List<GameMenuButton> buttons, GamePlayManager.PlayerEntity ownerPlayerEntity = null, string menuSubType = "")
	{
		// The menu uses the StandardMenuButton default prefab; after draw, every key-selectable
		// component under the root is given the owning player, which may be null.
		SimpleGameMenu menu = new SimpleGameMenu(name, buttons, menuSubType);
		
		menu.draw();
		
		UISelectButtonWithKeys[] allButtons = menu.menuRoot.GetComponentsInChildren<UISelectButtonWithKeys>();
		for (int i=0; i<allButtons.Length;i++)
		{
			allButtons[i].setOwner(ownerPlayerEntity);
		}
		
		return menu;
	}
	
	/// <summary>
	/// Buttons added after draw are not shown until draw runs again; the list is created here if
	/// the menu was built with null.
	/// </summary>
	public GameMenuButton addButton(GameMenuButton btn)
	{
		if(menuButtons == null)
			menuButtons = new List<GameMenuButton>();
		
		menuButtons.Add(btn);
		
		return btn;
	}
	
	
	public delegate void ButtonDrawAction(SimpleGameMenuButtonBehaviour button, string buttonName);
		
	public void draw(ButtonDrawAction buttondrawAction = null)
	{
		// Each call instantiates a new root under the GUI root and menuRoot then refers to it;
		// menuType picks which ROOT child receives the buttons, so "" uses "ROOT".
		menuRoot = NGUITools.AddChild(GameOptions.Self.GuiRoot, menuBlueprints[MenuBlueprints.SimpleMenuRoot]);
		GameObject buttonRoot = menuRoot.transform.Find("ROOT"+menuType).gameObject;
		buttonSelector = buttonRoot.GetComponent<UISelectButtonWithKeys>();
			
		// Buttons go to child hooks named "1", "2", and so on in list order, so the root prefab
		// needs at least as many hooks as buttons or Find returns null and the access throws.
		int counter = 1;
		foreach(GameMenuButton b in menuButtons)
		{
			GameObject listHook = buttonRoot.transform.Find(counter.ToString()).gameObject;
			listHook.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Top;
			
			GameObject prefabObject;
						
			if(b.prefabName == MenuBlueprints.UseMenuDefaultButton)
				prefabObject = NGUITools.AddChild(listHook, buttonBlueprint);
			else
				prefabObject = NGUITools.AddChild(listHook, menuBlueprints[b.prefabName]);
										
			SimpleGameMenuButtonBehaviour buttonBehaviour = prefabObject.GetComponent<SimpleGameMenuButtonBehaviour>();
			
			if(buttonBehaviour != null)
			{
				// buttondrawAction runs before setLabel, so a caller can prepare the button before
				// its label is built.
				if(buttondrawAction!=null)
					buttondrawAction(buttonBehaviour,b.buttonName);
				
				buttonBehaviour.masterSelector = buttonSelector;
				buttonBehaviour.setLabel(b.buttonName);
				buttonBehaviour.setOnClick(b.onClick);
				buttonBehaviour.onClickAudio = b.interfaceAudioOnClick;
			}
	
			Transform buttonR = prefabObject.transform.Find("ButtonR");
			if(buttonR != null)
			{
				SimpleGameMenuButtonBehaviour subButton1Behaviour = buttonR.GetComponent<SimpleGameMenuButtonBehaviour>();
				subButton1Behaviour.masterSelector = buttonSelector;
				subButton1Behaviour.setOnClick(b.onClickR);
				subButton1Behaviour.setLabel(b.buttonName);
				subButton1Behaviour.onClickAudio = b.interfaceAudioOnClick;
			}
			
			Transform buttonL = prefabObject.transform.Find("ButtonL");
			if(buttonL != null)
			{
				SimpleGameMenuButtonBehaviour subButton2Behaviour = buttonL.GetComponent<SimpleGameMenuButtonBehaviour>();
				subButton2Behaviour.masterSelector = buttonSelector;
				subButton2Behaviour.setOnClick(b.onClickL);
				subButton2Behaviour.setLabel(b.buttonName);
				subButton2Behaviour.onClickAudio = b.interfaceAudioOnClick;
			}
			
			
			// An empty name marks a spacer: the sprite is made invisible and its UIButton removed
			// immediately so it cannot be clicked.
			if(b.buttonName == string.Empty)
			{//It's a button space holder
				prefabObject.GetComponent<UISprite>().alpha = 0 ;
				UnityEngine.Object.DestroyImmediate(prefabObject.GetComponent<UIButton>());
			} 
			
			// Calls any Update method on the button object's components right away rather than
			// waiting for the next frame.
			prefabObject.SendMessage ("Update", SendMessageOptions.DontRequireReceiver);
			counter++;
		}
	}
	
	
	/// <summary>
	/// Turns off every UISelectButtonWithKeys under the root; does nothing if draw has not run.
	/// </summary>
	public void disable()
	{
		if(menuRoot != null)
		{
			UISelectButtonWithKeys[] buttons = menuRoot.GetComponentsInChildren<UISelectButtonWithKeys>(); 
			
			for(int i = 0; i < buttons.Length; i++)
			{
				buttons[i].enabled = false;
			}
		}
	}
	
	public void enable()
	{
		if(menuRoot != null)
		{
			UISelectButtonWithKeys[] buttons = menuRoot.GetComponentsInChildren<UISelectButtonWithKeys>(); 
			
			for(int i = 0; i < buttons.Length; i++)
			{
				buttons[i].GetComponentInChildren<UISelectButtonWithKeys>().enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Destroys the menu root and returns null.
	/// </summary>
	public Easing clear()
	{
		Easing hideEase = null;
		
		destroy();
		
		return hideEase;
	}
	
	public void destroy()
	{
		MonoBehaviour.Destroy(menuRoot);
	}
	
}


public class SimpleGameMenuButtonBehaviour : MonoBehaviour {
	
	public UISelectButtonWithKeys masterSelector;
	
	protected GameMenuButton.OnClick onClick;
	
	public UILabel label;
	
	public string onClickAudio;

	public virtual void setLabel(string text)
	{
		label.text = text;
	}
	
	public void setOnClick(GameMenuButton.OnClick _onClick)
	{
		onClick = _onClick;
	}
	
	/// <summary>
	/// Ignored while masterSelector disallows the mouse; the handler runs before the audio, and a
	/// null handler or empty audio name is skipped.
	/// </summary>
	public virtual void OnClick()
	{
		if(!masterSelector.mouseAllowed) return;
		
		if(onClick!=null)
			onClick(this.gameObject);
		
		if(!StringExt.IsNullOrEmpty(onClickAudio))
			EvilAudioManager.Self.PlaySFX("GLOBAL", onClickAudio, EvilAudioManager.LoopType.NoLoop);
	}
	
	/// <summary>
	/// Same as OnClick but without the mouseAllowed check, so it still fires when the mouse is not
	/// allowed.
	/// </summary>
	public virtual void OnPressed()
	{
		if(onClick!=null)
			onClick(this.gameObject);
		
		if(!StringExt.IsNullOrEmpty(onClickAudio))
			EvilAudioManager.Self.PlaySFX("GLOBAL", onClickAudio, EvilAudioManager.LoopType.NoLoop);
	}
}
