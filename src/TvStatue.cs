/*
 * Makes an interactable statue that records its own save flag once. The first accepted INTERACT
 * message sets the flag, awards one point and switches to the inactive look; later ones only play
 * a cancel sound. Static helpers count or clear the flags across the whole fixed key list.
 */
using UnityEngine;

public class TvStatue : MonoBehaviour, IMessageReceiver
{
	public GameObject screenOn;

	public GameObject screenOff;

	public GameObject activeEffect;

	public ParticleSystem activeEffectparticle;

	public float interactionDelay;

	/// <summary>
	/// Gameplay time of the last accepted interaction. It starts at 0, so nothing is accepted until
	/// gameplay time exceeds interactionDelay.
	/// </summary>
	private float lastInteraction;

	private GameUnitConnector connector;

	private CharacterController controller;

	/// <summary>
	/// Save key for this statue, read in Start.
	/// </summary>
	private string variableName;

	public static string[] allTvStatuesVariables;

	public TvStatue()
	{
	}

	public static int obtainedStatues()
	{
		int i = 0;
		for (int j = 0; j < TvStatue.allTvStatuesVariables.Length; j++)
		{
			if (TorletraProfileSavegame.GetSavedBool(TvStatue.allTvStatuesVariables[j]))
			{
				i++;
			}
		}
		return i;
	}

	private void makeShrineInactive()
	{
		screenOff.SetActive(true);
		screenOn.SetActive(false);
		activeEffect.SetActive(false);
		// Stopping with StopEmitting and children included lets particles already emitted finish
		// instead of clearing them.
		activeEffectparticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
	}

	public void onMessageReceived(MDMessage message)
	{
		// Example: with a delay of 1 and the last acceptance at 10.0, a message at 10.5 is ignored
		// and one at 11.2 is accepted.
		if (message.messageType == "INTERACT" && EvilTimer.gameplayTimer.time - lastInteraction > interactionDelay)
		{
			lastInteraction = EvilTimer.gameplayTimer.time;
			if (!TorletraProfileSavegame.GetSavedBool(variableName))
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "OmgGuiOpen", EvilAudioManager.LoopType.NoLoop);
				TorletraProfileSavegame.addDogPointsFromKnowledge(1);
				TorletraProfileSavegame.SetSavedBool(variableName, true);
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/LevelUp", controller.myTransform.position, Quaternion.identity);
				makeShrineInactive();
				// The stat is recounted over all keys after this flag is written, so it includes
				// this statue.
				PlayerProfileManager.Self.setStat("tvStatuesUnlocks", TvStatue.obtainedStatues());
			}
			else
			{
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			}
		}
	}

	/// <summary>
	/// Writes false to every key in allTvStatuesVariables; statue visuals already in the scene are
	/// not touched.
	/// </summary>
	public static void resetObtainedStatuess()
	{
		for (int i = 0; i < TvStatue.allTvStatuesVariables.Length; i++)
		{
			TorletraProfileSavegame.SetSavedBool(TvStatue.allTvStatuesVariables[i], false);
		}
	}

	public void setID(int id)
	{
		// Relies on Start having set connector first.
		connector.gameUnit.setID(id);
	}

	public int getID()
	{
		return connector.gameUnit.getID();
	}

	private void Start()
	{
		// Start must run before messages arrive, since connector, controller and variableName are
		// all set here.
		connector = GetComponent<GameUnitConnector>();
		connector.messageReceivers.Add(this);
		controller = GetComponent<CharacterController>();
		// The key comes from the connector's indexed data; if it is already saved as true, the
		// statue starts inactive.
		variableName = connector[2][19].asString;
		if (TorletraProfileSavegame.GetSavedBool(variableName))
		{
			makeShrineInactive();
		}
	}

	static TvStatue()
	{
		// Fixed list of 20 keys used by obtainedStatues and resetObtainedStatuess.
		string[] array = new string[20];
		array[0] = "tvStatue_Academy";
		array[1] = "tvStatue_AcademyCrypt";
		array[2] = "tvStatue_HillsOverworldLeft";
		array[3] = "tvStatue_HillsOverworldRight";
		array[4] = "tvStatue_VolcanoOverworld";
		array[5] = "tvStatue_LavaBakery";
		array[6] = "tvStatue_LaserMonastery";
		array[7] = "tvStatue_AcademyDeepCrypt";
		array[8] = "tvStatue_Moon";
		array[9] = "tvStatue_HillsCave";
		array[10] = "tvStatue_VolcanoCave";
		array[11] = "tvStatue_FrozenCave";
		array[12] = "tvStatue_OceanCave";
		array[13] = "tvStatue_TutorialCave";
		array[14] = "tvStatue_InternetLudo";
		array[15] = "tvStatue_FrozenOverworld";
		array[16] = "tvStatue_HillsRandomDungeon";
		array[17] = "tvStatue_VolcanoRandomDungeon";
		array[18] = "tvStatue_CryptRandomDungeon";
		array[19] = "tvStatue_WpdElevator";
		TvStatue.allTvStatuesVariables = array;
	}
}
