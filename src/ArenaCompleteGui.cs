/*
 * Shows the end-of-arena results screen: one podium line per player with face, kills, deaths and a
 * badge, plus a winner caption. create logs an analytics event, instantiates the prefab, stores
 * the scores and OK callback, and writes the winner's name from the entry at key 0. Start plays
 * the victory music, hides every line and then fills one line per score entry. onOkButton runs the
 * callback once after a short lockout and destroys the screen. autoSetupParts fills the widget
 * arrays from the child hierarchy by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaCompleteGui : MonoBehaviour{
    //the time that the buttons must wait to be clicked
    private float buttonsDisabledTime = 0.8f;

    public UITexture[] faceTextures;

    public UILabel[] killsCounters;

    public UILabel[] deathCounters;

    public UISprite[] badgeRibbon;

    public UILabel[] badgeTitle;

    public GameObject[] playerPodiumLines;

    public SimpleGameMenuButtonBehaviour acceptButton;

    private float startTime;

    public UILabel winnerLabel;

    public GUICharacterPortrait[] portraits;
    /// <summary>
    /// Scores keyed by podium position. Start reads keys 0 to Count-1 in order, and key 0 is
    /// treated as the winner.
    /// </summary>
    private Dictionary<int, ArenaGameplay.ArenaChracterScores> podiumValues;
    public UILabel[] scoreLabels;
    public delegate void OnComplete();
    private OnComplete onOk;

    private bool clickedButton = false;

    public static ArenaCompleteGui create(Dictionary<int, ArenaGameplay.ArenaChracterScores> _podiumValues, OnComplete onOk)
    {
        AnalyticsHelper.ArenaComplete("complete");

        GameObject box = (GameObject)NGUITools.AddChild(GameOptions.Self.GuiRoot, ((GameObject)Resources.Load("Gui/ArenaCompleteGui")));

        ArenaCompleteGui ret = box.GetComponent<ArenaCompleteGui>();
        var acceptScript = ret.acceptButton.GetComponent<SimpleGameMenuButtonBehaviour>();
        // The button goes through onOkButton, so the lockout and the single-click guard apply to
        // it.
        acceptScript.setOnClick((GameObject sender) => { ret.onOkButton(); });
        ret.podiumValues = _podiumValues;
        ret.onOk = onOk;

        string name = PlayerController.getTruncatedPlayerName(TorletraProfileSavegame.getSavedCharacterName(_podiumValues[0].playerEntity.selectedCharacter));
        // The catalog text's $1 placeholder is replaced by the winner's truncated saved name.
        ret.winnerLabel.text = CatalogManager.Self["ARENA_VICTORY_TEXT"].Replace("$1", name);




        return ret;
    }

    void Start()
    {
        startTime = EvilTimer.interfaceTimer.time;

       
        EvilAudioManager.Self.PlayMusic("winningtheme",false,true);
        // When the victory theme ends, playback moves on to the leaderboards track.
        EvilAudioManager.Self.musicEndEvent += () => {
            EvilAudioManager.Self.PlayMusic("leaderboards", true, true);
        };

		// Every line is hidden first so that only positions with scores show. The widget arrays
		// need at least as many entries as podiumValues.
		for (int i = 0; i < playerPodiumLines.Length; ++i) {
			playerPodiumLines [i].SetActive (false);
		}

        if (podiumValues != null)
        {
            for (int i = 0; i < podiumValues.Count; ++i)
            {
				playerPodiumLines [i].SetActive (true);

                string characterName = podiumValues[i].playerEntity.selectedCharacter;
                Texture[] textureArray;

                // Characters with a colour set use the face for their saved colour index. Others
                // fall back to the head of the body preset named in the player's connector.
                if (PlayersColorManager.playerFaceColors.TryGetValue(characterName, out textureArray))
                {
                    int color = TorletraProfileSavegame.getSavedCharacterColor(characterName);
                    faceTextures[i].mainTexture = textureArray[color];
                }
                else
                {
                    string presetName = podiumValues[i].playerEntity.playerController.connector[(int)Characters.BODYPRESETS][(int)BodyPresets.PRESETNAME].asString;
                    faceTextures[i].mainTexture = CharacterPresetManager.Self.getPreset(presetName).head;
                }

                if (i != 0)
                {
                    // Non-winners show one of four horizontal bands of the face texture, each a
                    // quarter high, picked at random; Random.Range(0, 4) returning 2 gives a band
                    // starting at y 0.5. The negative width samples it reversed along x.
                    faceTextures[i].uvRect = new Rect(0, (0.25f) * Random.Range(0, 4), -0.25f, 0.25f);
                }


                var kills = podiumValues[i].scoreKills;
                var deaths = podiumValues[i].scoreDeaths;
                // Crits and dodges together count toward the Lucky badge.
                var witnesses = podiumValues[i].crits + podiumValues[i].dodges;
                var eaten = podiumValues[i].stuffEaten;
				var score = podiumValues[i].score;

                killsCounters[i].text = kills.ToString();
                deathCounters[i].text = deaths.ToString();
                string badgeName = null;
                // The winner first checks Fatality (exactly one kill), then Flawless (no deaths).
                // The shared chain below runs only if neither applies.
                if(i == 0)
                {
                    if (kills == 1) badgeName = "Arena_Fatality";
                    else if (deaths == 0) badgeName = "Arena_Flawless";
                }
                if(badgeName == null)
                {
                    // Earlier rules win: 6 kills and 6 deaths gives Killer, not Target. A
                    // non-winner with 2 kills, 1 death, nothing eaten, score 0 and 2 crits plus
                    // dodges matches none of these and ends as Bystander.
                    if (kills >= 5) badgeName = "Arena_Killer";
                    else if (eaten >= 4) badgeName = "Arena_Buffet";
					else if (score <= -1) badgeName = "Arena_Clueless";
                    else if (witnesses >= 5) badgeName = "Arena_Lucky";
                    else if (deaths >= 5) badgeName = "Arena_Target";
                    else if (kills == 0) badgeName = "Arena_Pacifist";
                    else if (i == 0) badgeName = "Arena_Winner";
                    else badgeName = "Arena_Bystander";
                }
                badgeRibbon[i].spriteName = badgeName;
                // The badge name serves both as the sprite name and as the catalog key for its
                // title.
                badgeTitle[i].text = CatalogManager.Self[badgeName];
            }
        }
    }

    public void onOkButton()
    {
        // Clicks within 0.8 interface-timer seconds of Start are ignored. clickedButton then
        // limits onOk to a single call even before Destroy takes effect.
        if (EvilTimer.interfaceTimer.time - startTime < buttonsDisabledTime) return;
        if (clickedButton) return;
        clickedButton = true;

        if (onOk != null)
        {
            onOk();
        }

        Destroy(this.gameObject);
    }


    /// <summary>
    /// for the editor
    /// </summary>
    public void autoSetupParts()
    {
		// Each array gets numberOfPlayers slots. Each slot is filled from the child PositionLine0,
		// PositionLine1 and so on, and that child must hold Face, KillsLabel, DeathsLabel,
		// Badge_BG and Badge_Label descendants.
		faceTextures = new UITexture[GameOptions.Self.numberOfPlayers];
		killsCounters = new UILabel[GameOptions.Self.numberOfPlayers];
		deathCounters = new UILabel[GameOptions.Self.numberOfPlayers];
		badgeRibbon = new UISprite[GameOptions.Self.numberOfPlayers];
		badgeTitle = new UILabel[GameOptions.Self.numberOfPlayers];
		playerPodiumLines = new GameObject[GameOptions.Self.numberOfPlayers];

		for (int i = 0; i < GameOptions.Self.numberOfPlayers; i++) {
			Transform line = this.transform.Find ("PositionLine" + i.ToString ());
			playerPodiumLines [i] = line.gameObject;
			faceTextures [i] = UtilityMethods.findChildByName ("Face", line.gameObject).GetComponent<UITexture> ();
			killsCounters [i] = UtilityMethods.findChildByName ("KillsLabel", line.gameObject).GetComponent<UILabel> ();
			deathCounters [i] = UtilityMethods.findChildByName ("DeathsLabel", line.gameObject).GetComponent<UILabel> ();
			badgeRibbon [i] = UtilityMethods.findChildByName ("Badge_BG", line.gameObject).GetComponent<UISprite> ();
			badgeTitle [i] = UtilityMethods.findChildByName ("Badge_Label", line.gameObject).GetComponent<UILabel> ();
		}
    }
}
