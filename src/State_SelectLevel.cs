/*
 * Level selection state that lists the current gameplay's levels. When a level is chosen, it sets
 * the level on the gameplay and routes through character selection into Game. It also registers a
 * console command that switches the gameplay's network mode between server, client and none.
 */
using System;
using UnityEngine;

public class State_SelectLevel : MenuState
{
	public State_SelectLevel()
	{
	}

	public override void back_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		goToState("PlayMenu");
	}

	public override void resetState()
	{
		changingState = true;
	}

	public override void onStateEnter()
	{
		EvilAudioManager.Self.setListeningCamera(Camera.main);
		State_MainMenu.playThemeMusic();
		changingState = false;
		this.createGUI();
		// The command is registered on every entry; any other parameter leaves the mode unchanged.
		EvilConsole.registerCommand("gameplay", new EvilConsole.Command.CommandDelegate(delegate(string command, string param, string[] parArray)
		{
			string mode = param;
			if (mode == "server")
			{
				State_Game.gameplay.networkMode = NetworkGame.Mode.server;
			}
			else if (mode == "client")
			{
				State_Game.gameplay.networkMode = NetworkGame.Mode.client;
			}
			else if (mode == "none")
			{
				State_Game.gameplay.networkMode = NetworkGame.Mode.none;
			}
		}), "gameplay [server|client|none]", null);
	}

	public override void onStateExit()
	{
		this.destroyGUI();
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
		BackgroundGui.open();
		string[] levelList = State_Game.gameplay.getLevelList();
		this.selectionPrefab = SelectLevelGui.create(levelList, delegate(string level)
		{
			this.startGame(level);
		});
	}

	public void startGame(string level)
	{
		if (changingState)
		{
			return;
		}
		// Tells the selector a state change is under way before the shared flag is set.
		this.selectionPrefab.selector.menuStateIsChanging = true;
		changingState = true;
		// An arena gameplay is created only when none exists, resetting the map start node and the
		// minimum player count as the play menu does.
		if (ArenaGameplay.Self == null)
		{
			State_Game.gameplay = new ArenaGameplay();
			State_WorldMap.startingNode = string.Empty;
			State_SelectCharacter.minimumPlayersInMode = State_Game.gameplay.minPlayerNumber();
		}
		State_Game.gameplay.level = level;
		State_SelectCharacter.nextState = "Game";
		goToState("SelectCharacter");
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
		UnityEngine.Object.Destroy(this.selectionPrefab.gameObject);
	}

	private void destroyGUI()
	{
	}

	private SelectLevelGui selectionPrefab;
}
