/*
 * Runs a timed arena match between players. onInitGame gives each playing player a scoreboard
 * entry, whose counters are bumped by that player's controller events. update holds the match
 * until any button closes the loading screen, then respawns dead players, plays the countdown
 * barks, updates the timer label and flags timeout. playerDead credits kills, deaths and suicides,
 * re-ranks players and sets leadingPlayer, which update checks after timeout. arenaComplete pauses
 * play, shows a game-over screen for one second, then shows a results screen whose callback ends
 * the game.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

/**
 * 120 secondi
 */
public class ArenaGameplay : BelsalorGameplay {

	/// <summary>
	/// Per-player tally; score counts kills minus suicides, because beenKilled adds a death but
	/// takes no point.
	/// </summary>
	public class ArenaChracterScores {
		public GamePlayManager.PlayerEntity playerEntity;
		public int podiumPosition;

		public int crits;
		public int dodges;
		
		public int score;
		public int scoreKills;
		public int scoreDeaths;
		public int stuffEaten;

		/// <summary>
		/// Hooks the counters to the player's controller events, so eats, crits and dodges are
		/// counted without the arena calling them.
		/// </summary>
		public ArenaChracterScores(GamePlayManager.PlayerEntity _playerEntity) {
			playerEntity = _playerEntity;
			playerEntity.playerController.onEating += logEatenStuff;
			playerEntity.playerController.onCritical += logCritical;
			playerEntity.playerController.onDodge += logDodge;
		}

		void logEatenStuff(EatableBehaviour eb, DamageReceiver dr, ref DamageOutcome outcome) {
			stuffEaten++;
		}
		void logCritical(CharacterController targetOfEvent, DamageDealer.HitFlags damageFlags)
		{
			crits++;
		}

		void logDodge(CharacterController targetOfEvent, DamageDealer.HitFlags damageFlags)
		{
			dodges++;
		}

		public void beenKilled() {
			scoreDeaths++;
		}

		public void suicide() {
			score--;
			scoreDeaths++;
		}

		public void scoredKill() {
			score++;
			scoreKills++;
		}
	}

	float gameTime = 0;
	float startTime = 0;
	GameGui timerGui;
	bool timeout = false;
	bool suddenDeath = false;
	bool completed = false;

	Easing finalEasing;

    /// <summary>
    /// Filled in onInitGame with the activeGamePlayers keys; playerDead looks entries up by player
    /// number.
    /// </summary>
    Dictionary<int, ArenaChracterScores> podio;

	public ArenaGameplay(): base() {
		BelsalorGameplay._self = this;
		GameOptions.guiPerformanceMode = true;
		onQuitState = "PlayMenu";

		// Only sets timeout; the next update then ends the match if someone leads, or enters
		// sudden death.
		EvilConsole.registerCommand("suddendeath", delegate (string command, string param, string[] parArray) {
			if (ArenaGameplay.Self == null)
				return;
			
			timeout = true;

			EvilConsole.log("[00ff00]Done[-]");
		}, "Instantly sets arena to sudden death");
	}

	public static ArenaGameplay Self {
		get {
			return BelsalorGameplay._self as ArenaGameplay;
		}
	}

	public override bool isSaveOnPause() {
		return false;
	}

	public override int minPlayerNumber()
	{
		return 2;
	}

	/// <summary>
	/// Skips arena groups whose first level is editor-only outside the editor or hidden, then
	/// appends each owned DLC arena not already listed.
	/// </summary>
	public override string[] getLevelList () {
		List<string> arenaLevelList = new List<string> ();

		foreach (string arenaLevelName in GameLevelsManager.levelGroupsByType["Arena"]) {
			if (GameLevelsManager.levelGroups[arenaLevelName][0].editorOnly && ! Application.isEditor)
				continue;

			if (GameLevelsManager.levelGroups[arenaLevelName][0].hidden)
				continue;

			arenaLevelList.Add (arenaLevelName);
		}

		foreach (DLCManager.DLC d in DLCManager.Self.GetOwnedDlcs ()) {
			foreach (string arenaLevel in d.arenas)
				if (!arenaLevelList.Contains (arenaLevel))
					arenaLevelList.Add (arenaLevel);
		}

		return arenaLevelList.ToArray ();
	}

	/// <summary>
	/// Counts the countdown barks already played, from 0 to 3; onInitGame resets it.
	/// </summary>
	static int finalCountdownStep = 0;

