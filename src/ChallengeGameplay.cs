/*
 * Runs the challenge game mode on top of BelsalorGameplay, using a pool of lives stored in the
 * profile savegame rather than on the object. onInitGame builds the GUI, spawns the players, sets
 * gameStarted and registers an addLives console command. update does nothing until gameStarted is
 * set: each frame it picks a leading player, respawns dead players while lives remain, and ends
 * the run when everyone is dead with no lives left. challengeComplete clears gameStarted, so any
 * later call returns at once. On failure it shows a delayed menu; on success it moves straight on
 * to the next level, depth or world map.
 */
using Rewired;
using UnityEngine;

public class ChallengeGameplay : BelsalorGameplay
{
	private bool successfullyCompleted;

	public int challengeEarnedBiscuits;

	/// <summary>
	/// True only when the difficulty starts with exactly 100 lives; in that case the lives setter
	/// ignores the value it is given.
	/// </summary>
	public static bool endlessLives
	{
		get
		{
			return GameDifficulty.currentDifficulty.startingLivesAmount == 100;
		}
	}

	public static int lives
	{
		get
		{
			return TorletraProfileSavegame.getCurrentChallengeLives();
		}
		// With endless lives the stored value is always 99. Otherwise it is clamped to 0..99 and
		// the GUI is flagged to redraw, so lives = 120 stores 99 and lives = -3 stores 0.
		set
		{
			int maxValue;
			if (endlessLives)
			{
				maxValue = 99;
			}
			else
			{
				GameGui.livesDirtyFlag = true;
				maxValue = Mathf.Clamp(value, 0, 99);
			}
			TorletraProfileSavegame.setCurrentChallengeLives(maxValue);
		}
	}

	/// <summary>
	/// The 'as' cast yields null when the active gameplay is some other BelsalorGameplay subclass.
	/// </summary>
	public static ChallengeGameplay Self
	{
		get
		{
			return _self as ChallengeGameplay;
		}
	}

	public ChallengeGameplay()
	{
		// Registers this instance as the shared _self that Self and update read.
		_self = this;
		GameOptions.guiPerformanceMode = true;
	}

	public override int minPlayerNumber()
	{
		return 1;
	}

