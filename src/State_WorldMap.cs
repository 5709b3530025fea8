/*
 * World map state that either forwards straight into a level queued in its static openLevel fields
 * or builds the map GUI and places it on a starting node. Map callbacks, per-player input and the
 * in-game menu all lead to startGame, selectTeam or back, and each of these is guarded by
 * changingState. In the map branch, changingState is cleared only when the black curtain finishes
 * opening.
 */
using UnityEngine;

public class State_WorldMap : MenuState
{
	public State_WorldMap()
	{
	}

	public override void update()
	{
		// All input is ignored once the demo time has expired.
		if (GameOptions.Self.demoModeTimeExpired)
		{
			return;
		}
		// For each playing player, Open Menu opens the in-game menu, whose first callback leaves
		// to PlayMenu, and stops the loop. Menu Auxiliary, while no in-game menu exists, goes to
		// team selection.
		foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
		{
			if (!changingState && playerEntity.playerRewiredInput.GetButtonDown("Open Menu"))
			{
				IngameMenuGui.create(delegate
				{
					if (GameGui.Self != null)
					{
						GameGui.Self.destroy();
					}
					this.back("PlayMenu");
				}, delegate
				{
					if (GameGui.Self != null)
					{
						GameGui.Self.destroy();
					}
				}, true, playerEntity, null);
				break;
			}
			if (IngameMenuGui.Self == null && playerEntity.playerRewiredInput.GetButtonDown("Menu Auxiliary"))
			{
				this.selectTeam();
			}
		}
	}

	private void selectTeam()
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
		// Character selection returns to the map when done and to PlayMenu on cancel.
		State_SelectCharacter.minimumPlayersInMode = State_Game.gameplay.minPlayerNumber();
		State_SelectCharacter.nextState = "WorldMap";
		State_SelectCharacter.onBackState = "PlayMenu";
		GamePlayManager.Self.resetAllControllersToSystem();
		goToState("SelectCharacter");
	}

	public void back(string state = "PlayMenu")
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		GamePlayManager.Self.resetAllControllersToSystem();
		goToState(state);
	}

	public void startGame(string level, string spawnPoint = "")
	{
		if (changingState)
		{
			return;
		}
		string levelType = string.Empty;
		// A level whose configuration cannot be read stops the start silently, before any state is
		// changed.
		try
		{
			levelType = GameLevelsManager.getLevelConfiguration(level, 0).levelType;
		}
		catch
		{
			return;
		}
		EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
		GamePlayManager.Self.nextSpawnPointCode = spawnPoint;
		// Only the Challenge and Arena types replace the gameplay; other types keep the existing
		// gameplay and still start it.
		switch (levelType)
		{
		case "Challenge":
			State_Game.gameplay = new ChallengeGameplay();
			break;
		case "Arena":
			State_Game.gameplay = new ArenaGameplay();
			break;
		}
		changingState = true;
		State_Game.gameplay.level = level;
		goToState("Game");
	}

	public override void resetState()
	{
		changingState = true;
	}

	public override void onStateEnter()
	{
		GameOptions.blockCharactersSavingMode = false;
		if (!string.IsNullOrEmpty(State_WorldMap.openLevel))
		{
			// changingState is cleared first so startGame's guard does not reject the queued
			// level. The depth is then written onto the chosen gameplay's active level, and the
			// queued fields are reset so the next entry shows the map.
			changingState = false;
			this.startGame(State_WorldMap.openLevel, State_WorldMap.openLevelSpawnPoint);
			if (State_Game.gameplay != null)
			{
				State_Game.gameplay.activeLevel.levelNumber = State_WorldMap.openLevelDepth;
			}
			State_WorldMap.openLevel = null;
			State_WorldMap.openLevelSpawnPoint = string.Empty;
			State_WorldMap.openLevelDepth = 0;
		}
		else
		{
			Resources.UnloadUnusedAssets();
			this.createGUI();
			BlackCurtainManager.Self.setCurtainImmediate(true);
			BlackCurtainManager.Self.toggleCurtain(false, 0.35f, delegate()
			{
				changingState = false;
			});
			EvilAudioManager.Self.setListeningCamera(Camera.main);
			EvilAudioManager.Self.PlayMusic("ShopMusic", true, false);
			TorletraProfileSavegame.resetCurrentChallengeLives(false);
		}
	}

	public override void onStateExit()
	{
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
		State_WorldMap.prefab = "FinalVersion2";
		this.mapPrefab = WorldMapGui.create(delegate(string level, string spawnCode)
		{
			// A map pick without a spawn code uses HorsePortal.
			this.startGame(level, (spawnCode == null) ? "HorsePortal" : spawnCode);
		}, delegate()
		{
			this.selectTeam();
		}, delegate()
		{
			this.back("MainMenu");
		}, State_WorldMap.prefab);
		// An empty startingNode is replaced by the gameplay's saved map position, but only if a
		// WorldMapNode with that id exists under the map.
		if (State_WorldMap.startingNode == string.Empty)
		{
			State_WorldMap.startingNode = State_Game.gameplay.getMapPosition();
			bool nodeFound = false;
			foreach (WorldMapNode worldMapNode in this.mapPrefab.transform.GetComponentsInChildren<WorldMapNode>())
			{
				if (worldMapNode.id == State_WorldMap.startingNode)
				{
					nodeFound = true;
					break;
				}
			}
			if (!nodeFound)
			{
				State_WorldMap.startingNode = string.Empty;
			}
		}
		// A node id that getNode cannot find falls back to the "*" node, which is not marked
		// selected. In either case the id is saved back to the gameplay and startingNode is
		// cleared.
		if (!State_WorldMap.startingNode.IsNullOrEmpty())
		{
			this.mapPrefab.currentNode = this.mapPrefab.getNode(State_WorldMap.startingNode);
			if (this.mapPrefab.currentNode != null)
			{
				this.mapPrefab.currentNode.selected = true;
			}
			else
			{
				this.mapPrefab.currentNode = this.mapPrefab.getNode("*");
			}
			State_Game.gameplay.setMapPosition(State_WorldMap.startingNode);
			State_WorldMap.startingNode = string.Empty;
		}
	}

	protected override void changeStateEnd()
	{
		if (this.mapPrefab != null)
		{
			this.mapPrefab.destroy();
		}
	}

	private WorldMapGui mapPrefab;

	public static string openLevel = null;

	public static string openLevelSpawnPoint = string.Empty;

	public static int openLevelDepth;

	public static string prefab = string.Empty;

	public static string startingNode = string.Empty;
}