	public override void update () {
		// While the loading screen waits, a press from the system player or any playing player
		// starts the match; the gameplay branch does not run on that frame.
		if (!GamePlayManager.loadingDelayed && GamePlayManager.loadingWaitingInput) {
			bool hasInputted = false;

			if (ReInput.players.SystemPlayer.GetAnyButton())
			{
				hasInputted = true;
			}
			else
			{
				foreach (GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers)
					if (player.playerRewiredInput.GetAnyButton())
						hasInputted = true;
			}

			if (hasInputted) {
				LoadingGui.Self.close();

				GamePlayManager.loadingWaitingInput = false;
				gameStarted = true;

				// startTime stays 0 until here, which keeps the timer block below idle.
				startTime = EvilTimer.gameplayTimer.time;
			}
		} else {
			// Once arenaComplete has run, respawns and the timer stop updating.
			if (completed)
				return;

			base.update ();

			if (gameStarted) {
				bool deadPlayerListCleaned = false;

				// The scan restarts after each removal because RemoveAt shifts indices; a player
				// whose respawn returns false stays queued and is retried next frame.
				while (!deadPlayerListCleaned) {
					deadPlayerListCleaned = true;

					for (int i=0; i<deadPlayers.Count; i++) {
						DeadPlayer deadPlayer = deadPlayers[i];
						if (EvilTimer.gameplayTimer.time > deadPlayer.deathTime + 0.5f) {
							if (deadPlayer.playerController.respawn(false, true)) {
								deadPlayers.RemoveAt (i);
								deadPlayerListCleaned = false;
								break;
							}
						}
					}
				}

				// On a tie the leader is null, so the match enters sudden death and ends on the
				// first update after playerDead gives one player a strict lead.
				if (timeout) {
					if (!leadingPlayer.HasValue) {
						if (!suddenDeath) {
							suddenDeath = true;

							Debug.Log("SUDDEN DEATH!");
						}
					}
					else {
						arenaComplete();
						deadPlayers.Clear();
					}
				}

				if (startTime > 0 && gameTime > 0) {
					// Remaining time is gameTime minus elapsed time. For example, 120 − 118.5 =
					// 1.5. Only one case runs per frame, so at 1.5 the first bark plays now and
					// the second on the next frame.
					float remainingTime = gameTime - (EvilTimer.gameplayTimer.time - startTime);

					switch (finalCountdownStep) {
						case 0:
							if (remainingTime < 3f) {
							EvilAudioManager.Self.PlaySFX("GLOBAL", "Bark", EvilAudioManager.LoopType.NoLoop);
								finalCountdownStep = 1;
							}
							break;
						case 1:
							if (remainingTime < 2f) {
							EvilAudioManager.Self.PlaySFX("GLOBAL", "Bark", EvilAudioManager.LoopType.NoLoop);
								finalCountdownStep = 2;
							}
							break;
						case 2:
							if (remainingTime < 1f) {
							EvilAudioManager.Self.PlaySFX("GLOBAL", "Bark", EvilAudioManager.LoopType.NoLoop);
								finalCountdownStep = 3;
							}
							break;
					}

					// For example, 75.4 shows as "1:15"; the clamp turns negative values into
					// "0:00".
					int seconds = Mathf.Max(0, Mathf.FloorToInt(remainingTime % 60));
					int minutes = Mathf.Max(0, Mathf.FloorToInt(remainingTime / 60));

					GameGui.Self.timerLabel.text = minutes.ToString() + ":" + seconds.ToString("00");

					// The timeout is acted on in the next update, since the timeout check runs
					// before this block.
					if (remainingTime <= 0) {
						timeout = true;
					}
				}
			}
		}
	}