	public override string[] getLevelList()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		System.Collections.Generic.List<string>.Enumerator enumerator = GameLevelsManager.levelGroupsByType["Challenge"].GetEnumerator();
		while (enumerator.MoveNext())
		{
			string current = enumerator.Current;
			// Each group is judged by its first level entry: it is skipped if it is editor-only
			// and the game is not running in the editor, or if it is hidden.
			if (!(GameLevelsManager.levelGroups[current][0].editorOnly && !Application.isEditor))
			{
				if (!GameLevelsManager.levelGroups[current][0].hidden)
				{
					list.Add(current);
				}
			}
		}
		return list.ToArray();
	}

	public override void update()
	{
		base.update();
		if (!(_self == null))
		{
			int? nullable;
			if (gameStarted)
			{
				// Recomputed every frame: the first playing, living player with a transform, in
				// dictionary order, becomes the leader. lastLeaderPosition keeps its old value
				// when no player qualifies.
				leadingPlayer = null;
				System.Collections.Generic.Dictionary<int, GamePlayManager.PlayerEntity>.Enumerator enumerator = GamePlayManager.Self.activeGamePlayers.GetEnumerator();
				while (true)
				{
					if (!enumerator.MoveNext())
					{
						break;
					}
					System.Collections.Generic.KeyValuePair<int, GamePlayManager.PlayerEntity> current = enumerator.Current;
					if (!current.Value.playerRewiredInput.isPlaying)
					{
						continue;
					}
					nullable = leadingPlayer;
					if (!nullable.HasValue && !current.Value.playerController.isDead())
					{
						if (!(current.Value.playerController.myTransform == null))
						{
							leadingPlayer = current.Key;
							lastLeaderPosition = current.Value.playerController.myTransform.position;
						}
					}
				}
				// Game over needs every player in deadPlayers, no lives left and a finite life
				// pool.
				if (deadPlayers.Count == BelsalorGameplay.Self.getPlayersNumber() && lives <= 0 && !endlessLives)
				{
					challengeComplete(false);
					deadPlayers.Clear();
					lives = 0;
				}
				else
				{
					// After each successful respawn, RemoveAt shifts the later indices, so the
					// scan restarts from index 0. A player is eligible only after more than 0.5 s
					// of gameplay time dead, and each respawn costs one life. Example: lives 1 and
					// two eligible dead players; the first respawns, lives drops to 0, and the
					// rescan leaves the second dead. A failed respawn keeps the player in the list
					// for a retry on the next frame.
					bool flag = false;
					while (!flag)
					{
						flag = true;
						int num = 0;
						while (true)
						{
							if (num >= deadPlayers.Count)
							{
								break;
							}
							BelsalorGameplay.DeadPlayer deadPlayer = deadPlayers[num];
							if (lives > 0 && !(EvilTimer.gameplayTimer.time <= deadPlayer.deathTime + 0.5f))
							{
								if (deadPlayer.playerController.respawn(true, false))
								{
									deadPlayers.RemoveAt(num);
									lives--;
									flag = false;
									break;
								}
							}
							num++;
						}
					}
				}
			}
		}
	}

	public override void playerDead(PlayerController player, CharacterController trueDealer)
	{
		// Only records the death time; the respawn delay and the life cost are applied later in
		// update.
		BelsalorGameplay.DeadPlayer item = new BelsalorGameplay.DeadPlayer
		{
			playerController = player,
			deathTime = EvilTimer.gameplayTimer.time
		};
		deadPlayers.Add(item);
	}

	public override void onPreInitGame()
	{
		base.onPreInitGame();
	}

	public override void onInitGame()
	{
		GameGui.create();
		// Spawning more than one player prefab unlocks the co-op achievement.
		if (instantiatePlayerPrefabs(false).Count > 1)
		{
			PlayerProfileManager.Self.unlockAchievement("PlayWithFriend");
		}
		// Snaps the camera on the next frame, after the players spawned above exist.
		Easing.easeNextFrame("GameCamera", delegate(Easing es)
		{
			CameraController.Self.SetImmediatePosToTarget();
		}, RenderTimerType.UnityUpdate);
		gameStarted = true;
		// parArray[1] holds the amount. The amount goes through the lives setter, so the result is
		// clamped to 0..99, and a negative number removes lives.
		EvilConsole.registerCommand("addLives", delegate(string command, string param, string[] parArray)
		{
			if (parArray.Length < 2)
			{
				EvilConsole.log("[ff0000]Specify a number[-]");
			}
			else if (GamePlayManager.Self.getGameplay() is ArenaGameplay)
			{
				EvilConsole.log("[ff0000]Invalid command in Arena mode[-]");
			}
			else
			{
				int num = int.Parse(parArray[1]);
				lives += num;
				EvilConsole.log("[00ff00]" + num + " lives added[-]");
			}
		}, "Adds Lives", null);
		// Called after gameStarted is already true.
		base.onInitGame();
	}

	public void challengeComplete(bool status, string nextLevel = "", string nextSpawnCode = "", int depth = 0)
	{
		if (!gameStarted)
		{
			return;
		}
		successfullyCompleted = status;
		GameGui.Self.destroy();
		gameStarted = false;
		// When demo time has expired, this goes straight to the world map and skips both result
		// paths.
		if (GameOptions.Self.demoModeTimeExpired)
		{
			gotoWorldMap(true, "St_Academy");
			return;
		}
		float delay = 1f;
		// Failure path: after a one-second linear ease, gameplay is paused and a result menu opens
		// with three choices. The first goes to the world map, the second continues with the same
		// routing as success, and the third resets the challenge lives, rewinds to level 0 and
		// restarts through onEndGame. Each choice destroys the menu only after menuAppearTime, so
		// it stays visible during the transition.
		if (!successfullyCompleted)
		{
			Easing.easeFloat(0f, 1f, delay, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate
			{
				GamePlayManager.gamePaused = true;
				// Declared before create so that the three callbacks can capture the instance that
				// create returns.
				ChallengeCompleteGui ccg = null;
				ccg = ChallengeCompleteGui.create(delegate
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm");
					gotoWorldMap(false, "St_Academy");
					Easing.easeFloat(0f, 1f, GameOptions.Self.menuAppearTime, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate
					{
						ccg.destroy();
					});
				}, delegate
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm");
					if (!StringExt.IsNullOrEmpty(nextLevel))
					{
						gotoLevel(nextLevel, nextSpawnCode, depth);
					}
					else if (activeLevel.levelNumber + 1 < activeLevel.levelConfiguration.levelsCount)
					{
						gotoDepth(activeLevel.levelNumber + 1);
					}
					else
					{
						gotoWorldMap(false, "St_Academy");
					}
					Easing.easeFloat(0f, 1f, GameOptions.Self.menuAppearTime, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate
					{
						ccg.destroy();
					});
				}, delegate
				{
					EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm");
					TorletraProfileSavegame.resetCurrentChallengeLives(true);
					activeLevel.levelNumber = 0;
					nextState = "Game";
					onEndGame();
					Easing.easeFloat(0f, 1f, GameOptions.Self.menuAppearTime, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate
					{
						ccg.destroy();
					});
				}, activeLevel.levelNumber + 1, activeLevel.levelConfiguration.levelsCount, status);
			});
			return;
		}
		// Only clearing the final level unlocks the group. For example, levelNumber 4 with
		// levelsCount 5 unlocks it.
		if (activeLevel.levelNumber + 1 == activeLevel.levelConfiguration.levelsCount)
		{
			TorletraProfileSavegame.unlockLevel(activeLevel.levelConfiguration.levelGroup);
		}
		// An explicit nextLevel wins. Otherwise levelNumber 2 of 5 goes to depth 3, and the last
		// level returns to the world map.
		if (!StringExt.IsNullOrEmpty(nextLevel))
		{
			gotoLevel(nextLevel, nextSpawnCode, depth);
		}
		else if (activeLevel.levelNumber + 1 < activeLevel.levelConfiguration.levelsCount)
		{
			gotoDepth(activeLevel.levelNumber + 1);
		}
		else
		{
			gotoWorldMap(false, "St_Academy");
		}
	}

	public override void onEndGame()
	{
		// Adds this level's biscuits to the challenge total before the base teardown runs.
		challengeEarnedBiscuits += GamePlayManager.Self.levelEarnedBiscuits;
		base.onEndGame();
	}

	public override string getMapPosition()
	{
		return TorletraProfileSavegame.getChallengePosition();
	}

	public override GameUnitEditorSavedata getPlayerFromSavegame(string character)
	{
		GameUnitEditorSavedata challengePlayerSavedata = TorletraProfileSavegame.getChallengePlayerSavedata(character);
		return challengePlayerSavedata;
	}

	public override System.Collections.Generic.Dictionary<string, GameUnitEditorSavedata> getAllPlayersSavedataCopy()
	{
		return TorletraProfileSavegame.getAllChallengePlayersSavedataCopy();
	}

	public override void setMapPosition(string position)
	{
		TorletraProfileSavegame.setChallengePosition(position);
	}

	public override void saveGameStatus()
	{
		// When saving is blocked, nothing is written. Otherwise the shared inventory, the stashes
		// and each playing player's game unit that still has a controller are saved.
		if (!GameOptions.blockCharactersSavingMode)
		{
			TorletraProfileSavegame.saveSharedGameUnit(sharedInventory);
			TorletraProfileSavegame.saveSharedStashGameUnits(sharedStashInventories);
			System.Collections.Generic.List<GamePlayManager.PlayerEntity>.Enumerator enumerator = GamePlayManager.Self.playingPlayers.GetEnumerator();
			while (enumerator.MoveNext())
			{
				GamePlayManager.PlayerEntity current = enumerator.Current;
				if (!(current.playerController == null))
				{
					TorletraProfileSavegame.saveChallengePlayerSavedata(current.playerController.connector.gameUnit);
				}
			}
		}
	}
}
