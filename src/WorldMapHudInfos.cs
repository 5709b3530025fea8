/*
 * Keeps HUD labels current: lives, or "[infinite]" when the difficulty starts with 100 lives, plus
 * the global dog coin and salami totals. Awake fills them before the first frame, and Update
 * rewrites them every frame.
 */
using UnityEngine;

public class WorldMapHudInfos : MonoBehaviour {
	
	public UILabel lives;
	public UILabel dogCoins;
	public UILabel salami;
	
	public UIButton enter;
	public UIButton team;
	public UILabel title;
	public UILabel description;
	public UIWidget levelInfosContainer;
	
	
	void Awake() {

		if (GameDifficulty.currentDifficulty.startingLivesAmount == 100){
		    lives.text = "[infinite]";
        }else{
            lives.text = TorletraProfileSavegame.getCurrentChallengeLives().ToString();
        }

		dogCoins.text = PlayerController.globalDogCoins.ToString();
		salami.text = PlayerController.globalSalami.ToString();
	}

	

	void Update() {

		if (GameDifficulty.currentDifficulty.startingLivesAmount == 100){
			lives.text = "[infinite]";
		}else{
			lives.text = TorletraProfileSavegame.getCurrentChallengeLives().ToString();
		}		
		
		dogCoins.text = PlayerController.globalDogCoins.ToString();
		salami.text = PlayerController.globalSalami.ToString();
	}
}
