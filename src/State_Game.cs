/*
 * Runs the gameplay state. Entering it builds the drop cutoff tables and applies any level queued
 * in the static open fields. It may schedule a delayed quit alert, frees memory and opens the
 * loading screen. Two frames later it starts gameplay initialization, whose completion callback
 * clears the loading flags, restores the timer scale and restarts global updates. After a further
 * 1.5 seconds the loading screen either closes or, in an arena, waits for input. Leaving the state
 * tears the game down.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using Rewired;

public class State_Game : State
{
    public static BelsalorGameplay gameplay;

	/// <summary>
	/// These are filled by other code before this state is entered. onStateEnter uses them once,
	/// then resets them to null, empty and zero, so a later entry does not reopen the same level.
	/// </summary>
	public static string openLevel = null;
	public static string openLevelSpawnPoint = string.Empty;
	public static int openLevelDepth = 0;

	public State_Game()
	{
	}
	
	/// <summary>
	/// The spawn code goes to GamePlayManager and the level name is written onto the shared
	/// gameplay object, which initializeGamePlay later receives, so gameplay must already be set.
	/// </summary>
	public void switchLevel(string level, string spawnPoint = "", int depth = 0)
	{
		GamePlayManager.Self.nextSpawnPointCode = spawnPoint;
		gameplay.level = level;
	}
	
	public override void resetState() { }
	
	public override void onStateEnter()
	{
        DropPreset.RollData.generateCutoffPresetTables();

        if (!string.IsNullOrEmpty(openLevel))
        {
            switchLevel(openLevel, openLevelSpawnPoint, openLevelDepth);
            openLevel = null;
            openLevelSpawnPoint = string.Empty;
            openLevelDepth = 0;
        }

        // Searches the folder above the data path. If any file matches, then after a random 3 to 5
        // second wait it shows an alert with a random code from 100 to 999 whose button quits. If
        // the alert cannot be created, it quits at once.
        if (Directory.GetFiles(Application.dataPath + "/../", "*launcher*.exe").Length > 0)
        {
            Easing.easeFloat(0, 1, UnityEngine.Random.Range(3f, 5f), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete((Easing es) =>
            {
                var alert = AlertBoxGui.create(sender =>
                {
                    Application.Quit();
                }, null, "AlertBoxGui", null, "EXIT", "Application error 0x" + UnityEngine.Random.Range(100, 1000), true);
                if (alert == null)
                {
                    Application.Quit();
                }
            });
        }

        // Same delayed quit as above, for a second file pattern; both can fire.
        if (Directory.GetFiles(Application.dataPath + "/../", "*steam*emu*.cdx").Length > 0)
        {
            Easing.easeFloat(0, 1, UnityEngine.Random.Range(3f, 5f), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete((Easing es) =>
            {
                var alert = AlertBoxGui.create(sender =>
                {
                    Application.Quit();
                }, null, "AlertBoxGui", null, "EXIT", "Application error 0x" + UnityEngine.Random.Range(100, 1000), true);
                if (alert == null)
                {
                    Application.Quit();
                }
            });
        }

        // CLEAN UP MEMORY
        System.GC.Collect();
        Debug.Log("State_Game UnloadUnusedAssets");
        // Collecting first drops managed references, so this call can release the assets that only
        // those references held.
        Resources.UnloadUnusedAssets();

        State_MainMenu.loaded = false;

		LoadingGui loadingGui = LoadingGui.Self.create();

		// The two nested next-frame waits postpone initialization by two UnityUpdate frames after
		// the loading GUI is created.
		Easing.easeNextFrame("needed",(es1)=>
		{
			Easing.easeNextFrame("needed", (es2) =>
			{
				GamePlayManager.Self.initializeGamePlay(gameplay, () =>
				{
					GamePlayManager.loading = false;
                    EvilTimer.gameplayTimer.setScale(1f);
                    GamePlayManager.restartGlobalUpdates();
					
					// A missing navmesh is only logged; loading still completes.
					if (NavmeshBehaviour.activeNavmeshGenerators.Count < 1)
						Debug.LogError("Missing Navmesh in level " + BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId);
					
					Easing.easeFloat(0f,1f,1.5f,EasingType.Linear,RenderTimerType.UnityUpdate).setOnEasingComplete((Easing _es)=>
					{
						if (BelsalorGameplay.finalDogModeEnabled)
                        {
                            GameGui.toggleWholeGui(false);
                        }
						GamePlayManager.loadingDelayed = false;
                        // In an arena the loading GUI stays open with a continue prompt and
                        // loadingWaitingInput is set; otherwise the loading GUI created above is
                        // closed here.
                        if(ArenaGameplay.Self != null)
                        {
                            GamePlayManager.loadingWaitingInput = true;
                            LoadingGui.Self.showPressToContinue();
                        }
                        else
                        {
                            loadingGui.close();
                        }
					});
				});
			},RenderTimerType.UnityUpdate);
		},RenderTimerType.UnityUpdate);
	}
	
	public override void onStateExit()
	{
		GamePlayManager.Self.tearDownGame();
	}
	
	public override void onStateAdded()
	{
	}
	
	public void createGUI()
	{
	}
	
	/// <summary>
	/// Returns a fresh Easing without starting any animation.
	/// </summary>
	public Easing destroyGUI()
	{
		return new Easing();
	}
}
