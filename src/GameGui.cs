/*
 * Drives the in-game heads-up display for up to four players: portraits, health and mana bars,
 * scores, perk bars, dead overlays and lead markers, plus the shared timer, lives and salami
 * counters, experience bar and minimap. One instance is instantiated from a resource prefab under
 * the GUI root and stores itself in the static Self during Awake. Static helpers such as
 * addPerkIcon or toggleMinimap act on that instance and return quietly when there is none. Awake
 * hides every player slot, Start picks the arena or challenge widgets, and enablePlayer later
 * reveals a slot. Each Update polls the playing players and pushes their values through setters
 * that only touch widgets when a value has changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameGui : MonoBehaviour
{
	/// <summary>
	/// Static so it outlives any one GUI instance; F11 in Update flips it and passes it to
	/// toggleWholeGui.
	/// </summary>
	public static bool guiToggleState = true;

	[System.Serializable]
	public class Player
	{
		public Transform root;
		public UITexture icon;
		public UILabel scoreLabel;
		public PressButtonGui pressButton;
		public GameObject leadMarker;
		public PerkBarManager perkBarManager;
		public UISprite deadOverlay;
		public SuperchargedManeGui superchargedGui;
		[HideInInspector]public int score;
		public UIProgressBar healthBar;
		public UILabel healthLabel;
		public UIProgressBar manaBar;
		public UILabel manaLabel;
		[HideInInspector]public OpeningGui genericOpeningGui;
	}

	public Player[] players;

	private const string alertFlashCurve = "AlertFlash";

	public UILabel timerLabel;

	public GameObject expBar;

	public UITexture minimapTexture;

	public UITexture minimapAlertTexture;

	/// <summary>
	/// Only flashes while the minimap texture is enabled, so arena matches, which disable it in
	/// Awake, never show the alert.
	/// </summary>
	public void activateMapAlert(){
		if(Self.minimapTexture.enabled){
			FlasherUtility.flashToColor(minimapAlertTexture.gameObject, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.3f), 6f, alertFlashCurve, FlasherUtility.FlashingElement.UIWidget, true, string.Empty);
		}
	}

	void toggleSuperchargedGui(int playerNumber, bool enabled)
	{
		players[playerNumber].superchargedGui.toggleSuperchargedMane(enabled);
	}

	/// <summary>
	/// Resolves the unit to a PlayerController through its game unit's connector; units without one
	/// are ignored, and the player number from GamePlayManager picks the slot.
	/// </summary>
	public static void addPerkIcon(RPGUnit targetCharacter, Perk perk){
		if(Self==null){return;}
		PlayerController targetPlayer = targetCharacter.parentGameUnit.connector.GetComponent<PlayerController>();
		if(targetPlayer==null){
			return;
		}
		int playerNumber = GamePlayManager.Self.getPlayerNumber(targetPlayer);
		Self.players[playerNumber].perkBarManager.addedPerk(perk);
	}

	/// <summary>
	/// Mirror of addPerkIcon, with the same lookup, that removes the perk from the slot's perk bar.
	/// </summary>
	public static void removePerkIcon(RPGUnit targetCharacter, Perk perk){
		if(Self==null){return;}
		PlayerController targetPlayer = targetCharacter.parentGameUnit.connector.GetComponent<PlayerController>();
		if(targetPlayer==null){
			return;
		}
		int playerNumber = GamePlayManager.Self.getPlayerNumber(targetPlayer);
		Self.players[playerNumber].perkBarManager.removedPerk(perk);
	}

	public UILabel livesLabel;
	public UILabel salamiLabel;

	/// <summary>
	/// Set by outside code; Update repaints the matching label and clears the flag, but only while
	/// ChallengeGameplay.Self exists.
	/// </summary>
	public static bool salamiDirtyFlag;
	public static bool livesDirtyFlag;

	public GameObject livesIcon;
	public GameObject salamiIcon;

	UIWidget myWidget;
	
	public UIPanel lifeBarsPanel;
	public UIPanel flyingNumbersPanel;
	public UIPanel infoBaloonsPanel;
	public UIPanel talkBaloonsPanel;

	

	/// <summary>
	/// Holds the last GameGui to run Awake; every static member reads it through Self.
	/// </summary>
	protected static GameGui _self;

	public static GameGui Self
	{
		get {
			return _self;
		}
	}

	public static GameGui create()
	{
		GameObject entityObject = (GameObject)NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load("Gui/GameGui"));
		GameGui entity = entityObject.GetComponent<GameGui>();
		return entity;
	}
    /// <summary>
    /// Clears the keyboard code before opening; when the slot has no controller the callback runs
    /// at once so the caller's flow still continues.
    /// </summary>
    public static void openNameReader(int playerNumber, NameReaderGui.Callback callback)
    {
		NameReaderPanel.nameKeyboardCode = string.Empty;
		PlayerController player = GamePlayManager.Self.activeGamePlayers[playerNumber].playerController;
		if(player != null){
			GameOptions.Self.nameReaderGui.open(player,playerNumber,callback);
		}else{
			callback();
		}
    }

	void Awake()
	{
		
		// Registered first, so static helpers work from here on.
		_self = this;
		myWidget = GetComponent<UIWidget>();
		// These panels are taken from GameOptions and replace whatever the inspector assigned.
		lifeBarsPanel = GameOptions.Self.LifeBarsPanel.GetComponent<UIPanel>();
		flyingNumbersPanel = GameOptions.Self.FlyingNumbersPanel.GetComponent<UIPanel>();
		infoBaloonsPanel = GameOptions.Self.InfoBalloonsPanel.GetComponent<UIPanel>();
		talkBaloonsPanel = GameOptions.Self.TalkBalloonsPanel.GetComponent<UIPanel>();

		// Every slot starts hidden; enablePlayer shows each joining player's root.
		for(int i=0;i<players.Length;i++){
			players[i].root.gameObject.SetActive(false);
			players[i].pressButton.gameObject.SetActive(false);
			players[i].leadMarker.SetActive(false);
		}
		if(ArenaGameplay.Self != null){
			toggleMinimap(false);
		}else{
			// When the fourth slot (index 3) is playing, the minimap is re-anchored to span the
			// middle of its parent, from 0.325 to 0.675 of the height.
			if(GamePlayManager.Self.activeGamePlayers[3].playerRewiredInput.isPlaying){
				minimapTexture.bottomAnchor.relative = 0.325f;
				minimapTexture.topAnchor.relative = 0.675f;
			}
			refreshMinimapState();
		}
	}

	public static void toggleMinimap(bool enable){
		if(Self == null){return;}
		Self.minimapTexture.enabled = enable;
	}

	/// <summary>
	/// Hides by alpha rather than deactivating, so this object's Update keeps running and F11 can
	/// bring the GUI back.
	/// </summary>
	public static void toggleWholeGui(bool enable)
	{

		if(Self == null){return;}
		if(enable)
		{
			GuiMessagePanel.Self.startup();
			Self.myWidget.alpha = 1;
		}
		else
		{
			GuiMessagePanel.Self.clearAll();
			Self.myWidget.alpha = 0;
		}

	}

	void Start() {
		
		timerLabel.text = string.Empty;

		if(Minimap.Self != null)
		{
			Minimap.Self.linkToGameGui();
		}

		// Arena mode shows the timer and hides lives, salami and experience; other modes do the
		// reverse and seed the counters with their current values.
		if(ArenaGameplay.Self != null){
			livesLabel.gameObject.SetActive(false);
			salamiLabel.gameObject.SetActive(false);
			livesIcon.gameObject.SetActive(false);
			salamiIcon.gameObject.SetActive(false);
			timerLabel.gameObject.SetActive(true);
			expBar.SetActive(false);
		}else{
			timerLabel.gameObject.SetActive(false);
			livesLabel.gameObject.SetActive(true);
			salamiLabel.gameObject.SetActive(true);
			livesIcon.gameObject.SetActive(true);
			salamiIcon.gameObject.SetActive(true);
			expBar.SetActive(true);
			setLivesLabel();
			salamiLabel.text = PlayerController.globalSalami.ToString();
		}
		updateLevelingBar();

	}

	void setLivesLabel()
	{
		if(ChallengeGameplay.endlessLives){
			livesLabel.text = "[infinite]";
		}else{
			livesLabel.text = ChallengeGameplay.lives.ToString();
		}
	}

	void Update()
	{
		// In final dog mode the whole update is skipped, including F11, the counters and the bars.
		if(BelsalorGameplay.finalDogModeEnabled){return;}
		// F11 is ignored during a game pause or a dialog pause.
		if(Input.GetKeyDown(KeyCode.F11) && GamePlayManager.gamePaused == false && GamePlayManager.dialogPauseActive == false){
			guiToggleState = !guiToggleState;
			toggleWholeGui(guiToggleState);
		}

		if(ChallengeGameplay.Self != null){

			if(livesDirtyFlag)
			{
				setLivesLabel();
				livesDirtyFlag = false;
			}

			if(salamiDirtyFlag)
			{
				salamiLabel.text = PlayerController.globalSalami.ToString();
				salamiDirtyFlag = false;
			}
		}

		// lastLead holds the previous leader, with null for no leader, so markers are only re-set
		// on a change; for example, a switch from 2 to 0 turns marker 0 on and all the others off.
		int? curLead = BelsalorGameplay.Self.getLeaderPlayer();
		if(curLead != lastLead)
		{
			lastLead = curLead;
			for(int i=0;i<players.Length;i++)
			{
				if(curLead != null && curLead.Value == i)
				{
					players[i].leadMarker.SetActive(true);
				}else
				{
					players[i].leadMarker.SetActive(false);
				}
			}
		}

		// The dictionary key is used directly as the slot index, and entries whose input is not
		// playing are skipped.
		foreach(KeyValuePair<int, GamePlayManager.PlayerEntity> playerEntity in GamePlayManager.Self.activeGamePlayers)
		{
			if(!playerEntity.Value.playerRewiredInput.isPlaying){continue;}
			
			setMana(playerEntity.Key, playerEntity.Value.playerController.manaPoints, playerEntity.Value.playerController.maxManaPoints);
			setHealth(playerEntity.Key, playerEntity.Value.playerController.healthPoints, playerEntity.Value.playerController.maxHealthPoints);
			setDead(playerEntity.Key, playerEntity.Value.playerController.isDead());

			updateDeadOverlayIcons(playerEntity.Value.playerController, players[playerEntity.Key].deadOverlay);
		}
	}

	public void destroy()
	{
		// The easing group is removed before Self is checked, so it is cleared even when no
		// instance is registered.
		EasingManager.removeEasingGroup("GameGui");
		if(Self == null){return;}
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Pushes the saved opacity into the shader's _AlphaMUL property; nothing happens while the
	/// minimap is disabled.
	/// </summary>
	public void refreshMinimapState()
	{
		if(Self.minimapTexture.enabled){
			minimapTexture.material.SetFloat("_AlphaMUL", TorletraProfileSavegame.getMinimapOpacity());
		}
	}

	public LifeBarGui showLifeBar(NPCController controller, int initialDamage, bool smallBar)
	{
        LifeBarGui entity = LifeBarGui.create(controller, controller.characterPrefab.flyingNumbers, 60f, initialDamage, smallBar);

		return entity;
	}

	public void updateOpeningInterface(PlayerController controller, float amount)
	{
		// With one player, the bar is reset and the flag cleared whatever the amount; with more,
		// the bar mirrors amount and is marked as being opened.
		if(BelsalorGameplay.Self == null){return;}
		int pNum = controller.playerNumber;
		if(BelsalorGameplay.Self.getPlayersNumber() == 1)
		{
			players[pNum].genericOpeningGui.isBeingOpened = false;
			players[pNum].genericOpeningGui.fillBar.fillAmount = 0f;
		}else
		{
			players[pNum].genericOpeningGui.fillBar.fillAmount = amount;	
			players[pNum].genericOpeningGui.isBeingOpened = true;
		}
	}

	/// <summary>
	/// Leader seen on the previous Update, compared against in Update.
	/// </summary>
	int? lastLead = null;
	public UILabel expLevelLabel;
	public UIProgressBar experienceBar;

	public Color expBaseColor;
	public Color expCappedColor;

	public UITexture levelUpFlame;

	/// <summary>
	/// Reads the saved experience, level and threshold, and passes levelUp as false so no level-up
	/// effects play.
	/// </summary>
	public void updateLevelingBar()
	{
		updateLevelingBar(TorletraProfileSavegame.getExperiencePoints(), TorletraProfileSavegame.getExperienceLevel(), TorletraProfileSavegame.pointsForNextLevel, false);
	}

	public void updateLevelingBar(int currentExp, int currentLevel, int expToNextLevel, bool levelUp)
	{
		if(BelsalorGameplay.Self == null){return;}

		// For each living playing player it spawns the level-up effect, deals negative damage
		// built from a connector value plus one, and refills a pooled stat; the sound and flame
		// play once.
		if(levelUp)
		{
			foreach(GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers)
			{
				if(!player.playerController.isDead()){
					SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/LevelUp", player.playerController.myTransform.position, Quaternion.identity, null);
                    DamageDealer.dealGenericDamage(player.playerController.damageReceiver, -(player.playerController.connector[10001][160].asInt+1), 0, string.Empty, 19, player.playerController, player.playerController.connector.gameUnit, DamageDealerTypes.Logic, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned, 0f);
                    player.playerController.connector.gameUnit.refillPooledStatToMax(73);
                }
			}
			EvilAudioManager.Self.PlaySFX("GLOBAL", "LevelUp", EvilAudioManager.LoopType.NoLoop);

			levelUpFlame.gameObject.SetActive(true);
		}

		// For example, 150 of 300 points gives 0.5.
		float ratio = (float)currentExp/(float)expToNextLevel;

		expLevelLabel.text = currentLevel.ToString();

		// At the final level cap the bar is forced full in the capped colour; at the current cap
		// it uses the capped colour but the real ratio; otherwise it uses the base colour.
		if(currentLevel == GameOptions.Self.finalMaxDogLevels){
			experienceBar.value = 1f;	
			experienceBar.foregroundWidget.color = expCappedColor;
		}else{
			if(currentLevel == GameOptions.Self.currentMaxDogLevels){
				experienceBar.foregroundWidget.color = expCappedColor;
			}else{
				experienceBar.foregroundWidget.color = expBaseColor;
			}
			experienceBar.value = ratio;
		}
	}

	public static Color fullHpColor = new Color(0.537f, 1f, 0f, 1f);

	public static Color emptyHpColor = new Color(1f, 0f, 0f, 1f);

	public void emptyLifeBar(LifeBarGui bar)
	{
		bar.setBarEmpty();
	}

	public void clearLifeBar(LifeBarGui bar)
	{
		bar.closeGui();
	}

	/// <summary>
	/// The portrait comes from the recolour table indexed by the saved colour choice, or else from
	/// the preset head named by a connector string; the score label is only shown in arena mode.
	/// </summary>
	public void enablePlayer(int player, PlayerController controller, Transform obj)
	{
		players[player].root.gameObject.SetActive(true);

		string charName = controller.playerEntity.selectedCharacter;
		Texture[] faceBase;
		if(PlayersColorManager.playerFaceColors.TryGetValue(charName, out faceBase)){
			int presetColor = TorletraProfileSavegame.getSavedCharacterColor(charName);
			players[player].icon.mainTexture = faceBase[presetColor];
		}else{
			string preset = controller.connector[7][178].asString;
			players[player].icon.mainTexture = CharacterPresetManager.Self.getPreset(preset).head;
		}

		players[player].pressButton.player = controller;
			
		
		players[player].genericOpeningGui = OpeningGui.create(controller, controller.characterPrefab.flyingNumbers, "InventoryOpeningGui");
		if(ArenaGameplay.Self != null)
		{
			players[player].scoreLabel.gameObject.SetActive(true);
		}
	}

	const string deadPanelTime = "dead_info_panel_time";
	const string deadPanelGotLives = "dead_info_panel_gotLives";
	const string deadPanelNoLives = "dead_info_panel_noLives";

	/// <summary>
	/// Respawn waiting takes priority and shows the timer sprite; arena mode always shows it;
	/// challenge mode chooses by whether any lives remain. Each sprite is only assigned when it
	/// differs, so this per-frame call does not re-set it.
	/// </summary>
	static void updateDeadOverlayIcons(PlayerController player, UISprite sprite){
		if(player.isInRespawnWaitRequence()){
			if(sprite.spriteName != deadPanelTime){
				sprite.spriteName = deadPanelTime;
			}
			return;
		}
		if(ArenaGameplay.Self != null){
			if(sprite.spriteName != deadPanelTime){
				sprite.spriteName = deadPanelTime;
			}
		}else{
			int lives = ChallengeGameplay.lives;
			if(lives > 0){
				if(sprite.spriteName != deadPanelGotLives){
					sprite.spriteName = deadPanelGotLives;
				}
			}else{
				if(sprite.spriteName != deadPanelNoLives){
					sprite.spriteName = deadPanelNoLives;
				}
			}
		}
		
	}

	public void setPressButtonMode(int player, bool enabled)
	{
		players[player].pressButton.gameObject.SetActive(enabled);
	}

	public void triggerPressButton(int player)
	{
		players[player].pressButton.pressButton();
	}

	/// <summary>
	/// Interpolates only red and green, then rescales them to a fixed length: 1.0 gives about
	/// (0.57, 1.06), 0.5 about (1.01, 0.65), and 0 gives (1.2, 0).
	/// </summary>
	public static Color getHpBarColor(float healthValuePercentage){
		Vector2 result = Vector2.Lerp(
				new Vector2(emptyHpColor.r, emptyHpColor.g), new Vector2(fullHpColor.r, fullHpColor.g), healthValuePercentage);
		result = result.normalized * 1.2f; //This makes sure to oversaturate for the bloom part.
		return new Color(result.x, result.y, 0f, 1f);
	}

	/// <summary>
	/// Last value and maximum pushed to a bar, used to skip redundant widget updates.
	/// </summary>
	struct barStatus{
		public float value;
		public float max;

		public barStatus(float _value, float _max){
			value = _value;
			max = _max;
		}
	}

	/// <summary>
	/// Four entries, so player indices must be 0 to 3; entries start at zero, so a first call of 0
	/// out of 0 matches the cache and leaves the widgets untouched.
	/// </summary>
	barStatus[] healtBarsStatus = new barStatus[4];

	barStatus[] manaBarsStatus = new barStatus[4];
	
	/// <summary>
	/// For example, 30 out of 120 sets the bar to 0.25, picks its colour from getHpBarColor and
	/// writes "30/120".
	/// </summary>
	public void setHealth(int player, int value, int max)
	{
		if(healtBarsStatus[player].value != value || healtBarsStatus[player].max != max){
			
			healtBarsStatus[player].value = value;
			healtBarsStatus[player].max = max;

			float healthPercent = (float)value/(float)max;
			
			players[player].healthBar.value = healthPercent;
			players[player].healthBar.foregroundWidget.color = getHpBarColor(healthPercent);
			
			players[player].healthLabel.text = value + "/" + max;
		}
	}

	public void setMana(int player, int value, int max)
	{
		if(manaBarsStatus[player].value != value || manaBarsStatus[player].max != max){
			manaBarsStatus[player].value = value;
			manaBarsStatus[player].max = max;

			players[player].manaBar.value = (float)value/(float)max;
			players[player].manaLabel.text = value + "/" + max;
		}
	}

	public void setDead(int player, bool isDead)
	{
		players[player].deadOverlay.enabled = isDead;
	}

	public void setScore(int player, int score)
	{
		players[player].score = score;
		players[player].scoreLabel.text = score.ToString();
	}

	/// <summary>
	/// Unlike toggleWholeGui, deactivating the object also stops Update.
	/// </summary>
	public void toggleGui()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}



	/// <summary>
	/// The opening GUIs are separate objects made in enablePlayer, so they are destroyed here; an
	/// open name reader is closed as well.
	/// </summary>
	void OnDestroy()
	{

		for(int i=0;i<players.Length;i++){
			if(players[i].genericOpeningGui != null){
				UnityEngine.Object.Destroy(players[i].genericOpeningGui.gameObject);
			}
		}

		if(GameOptions.Self.nameReaderGui.isActiveAndEnabled){
			GameOptions.Self.nameReaderGui.closeInterface();
		}
	}
}