	public override void playerDead (PlayerController killedPlayer, CharacterController trueDealer) {
		// A death with no dealer counts as a suicide.
		if (trueDealer == null) {
			podio[killedPlayer.playerNumber].suicide ();
		} else {
			if (trueDealer.characterType == CharacterController.CharacterType.Player) {
				if (killedPlayer == trueDealer) {
					podio[killedPlayer.playerNumber].suicide ();
				} else {
					podio[killedPlayer.playerNumber].beenKilled ();
					podio[((PlayerController) trueDealer).playerNumber].scoredKill ();
				}
			} else {
				// A non-player dealer credits the player who owns its prefab; with no player
				// owner, the death counts as a suicide.
				CharacterController owner = trueDealer.characterPrefab.myOwner;

				if (owner != null && owner is PlayerController) {
					podio[killedPlayer.playerNumber].beenKilled ();
					podio[((PlayerController) owner).playerNumber].scoredKill ();
				} else {
					podio[killedPlayer.playerNumber].suicide ();
				}
			}
		}

		// Queued so update respawns the player 0.5 seconds later.
		deadPlayers.Add (new DeadPlayer () { playerController = killedPlayer, deathTime = EvilTimer.gameplayTimer.time });

		//ArenaChracterScores
		List<KeyValuePair<int, int>> scoreList = new List<KeyValuePair<int, int>> ();

		foreach (KeyValuePair<int, ArenaChracterScores> pair in podio)
			scoreList.Add (new KeyValuePair<int, int> (pair.Key, pair.Value.score));

		// Sorts in descending order of score.
		scoreList.Sort(delegate (KeyValuePair<int, int> x, KeyValuePair<int, int> y) {
			return y.Value.CompareTo(x.Value);
		});

		// A leader is set only on a strict lead; a tie at the top clears it.
		if (scoreList [0].Value > scoreList [1].Value)
			leadingPlayer = scoreList [0].Key;
		else
			leadingPlayer = null;

		// Position 0 is first; tied players keep whatever order the sort produced.
		for (int i = 0; i < scoreList.Count; i++)
			podio [scoreList [i].Key].podiumPosition = i;

		if (GameGui.Self != null) {
			for (int i = 0; i < podio.Count; i++) {
				// Score slot i shows the entry whose key is i.
				GameGui.Self.setScore (i, podio [i].score);
			}
		}
	}

	public override void onPreInitGame()
	{
		base.onPreInitGame();
	}

	public override void onInitGame() {
		// Clears per-match state, because the same instance can run another match.
		suddenDeath = false;
		gameStarted = false;

		timerGui = GameGui.create ();

		gameTime = 120f;
        finalCountdownStep = 0;

        List<PlayerController> pcs = base.instantiatePlayerPrefabs (true);

        podio = new Dictionary<int, ArenaChracterScores>();

		foreach (KeyValuePair<int, GamePlayManager.PlayerEntity> playerEntity in GamePlayManager.Self.activeGamePlayers) {
			// Players who are not playing get no scoreboard entry.
			if (! playerEntity.Value.playerRewiredInput.isPlaying)
				continue;

            podio.Add (playerEntity.Key, new ArenaChracterScores (playerEntity.Value));
		}

		leadingPlayer = null;

		Easing.easeNextFrame("GameCamera", delegate (Easing es) {
			CameraController.Self.SetImmediatePosToTarget();// per prevenire il panning all'inizio;
		}, RenderTimerType.UnityUpdate);
		
		base.onInitGame();

		// The arena perk is applied only after base initialisation has run.
		foreach (PlayerController currentPlayerController in pcs)
			currentPlayerController.applyPerk ("arenaMode", currentPlayerController);

		PlayerProfileManager.Self.unlockAchievement ("PlayWithFriend");
	}

	void arenaComplete() {
		// The guard stops a second run, because gameStarted is cleared below.
		if (!gameStarted)
			return;
		
		completed = true;
		if (timerGui != null)
			timerGui.destroy ();

		gameStarted = false;
		GamePlayManager.gamePaused = true;

		SCMAchievementsManager._Self.registerArenaMatch ();

		// Re-keys the entries by podium position for the results screen.
		Dictionary<int, ArenaChracterScores> podioConPosizioni = new Dictionary<int, ArenaChracterScores>();
		foreach (KeyValuePair<int, ArenaChracterScores> ps in podio) {
			podioConPosizioni.Add (ps.Value.podiumPosition, ps.Value);
		}

		GameOptions.Self.caneOverScreen.SetActive(true);
		EvilAudioManager.Self.StopMusic();
		EvilAudioManager.Self.PlaySFX("GLOBAL", "caneOver", EvilAudioManager.LoopType.NoLoop);

		// A one-second float ease acts as a timer: it hides the game-over screen, then opens the
		// results screen.
		finalEasing = Easing.easeFloat (1f, 0f, 1f, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete (delegate(Easing es) {
			GameOptions.Self.caneOverScreen.SetActive(false);

			ArenaCompleteGui.create (podioConPosizioni, delegate () {
				// Removes the ease if it is still registered, before leaving for level selection.
				if (finalEasing != null)
					EasingManager.removeEasingImmediate (finalEasing);

				nextState = "SelectLevel";
				onEndGame();
			});
		});
	}
	
	public override void onEndGame()
	{
		// Hands the controllers back to the system player and resets the curtain before the base
		// teardown.
		GamePlayManager.Self.resetAllControllersToSystem();
		BlackCurtainManager.Self.reset();
		
		base.onEndGame();
	}
}
