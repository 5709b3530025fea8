/*
 * A save slot button for the load menu that shows playtime, coins, salami and level for its
 * savegame, or dashes for an empty slot, and lets the player delete the save by holding "Menu
 * Auxiliary" while the slot is selected. setLabel must run before Update, since it looks up the
 * SELECTOR widget that Update reads. Holding fills deleteMarker, and a full marker deletes the
 * file, refreshes the load menu's savegame info and redraws the slot as empty.
 */
using UnityEngine;


public class SavegameButtonBehaviour : SimpleGameMenuButtonBehaviour {
	
	public UILabel timeLabel; // Time savegame
	public UILabel dogCoinsLabel; // DogCoins
	
	public UILabel salamiLabel; // Salami
	
	public UILabel levelLabel; // Level
	
	public UISprite deleteMarker; // Fill amount, 0 to 1, 1 meaning it has deleted the savegame
	public UISprite deleteBackground; // Background, increasing the opacity as the deleting marker increases.
	public GameObject deleteHint; // Just the text that says, hold to delete savegame
	
	UIWidget selector	;
	
	[System.NonSerialized]
	public TorletraProfileSavegame savegameRead; //To be accesed from SimpleGameMenu
	
	string savegameName;
	
	bool pressing = false;
	
	public override void setLabel (string text)
	{
		savegameName = text;
		
		selector = transform.Find("SELECTOR").GetComponent<UIWidget>();
		
		base.setLabel (CatalogManager.Self["MENU_SAVEGAME"] + " " + text);
		
		if(savegameRead != null)
		{
			
			// playtime is treated as seconds and split into minutes and remainder: 125 gives 2 and
			// 5, shown as "02:05".
			int minutePlayed = (int)((float)savegameRead.playtime/60f);
			int secondPlayed = (int)((float)savegameRead.playtime - minutePlayed*60f);
			
			timeLabel.text = minutePlayed.ToString("00") + ":" + secondPlayed.ToString("00");
			dogCoinsLabel.text = savegameRead.dogCoins.ToString();
			
			levelLabel.text = CatalogManager.Self["ITEM_LEVEL_SHORT"] + savegameRead.experienceLevel.ToString();
			
			salamiLabel.text = savegameRead.challengeMoneys.ToString();
			
			if(deleteHint != null)
			{
				if(savegameRead.earlyAccess)
				{
					deleteHint.GetComponentInChildren<UILabel>().text = CatalogManager.Self["EARLY_ACCESS_SAVEGAME"] + "\n" + CatalogManager.Self["MENU_HOLD_TO_DELETE"];
				}
				else
				{
					deleteHint.GetComponentInChildren<UILabel>().text = CatalogManager.Self["MENU_HOLD_TO_DELETE"];
				}
			}
		}
		else
		{
			setEmptyLabels();
		}
		
		if(deleteMarker != null)
		{
			deleteMarker.fillAmount = 0;
			deleteMarker.transform.localScale = new Vector3(1,1,1);
		}
	}
	
	void setEmptyLabels()
	{
		timeLabel.text = "--:--";
		dogCoinsLabel.text = "-";
		levelLabel.text = CatalogManager.Self["ITEM_LEVEL_SHORT"] + " -";
		salamiLabel.text = "-";
	}
	
	
	
	
	// Deleting savegames logic
	
	void Update()
	{
		if(deleteMarker == null)
			return;
		
		if(selector.enabled) // Logic to draw the delete button
		{
			if(savegameRead != null)
			{
				if(!deleteHint.activeSelf)
					deleteHint.SetActive(true);
			}
			else
			{
				if(deleteHint.activeSelf)
					deleteHint.SetActive(false);
			}
			
			// A marker that filled on the previous frame triggers deletion; setLabel then resets
			// fillAmount to 0 and the marker scale to 1, and with savegameRead now null the marker
			// cannot refill.
			if(deleteMarker.fillAmount == 1) // Complete delete and close
			{ 
				deleteBackground.alpha = 0;
				float scale = 0;
				deleteMarker.transform.localScale = new Vector3(scale,1,1);
					
				//Delete the savegame
				SavegameUtility.deleteSavegame(savegameName);
				savegameRead = null;
				State_LoadMenu.refreshSavegamesInfo();
				
				setLabel(savegameName); // Set empty label
				
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			}
			else if(savegameRead != null && Rewired.ReInput.players.SystemPlayer.GetButton("Menu Auxiliary")) // Advance marker forwards
			{
				if(!pressing)
					EvilAudioManager.Self.PlaySFX("GLOBAL", "DeletingSavegame", EvilAudioManager.LoopType.LoopSameSound);
				
				// At 0.4 per second a hold takes 2.5 seconds to fill; releasing drains at 24 per
				// second, so the marker empties almost at once.
				deleteMarker.fillAmount += Time.deltaTime * 0.4f;
				pressing = true;
			}
			else // Erase marker
			{
				pressing = false;
				EvilAudioManager.Self.StopSFXbyName("GLOBAL", "DeletingSavegame", true);
				deleteMarker.fillAmount -= Time.deltaTime * 24;
			}
			
			deleteMarker.fillAmount = Mathf.Clamp01(deleteMarker.fillAmount);
			
			if( deleteMarker.fillAmount == 1)
			{
				setEmptyLabels();
			}
			
			// Above 0.4 the green and blue channels follow a cosine of the squared distance from
			// 0.4, so the marker flashes red ever faster as it fills: at 0.5 the angle is 1.5
			// radians and the value is about 0.54.
			float red = 
				(( Mathf.Cos(  Mathf.Pow(deleteMarker.fillAmount-0.4f , 2)*150f  ) ) / 2f) + 0.5f;
			
			if(deleteMarker.fillAmount > 0.4f)
			{
				deleteMarker.color = new Color(1, red, red);
			}
			else
			{
				deleteMarker.color = Color.white;
			}
			
			// The background fades toward the fill level at up to 10 alpha units per second
			// instead of jumping.
			deleteBackground.alpha = Mathf.MoveTowards(deleteBackground.alpha, deleteMarker.fillAmount, Time.deltaTime*10);
		}
		else
		{
			deleteMarker.fillAmount = 0;
		}
	}
}
