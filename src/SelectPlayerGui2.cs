/*
 * Runs the multiplayer character-select screen. Controllers join through a listener on Confirm or
 * Start; each joined slot then cycles through the available characters and confirms or cancels
 * one. Once enough players have locked in and nobody is still browsing, a countdown fires the
 * completion callback. Awake builds the character list and the per-slot arrays. Each frame,
 * LateUpdate drives the countdown, reads every player's input, then calls updateCharactersGui to
 * push each slot's pick into the game's player entities and redraw it. The selections, selected,
 * selectedPrefab and acceptInput arrays are indexed by slot and shared by all these methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SelectPlayerGui2 : MonoBehaviour {

    /// <summary>
    /// Callback type for the end of selection; it takes no arguments and is invoked once, when the
    /// countdown ends.
    /// </summary>
    public delegate void OnSelectionComplete();

    /// <summary>
    /// Starting countdown in seconds. The editor value rounds to 0, so GO! shows at once. 3.49
    /// rounds to 3 on the first frame, so the label reads 3, 2, 1, then GO! once about half a
    /// second remains.
    /// </summary>
    public float timerCoutdown
    {
        get
        {
            if (Application.isEditor)
            {
                return 0.49f;
            }
            else
            {
                return 3.49f;
            }
        }
    }
    public UILabel countdownLabel;
    public UITexture countdownBG;
    public GameObject pairPanel;
    /// <summary>
    /// Remaining countdown seconds while countdownStarted is true; it is reset to timerCoutdown
    /// each time the countdown restarts.
    /// </summary>
    private float startTime;
    private bool countdownStarted;

    public Color disabledColor;

    public Texture2D selectionOkTexture;
    public Texture2D[] deviceTextures;
    /// <summary>
    /// Index 0 is the active arrow look and index 1 the greyed one, used for empty or confirmed
    /// slots; see updateCharactersGui.
    /// </summary>
    public Texture2D[] leftArrowTextures;
    public Texture2D[] rightArrowTextures;

    /// <summary>
    /// Prefab names a player can pick, built in Awake: starters first, then unlocked ones in list
    /// order, then owned DLC characters not already listed. The selections array holds indices into
    /// it.
    /// </summary>
    private string[] charactersPrefabs;
    [HideInInspector]
    public bool[] selected;
    [HideInInspector]
    public string[] selectedPrefab;

    [System.Serializable]
    public class CharJoinInterface
    {
        public GUICharacterPortrait characterPortrait;
        public UITexture playerJoinTexture;
        public UITexture characterGui;
        public UISprite playerDeviceIcon;
		public UILabel characterHeadLabel;
		public UITexture playerLeftArrow;
		public UITexture playerRightArrow;
		public UIButton playerLeftArrowButton;
		public UIButton playerRightArrowButton;
        public UILabel controlHintLabel;
        public UILabel characterClassDescription;
        public UILabel classStatHp;
        public UILabel classStatMana;
        public UILabel classStatCombat;
        public UILabel classStatSkill;
        public UILabel classStatThrow;
        public UILabel characterPassiveDescription;
        public UILabel characterSuperDescription;
        public UILabel charChangeColorLabel;
        public GameObject abortPanel;
        public UISprite abortBar;
    }

    /// <summary>
    /// Per slot, the index into charactersPrefabs of the character currently shown.
    /// </summary>
    private int[] selections;
    /// <summary>
    /// Copy of each character's saved data, keyed by character name, used to dress portraits in
    /// their saved equipment.
    /// </summary>
    private Dictionary<string, GameUnitEditorSavedata> charactersSavedata;

    /// <summary>
    /// Always offered, in this order, ahead of any unlockable character.
    /// </summary>
    private static string[] starterCharactersPrefabs = new string[] { "Coso", "Cosa", "Giancoso", "Annacosa" };
    /// <summary>
    /// Each is added only if the savegame marks it unlocked, keeping this order.
    /// </summary>
    private static string[] unlockableCharactersPrefabs = new string[] { "Sopheye", "Culocane", "Yogurt", "Flascio", "Mariangiongiangela", "NonnoLaser", "Pesceman", "Evilino", "Sio", "Daw", "Bana", "Bones", "Cook", "Kogeema", "Malvagius" };
    
    private OnSelectionComplete onSelectionComplete;

    public CharJoinInterface[] joiningInterfaces;

    /// <summary>
    /// Number of slots that have joined but not confirmed. Joining and undoing a pick add one;
    /// confirming and leaving subtract one. The countdown runs only while this is zero.
    /// </summary>
    private int joiningPlayers;
    /// <summary>
    /// Per slot edge flag, true only after a frame with no recognised input. A held stick or button
    /// therefore acts once per press rather than every frame.
    /// </summary>
    bool[] acceptInput;

    /// <summary>
    /// Label text for the countdown: 2.6 rounds to 3 and shows "3", while anything that rounds to 0
    /// or below, such as 0.4, shows GO!.
    /// </summary>
    private string currentCountownTime(float time)
    {
        int roundedTime = Mathf.RoundToInt(time);
        if (roundedTime <= 0)
        {
            return "GO!";
        }
        else
        {
            return roundedTime.ToString();
        }
    }

	/// <summary>
	/// Builds one CharJoinInterface per player from child objects named 0, 1, 2 and so on, finding
	/// each widget by child name. If a numbered child is missing, Find returns null and the next
	/// access throws.
	/// </summary>
	public void autoSetupParts(){
		joiningInterfaces = new CharJoinInterface[GameOptions.Self.numberOfPlayers];
		for(int i = 0;i < joiningInterfaces.Length;i++){
			Transform npi = transform.Find (i.ToString ());
            //GUI
            joiningInterfaces[i] = new CharJoinInterface();
			// characterPortrait and characterGui both come from the same child named character.
			joiningInterfaces[i].characterPortrait = UtilityMethods.findChildByName("character", npi.gameObject).GetComponent<GUICharacterPortrait>();
			joiningInterfaces[i].playerJoinTexture = UtilityMethods.findChildByName("PressToJoin", npi.gameObject).GetComponent<UITexture>();
			joiningInterfaces[i].characterGui = UtilityMethods.findChildByName("character", npi.gameObject).GetComponent<UITexture>();
			joiningInterfaces[i].playerDeviceIcon = UtilityMethods.findChildByName("controller", npi.gameObject).GetComponent<UISprite>();
			joiningInterfaces[i].characterHeadLabel = UtilityMethods.findChildByName("CharNameLabel", npi.gameObject).GetComponent<UILabel>();
			joiningInterfaces[i].playerLeftArrow = UtilityMethods.findChildByName("left", npi.gameObject).GetComponent<UITexture>();
			joiningInterfaces[i].playerRightArrow = UtilityMethods.findChildByName("right", npi.gameObject).GetComponent<UITexture>();
            joiningInterfaces[i].controlHintLabel = UtilityMethods.findChildByName("ControlHint", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].characterClassDescription = UtilityMethods.findChildByName("CharClass", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].classStatHp = UtilityMethods.findChildByName("HpVal", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].classStatMana = UtilityMethods.findChildByName("ManaVal", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].classStatCombat = UtilityMethods.findChildByName("AttackVal", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].classStatSkill = UtilityMethods.findChildByName("EgoVal", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].classStatThrow = UtilityMethods.findChildByName("ThrowVal", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].characterPassiveDescription = UtilityMethods.findChildByName("CharPassiveLabel", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].characterSuperDescription = UtilityMethods.findChildByName("CharDescriptionLabel", npi.gameObject).GetComponent<UILabel>();
            joiningInterfaces[i].charChangeColorLabel = UtilityMethods.findChildByName("ChangeColor", npi.gameObject).GetComponent<UILabel>();
        }
	}

    public static bool exists = false;

    /// <summary>
    /// Spawns the screen prefab under the GUI root, stores the callback that fires when the
    /// countdown ends and hides the pairing panel. exists stays true until OnDestroy clears it.
    /// </summary>
    public static SelectPlayerGui2 create(OnSelectionComplete _onSelectionComplete)
    {
        exists = true;
        GameObject toSelectGui = NGUITools.AddChild(GameOptions.Self.GuiRoot, Resources.Load("Gui/SelectPlayerGui2") as GameObject);
        SelectPlayerGui2 selectPlayerGui = toSelectGui.GetComponent<SelectPlayerGui2>();
        selectPlayerGui.onSelectionComplete = _onSelectionComplete;
        selectPlayerGui.pairPanel.SetActive(false);
        return selectPlayerGui;
    }
    /// <summary>
    /// Called by the join listener with the slot GamePlayManager assigned. It swaps the join prompt
    /// for the portrait and picks a device icon and hint text from the controller type.
    /// </summary>
    private void playerJoined(int teamSlotNumber, Rewired.Controller joinedController)
    {
        joiningPlayers++;
        EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
        joiningInterfaces[teamSlotNumber].playerJoinTexture.gameObject.SetActive(false);
        joiningInterfaces[teamSlotNumber].characterPortrait.gameObject.SetActive(true);
        if (joinedController.type == Rewired.ControllerType.Keyboard)
        {
            joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "char_select_keyboard";
            joiningInterfaces[teamSlotNumber].controlHintLabel.text = CatalogManager.Self["KEYBOARD"];
        } else if(joinedController.type == Rewired.ControllerType.Joystick)
        {
            // Known hardware GUIDs map to specific icons; any other joystick falls back to the
            // generic controller sprite.
            switch (((Rewired.Joystick)joinedController).hardwareTypeGuid.ToString())
            {
                case "cd9718bf-a87a-44bc-8716-60a0def28a9f":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "PS4 icon";
                break;
                case "71dfe6c8-9e81-428f-a58e-c7e664b7fbed":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "PS4 icon";
                break;
                case "c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "PS4 icon";
                break;
                case "3eb01142-da0e-4a86-8ae8-a15c2b1f2a04":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "switch_left_joycon_icon";
                break;
                case "605dc720-1b38-473d-a459-67d5857aa6ea":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "switch_right_joycon_icon";
                break;
                case "521b808c-0248-4526-bc10-f1d16ee76bf1":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "switch_dual_icon";
                break;
                case "1fbdd13b-0795-4173-8a95-a2a75de9d204":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "switch_handheld_icon";
                break;
                case "7bf3154b-9db8-4d52-950f-cd0eed8a5819":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "switch_pro_icon";
                break;
                case "19002688-7406-4f4a-8340-8d25335406c8":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "char_select_controller";
                break;
                case "d74a350e-fe8b-4e9e-bbcd-efff16d34115":
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "char_select_controller";
                break;
                default:
                    joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "char_select_controller";
                break;
            }
            // Controller ids start at 0, so the hint shows id + 1; for example, id 0 reads as
            // controller 1.
            joiningInterfaces[teamSlotNumber].controlHintLabel.text = CatalogManager.Self["CONTROLLER_noun"] + " " + (joinedController.id + 1);
        }
    }
    /// <summary>
    /// Locks in the slot's current character and blocks its input for this frame. It then moves
    /// every other slot showing the same character on to the next free one, so no browsing slot
    /// keeps showing the locked pick.
    /// </summary>
    private void playerSelectedChar(int teamSlotNumber)
    {
        joiningPlayers--;
        selected[teamSlotNumber] = true;
        selectedPrefab[teamSlotNumber] = charactersPrefabs[selections[teamSlotNumber]];
        acceptInput[teamSlotNumber] = false;
        EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
        for (int i = 0; i < GameOptions.Self.numberOfPlayers; i++)
        {
            if (i == teamSlotNumber)
            {
                continue;
            }
            // Other slots on the same character are moved on whether or not they have confirmed.
            if (selections[i] == selections[teamSlotNumber])
            {
                selectNext(i);
            }
        }
        joiningInterfaces[teamSlotNumber].characterPortrait.characterAnimator.triggerCheer();
        joiningInterfaces[teamSlotNumber].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPrefab>().yellowSpikedAura.SetActive(true);
        // The entity's selectedCharacter was last written by updateCharactersGui, which copies it
        // from selections.
        string selectedCharacter = GamePlayManager.Self.activeGamePlayers[teamSlotNumber].selectedCharacter;
        if (PlayersColorManager.playerFaceColors.ContainsKey(selectedCharacter))//ci sono skin per il character
        {
            // The head texture's name must end in a single digit, which is parsed as the colour
            // index and saved. For example, a name ending in 3 saves colour 3. Any other final
            // character makes int.Parse throw.
            string herad  = joiningInterfaces[teamSlotNumber].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPreset>().head.sharedMaterial.GetTexture("_MainTex").name;
            int hn = int.Parse(new string(herad[herad.Length-1], 1));
            TorletraProfileSavegame.setSavedCharacterColor(selectedCharacter, hn);
        }
    }

    /// <summary>
    /// Reverses a confirmation: the slot counts as browsing again, its pick is cleared and its aura
    /// hidden. Browsing resumes once a frame with no input sets acceptInput again.
    /// </summary>
    private void playerUndoneCharSelection(int teamSlotNumber)
    {
            joiningPlayers++;
            selected[teamSlotNumber] = false;
            selectedPrefab[teamSlotNumber] = string.Empty;
            EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			joiningInterfaces[teamSlotNumber].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPrefab>().yellowSpikedAura.SetActive(false);
    }
    /// <summary>
    /// Returns the slot to its empty, press-to-join look; LateUpdate then releases the controller.
    /// </summary>
    private void playerLeft(int teamSlotNumber)
    {
        joiningPlayers--;
        EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
        joiningInterfaces[teamSlotNumber].playerJoinTexture.gameObject.SetActive(true);
        joiningInterfaces[teamSlotNumber].characterPortrait.gameObject.SetActive(false);
		joiningInterfaces[teamSlotNumber].playerDeviceIcon.spriteName = "char_select_sleep";
        joiningInterfaces[teamSlotNumber].controlHintLabel.text = string.Empty;
    }

    /// <summary>
    /// Registers the join listener and sizes the per-slot arrays to the player count. It then
    /// builds the character list and gives each already active player the character at its slot
    /// index. joiningInterfaces must already hold one entry per player.
    /// </summary>
    private void Awake()
    {
        List<string> watchListenActions = new List<string>();
        watchListenActions.Add("Confirm");
        watchListenActions.Add("Start");
        RewiredControllerListener.create(gameObject, watchListenActions, (Rewired.Controller sourceController, string actionListened) =>
        {
            // A result of -1 means no slot was given to this controller, so the screen shows
            // nothing new.
            int newPlayTeamSlotNumber = GamePlayManager.Self.tryToAddNewPlayer(sourceController);
            if (newPlayTeamSlotNumber != -1)
            {
                playerJoined(newPlayTeamSlotNumber, sourceController);
            }
        }).listenerActivated = true;
        selections = new int[GameOptions.Self.numberOfPlayers];
        selectedPrefab = new string[GameOptions.Self.numberOfPlayers];
        selected = new bool[GameOptions.Self.numberOfPlayers];
        acceptInput = new bool[GameOptions.Self.numberOfPlayers];
        for (int i = 0; i < GameOptions.Self.numberOfPlayers; i++)
        {
            // Default spread: slot 0 shows character 0, slot 1 shows character 1, and so on.
            selections[i] = i;
            selected[i] = false;
            acceptInput[i] = false;
            joiningInterfaces[i].playerLeftArrowButton = joiningInterfaces[i].playerLeftArrow.GetComponent<UIButton>();
            joiningInterfaces[i].playerRightArrowButton = joiningInterfaces[i].playerRightArrow.GetComponent<UIButton>();
            joiningInterfaces[i].abortPanel.SetActive(false);
            joiningInterfaces[i].abortBar.fillAmount = 0;
            joiningInterfaces[i].playerJoinTexture.gameObject.SetActive(true);
        }

        // The List constructor copies the static array, so the Add calls below leave it unchanged.
        List<string> acquirableChars = new List<string>(starterCharactersPrefabs);

        foreach (string character in unlockableCharactersPrefabs)
        {
            if (TorletraProfileSavegame.hasCharacterBeenUnlocked(character))
            {
                acquirableChars.Add(character);
            }
        }

        // A DLC character is appended only once, even if several owned packs list it.
        DLCManager.DLC[] dlcs = DLCManager.Self.GetOwnedDlcs();
        foreach (DLCManager.DLC dlc in dlcs)
        {
            foreach (string character in dlc.characters)
            {
                if (!acquirableChars.Contains(character))
                {
                    acquirableChars.Add(character);
                }
            }
        }
        charactersPrefabs = acquirableChars.ToArray();
        // Each active player starts on the character at its own slot index, so the list needs more
        // entries than the highest slot key. The search then stores that index in selections.
        foreach (KeyValuePair<int, GamePlayManager.PlayerEntity> p in GamePlayManager.Self.activeGamePlayers)
        {
            p.Value.selectedCharacter = charactersPrefabs[p.Key];
            for (int a = 0; a < charactersPrefabs.Length; a++)
            {
                if (charactersPrefabs[a] == p.Value.selectedCharacter)
                {
                    selections[p.Key] = a;
                    break;
                }
            }
        }
        // Taken after the list is built; updateCharactersGui reads it every frame.
        charactersSavedata = State_Game.gameplay.getAllPlayersSavedataCopy();
    }

    /// <summary>
    /// Per frame, counts confirmed slots, drives the countdown, handles each player's input in
    /// priority order, then refreshes every slot's widgets. Nothing runs while the console is open.
    /// </summary>
    private void LateUpdate()
    {
        if (EvilConsole.opened) return;
        int playersGoing = 0; //players gia selezionati
        for (int i = 0; i < GameOptions.Self.numberOfPlayers; i++)
        {
            if (selected[i])
            {
                playersGoing++;
            }
        }
        

        // The countdown needs at least the mode's minimum of confirmed players and nobody still
        // browsing. Otherwise it is cleared and restarts from the full time.
        if ((playersGoing >= State_SelectCharacter.minimumPlayersInMode) && (joiningPlayers == 0))
        {
            if (!countdownStarted)
            {
                startTime = timerCoutdown;
                countdownStarted = true;
                countdownBG.enabled = true;
                countdownLabel.text = currentCountownTime(startTime);
            }
            else
            {
                // On reaching zero the callback fires and is cleared, so it cannot fire on later
                // frames. The return skips input handling for this frame.
                if (startTime <= 0)
                {
                    startTime = 0;
                    if(onSelectionComplete != null)
                    {
                        onSelectionComplete();
                    }
                    onSelectionComplete = null;
                    return;
                }
                // Decrements by the gameplay timer's delta; at 60 frames per second, 3.49 reaches
                // zero after about 210 frames.
                startTime -= EvilTimer.gameplayTimer.deltaTime;
                countdownLabel.text = currentCountownTime(startTime);
            }
        }
        else
        {
            countdownStarted = false;
            countdownLabel.text = string.Empty;
            countdownBG.enabled = false;
        }

        for (int i = 0; i < GameOptions.Self.numberOfPlayers; i++)
        {
            Rewired.Player pl = Rewired.ReInput.players.GetPlayer(i);
            // A confirmed slot never accepts confirm, browse or colour input; only Cancel, which
            // ignores acceptInput, still acts for it.
            if (selected[i])
            {
                acceptInput[i] = false;
            }
            // Inputs are checked in a fixed order and only the first match counts: Confirm,
            // Cancel, right, left, then the two colour directions.
            if (pl.GetButtonUp("Confirm"))
            {
                if (acceptInput[i])
                {
                    playerSelectedChar(i);
                }
            }
            else
            if (pl.GetButtonUp("Cancel"))
            {
                acceptInput[i] = false;
                // Cancel undoes a confirmation first; only an unconfirmed slot leaves and gives up
                // its controller.
                if (selected[i])
                {
                    playerUndoneCharSelection(i);
                }
                else
                {
                    playerLeft(i);
                    GamePlayManager.Self.deassignPlayerController(pl.id);
                }
            }
            else
            if (pl.GetAxis("Menu Horizontal") > 0.3f)
            {
                if (acceptInput[i])
                {
                    selectNext(i);
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
                    countdownStarted = false;
                }
                acceptInput[i] = false;
            }
            else
            if (pl.GetAxis("Menu Horizontal") < -0.3f)
            {
                if (acceptInput[i])
                {
                    selectPrev(i);
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "blip", EvilAudioManager.LoopType.NoLoop);
                    countdownStarted = false;
                }
                acceptInput[i] = false;
            }
            else
            if (pl.GetAxis("Color Axis") > 0.3f)
			{
				if(acceptInput[i])
				{
                    string selectedCharacter = GamePlayManager.Self.activeGamePlayers[i].selectedCharacter;
                    if (PlayersColorManager.playerFaceColors.ContainsKey(selectedCharacter))//ci sono skin per il character
                    {
                        int savedCharacterColor = TorletraProfileSavegame.getSavedCharacterColor(selectedCharacter);
                        savedCharacterColor += 1;
                        // Colour indices wrap within 0 to 4: a saved 4 plus one becomes 5, which
                        // wraps to 0.
                        if (savedCharacterColor <= -1)
                        {
                            savedCharacterColor = 4;
                        }
                        else
                        if (savedCharacterColor >= 5)
                        {
                            savedCharacterColor = 0;
                        }
                        TorletraProfileSavegame.setSavedCharacterColor(selectedCharacter, savedCharacterColor);
                        joiningInterfaces[i].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPreset>().Refresh();
                    }
                }
				acceptInput[i] = false;
			}
			else
            if (pl.GetAxis("Color Axis") < -0.3f)
			{
				if(acceptInput[i])
				{
                    string selectedCharacter = GamePlayManager.Self.activeGamePlayers[i].selectedCharacter;
                    if (PlayersColorManager.playerFaceColors.ContainsKey(selectedCharacter))//ci sono skin per il character
                    {
                        int savedCharacterColor = TorletraProfileSavegame.getSavedCharacterColor(selectedCharacter);
                        savedCharacterColor -= 1;
                        // Going down from 0 gives -1, which wraps to 4.
                        if (savedCharacterColor <= -1)
                        {
                            savedCharacterColor = 4;
                        }
                        else
                        if (savedCharacterColor >= 5)
                        {
                            savedCharacterColor = 0;
                        }
                        TorletraProfileSavegame.setSavedCharacterColor(selectedCharacter, savedCharacterColor);
                        joiningInterfaces[i].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPreset>().Refresh();
                    }

                }
				acceptInput[i] = false;
			}
			else
			{
				// A frame with no input re-arms the slot, so the next push acts exactly once.
				acceptInput[i] = true;
			}
		}
		// Runs even on frames without input, so the widgets always match the shared arrays.
		updateCharactersGui();
	}

	/// <summary>
	/// Button entry points hard-wired to slots 0 to 3. Each also clears countdownStarted, which
	/// restarts the countdown.
	/// </summary>
	public void selectNext1()
	{
		selectNext(0);
		countdownStarted = false;
	}
	public void selectNext2()
	{
		selectNext(1);
		countdownStarted = false;
	}
	public void selectNext3()
	{
		selectNext(2);
		countdownStarted = false;
	}
	public void selectNext4()
	{
		selectNext(3);
		countdownStarted = false;
	}

	public void selectPrev1()
	{
		selectPrev(0);
		countdownStarted = false;
	}
	public void selectPrev2()
	{
		selectPrev(1);
		countdownStarted = false;
	}
	public void selectPrev3()
	{
		selectPrev(2);
		countdownStarted = false;
	}
	public void selectPrev4()
	{
		selectPrev(3);
		countdownStarted = false;
	}

	/// <summary>
	/// Confirms slot i in the same way as playerSelectedChar, but does not touch joiningPlayers. It
	/// plays the cheer and aura and saves the colour only when the portrait has an animator.
	/// </summary>
	void select(int i)
	{
        if (joiningInterfaces[i].characterPortrait.characterAnimator != null)
        {
            joiningInterfaces[i].characterPortrait.characterAnimator.triggerCheer();
            joiningInterfaces[i].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPrefab>().yellowSpikedAura.SetActive(true);

            string selectedCharacter = GamePlayManager.Self.activeGamePlayers[i].selectedCharacter;
            if (PlayersColorManager.playerFaceColors.ContainsKey(selectedCharacter))//ci sono skin per il character
            {
                string herad = joiningInterfaces[i].characterPortrait.gameUnit.gameObject.GetComponent<CharacterPreset>().head.sharedMaterial.GetTexture("_MainTex").name;
                int hn = int.Parse(new string(herad[herad.Length - 1], 1));
                TorletraProfileSavegame.setSavedCharacterColor(selectedCharacter, hn);
            }

        }
        selected[i] = true;
        selectedPrefab[i] = charactersPrefabs[selections[i]];
        acceptInput[i] = false;
        EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
        for (int c = 0; c < GameOptions.Self.numberOfPlayers; c++)
        {
            if (c == i)
            {
                continue;
            }
            if (selections[c] == selections[i])
            {
                selectNext(c);
            }
        }
    }
    /// <summary>
    /// Steps slot i forward with wrap-around, skipping any character another slot has confirmed.
    /// With 5 characters, 4 steps to 0; if 0 is confirmed elsewhere, it goes on to 1.
    /// </summary>
    void selectNext(int i)
    {
		bool again;
        do
        {
            selections[i] = (selections[i] + 1) % charactersPrefabs.Length;
            again = false;
            for (int c = 0; c < GameOptions.Self.numberOfPlayers; c++)
            {
                if (c != i && selected[c] && (selections[i] == selections[c]))
                {
                    again = true;
                }
            }

        } while (again);
		// Triggers the arrow and hint-box wobble as feedback for the change.
		joiningInterfaces[i].playerRightArrow.GetComponent<SelectPlayerArrow>().move();
		joiningInterfaces[i].characterPassiveDescription.transform.parent.GetComponent<SelectPlayerHintBox>().move();
		joiningInterfaces[i].characterSuperDescription.transform.parent.GetComponent<SelectPlayerHintBox>().move();
    }
    /// <summary>
    /// Mirror of selectNext that steps backward; from 0 it wraps to the last index.
    /// </summary>
    void selectPrev(int i)
    {
		bool again;
        do
        {
            selections[i]--;
            if (selections[i] < 0)
            {
                selections[i] = charactersPrefabs.Length - 1;
            }
            again = false;
            for (int c = 0; c < GameOptions.Self.numberOfPlayers; c++)
            {
                if (c != i && selected[c] && (selections[i] == selections[c]))
                {
                    again = true;
                }
            }

        } while (again);
		joiningInterfaces[i].playerLeftArrow.GetComponent<SelectPlayerArrow>().move();
		joiningInterfaces[i].characterPassiveDescription.transform.parent.GetComponent<SelectPlayerHintBox>().move();
		joiningInterfaces[i].characterSuperDescription.transform.parent.GetComponent<SelectPlayerHintBox>().move();
	}

    /// <summary>
    /// Returns the first starting perk that names a known class, with its class_ prefix removed;
    /// for example, class_ninja gives ninja. With no match it returns an empty string, so the
    /// catalog keys become just _NAME and _ClassStats.
    /// </summary>
    public static string getCharacterClassName(string charGuName)
    {
        string[] guClasses = CharacterController.getGuStartingPerks(charGuName).ToArray();
        for (int i = 0; i < guClasses.Length; i++)
        {
            switch (guClasses[i])
            {
                case "class_baker":
                    return "baker";
                case "class_plumber":
                    return "plumber";
                case "class_blogger":
                    return "blogger";
                case "class_wizard":
                    return "wizard";
                case "class_deprived":
                    return "deprived";
                case "class_ninja":
                    return "ninja";
                case "class_cartoonist":
                    return "cartoonist";
                case "class_mrPresident":
                    return "mrPresident";
                case "class_detective":
                    return "detective";
                default:
                break;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// For each slot, writes the shown character into the player entity and fills or clears the
    /// text widgets depending on whether the portrait is visible. It then dresses the portrait and
    /// sets the arrow look.
    /// </summary>
    void updateCharactersGui()
    {
        for (int i = 0; i < GameOptions.Self.numberOfPlayers; i++)
        {
            GamePlayManager.Self.activeGamePlayers[i].selectedCharacter = charactersPrefabs[selections[i]];

            // The portrait is visible only between playerJoined and playerLeft.
            if (joiningInterfaces[i].characterPortrait.gameObject.activeSelf)
            {

                joiningInterfaces[i].characterPassiveDescription.transform.parent.gameObject.SetActive(true);
                joiningInterfaces[i].characterSuperDescription.transform.parent.gameObject.SetActive(true);
                if (PlayersColorManager.charHasColors(charactersPrefabs[selections[i]]))
                {
                    joiningInterfaces[i].charChangeColorLabel.gameObject.SetActive(true);
                }
                else
                {
                    joiningInterfaces[i].charChangeColorLabel.gameObject.SetActive(false);
                }

                string charGuName = charactersPrefabs[selections[i]];
                // Arena play shows the catalog's character name; other modes show the saved,
                // truncated player name for that character.
                if (State_Game.gameplay is ArenaGameplay)
                {
                    joiningInterfaces[i].characterHeadLabel.text = CatalogManager.Self[charGuName];
                }
                else
                {
                    joiningInterfaces[i].characterHeadLabel.text = PlayerController.getTruncatedPlayerName(TorletraProfileSavegame.getSavedCharacterName(charGuName));
                }

                
                string charClass = SelectPlayerGui2.getCharacterClassName(charactersPrefabs[selections[i]]);
                joiningInterfaces[i].characterClassDescription.text = CatalogManager.Self["MENU_class"] + " " + CatalogManager.Self[charClass + "_NAME"];
                // The stats entry is split on newlines and must have at least five lines, assigned
                // in order to hp, mana, combat, skill and throw.
                string[] statString = CatalogManager.Self[charClass + "_ClassStats"].Split('\n');
                joiningInterfaces[i].classStatHp.text = statString[0];
                joiningInterfaces[i].classStatMana.text = statString[1];
                joiningInterfaces[i].classStatCombat.text = statString[2];
                joiningInterfaces[i].classStatSkill.text = statString[3];
                joiningInterfaces[i].classStatThrow.text = statString[4];
                joiningInterfaces[i].characterPassiveDescription.text = CatalogManager.Self[charactersPrefabs[selections[i]] + "_PASSIVE_HINT"];
                joiningInterfaces[i].characterSuperDescription.text = CatalogManager.Self[charactersPrefabs[selections[i]] + "_SUPER_HINT"];
            }
            else
            {
                // Hidden slots also clear every label, including the control hint.
                joiningInterfaces[i].characterClassDescription.transform.parent.gameObject.SetActive(false);
                joiningInterfaces[i].characterPassiveDescription.transform.parent.gameObject.SetActive(false);
                joiningInterfaces[i].characterSuperDescription.transform.parent.gameObject.SetActive(false);
                joiningInterfaces[i].charChangeColorLabel.gameObject.SetActive(false);

                joiningInterfaces[i].characterClassDescription.text = string.Empty;
                joiningInterfaces[i].classStatHp.text = string.Empty;
                joiningInterfaces[i].classStatMana.text = string.Empty;
                joiningInterfaces[i].classStatCombat.text = string.Empty;
                joiningInterfaces[i].classStatSkill.text = string.Empty;
                joiningInterfaces[i].classStatThrow.text = string.Empty;
                joiningInterfaces[i].characterPassiveDescription.text = string.Empty;
                joiningInterfaces[i].characterSuperDescription.text = string.Empty;
                joiningInterfaces[i].characterHeadLabel.text = string.Empty;
                joiningInterfaces[i].controlHintLabel.text = string.Empty;
            }

            string selectedCharacter = charactersPrefabs[selections[i]];
            // The portrait always tracks the current pick, even while the slot is empty.
            joiningInterfaces[i].characterPortrait.character = selectedCharacter;
            GameUnitEditorSavedata playerActiveGameUnitSaveInfo = null;
            // Saved inventory takes priority: the non-null slot ids of its Equipment container are
            // loaded as prefabs, skipping any whose prefab is missing. Without saved data or
            // inventory, the starting equipment is used.
            charactersSavedata.TryGetValue(selectedCharacter, out playerActiveGameUnitSaveInfo);
            if (playerActiveGameUnitSaveInfo != null && playerActiveGameUnitSaveInfo.inventory != null)
            {
                InventorySavedata.Container[] saveContainers = playerActiveGameUnitSaveInfo.inventory.containers;
                foreach (InventorySavedata.Container saveContainer in saveContainers)
                {
                    if(saveContainer.name == "Equipment")
                    {
                        CharacterPreset.Equipment equipment = new CharacterPreset.Equipment();
                        string[] equips = saveContainer.slotsGameUnitIds;
                        foreach (string equip in equips)
                        {
                            if (equip == null)
                            {
                                continue;
                            }

                            string equipPrefabName = GameUnitFactory.getBlueprintPrefabName(equip);
                            GameObject equipPrefab = Resources.Load(equipPrefabName) as GameObject;
                            if (equipPrefab != null)
                            {
                                equipment.add(equip, equipPrefab.GetComponent<EquipmentBehaviour>().preset);
                            }
                        }
                        // Assigned even if no slot loaded, which leaves the portrait with empty
                        // equipment.
                        joiningInterfaces[i].characterPortrait.equipment = equipment;
                    }
                }
            }
            else
            {
                //Carico equip iniziale personaggio
                CharacterPreset.Equipment equipment = new CharacterPreset.Equipment();
                // If the character has no starting-equipment list, the portrait keeps whatever
                // equipment it already had.
                List<string> guEquips = CharacterController.getGuStartingEquip(charactersPrefabs[selections[i]]);
                if (guEquips != null)
                {
                    foreach (string equip in guEquips)
                    {
                        string equipPrefabName = GameUnitFactory.getBlueprintPrefabName(equip);
                        GameObject equipPrefab = Resources.Load(equipPrefabName) as GameObject;
                        if (equipPrefab != null)
                        {
                            equipment.add(equip, equipPrefab.GetComponent<EquipmentBehaviour>().preset);
                        }
                    }
                    joiningInterfaces[i].characterPortrait.equipment = equipment;
                }
            }

            // Empty or confirmed slots get the greyed arrows at index 1; browsing slots get index
            // 0.
            if (!joiningInterfaces[i].characterPortrait.gameObject.activeSelf || selected[i])
            {
                joiningInterfaces[i].playerLeftArrow.mainTexture = leftArrowTextures[1];
                joiningInterfaces[i].playerRightArrow.mainTexture = rightArrowTextures[1];
            }
            else
            {
                joiningInterfaces[i].playerLeftArrow.mainTexture = leftArrowTextures[0];
                joiningInterfaces[i].playerRightArrow.mainTexture = rightArrowTextures[0];
            }
        }
    }

    /// <summary>
    /// Clears the flag set by create, so exists reports whether a screen is live.
    /// </summary>
    void OnDestroy()
    {
        exists = false;
    }

    /// <summary>
    /// Shows a hold-to-abort bar on the first free slot. All abort panels are hidden first; a
    /// positive cancelTime then shows that slot's bar, filled by that amount, in place of the join
    /// prompt. Returns false, changing nothing, when no free slot lies in range.
    /// </summary>
    public bool setCancelMarker(float cancelTime)
    {
        int cancelPlayerNum = GamePlayManager.Self.getFirstFreePlayer();
        if((cancelPlayerNum >= joiningInterfaces.Length) || (cancelPlayerNum < 0))
        {
            return false;
        }
        foreach (CharJoinInterface ncji in joiningInterfaces)
        {
            ncji.abortPanel.SetActive(false);
            ncji.abortBar.fillAmount = 0;
            joiningInterfaces[cancelPlayerNum].playerJoinTexture.gameObject.SetActive(true);
        }
        if(cancelTime > 0)
        {
            joiningInterfaces[cancelPlayerNum].abortPanel.SetActive(true);
            joiningInterfaces[cancelPlayerNum].abortBar.fillAmount = cancelTime;
            joiningInterfaces[cancelPlayerNum].playerJoinTexture.gameObject.SetActive(false);
        }
        return true;
    }
}
