/*
 * Block that pauses gameplay, fires OnStart and plays a video with a subtitle table. When the
 * player calls endVideo back, the block switches to the credits state or to a named level,
 * unpauses, and fires OnEnd.
 */
using UnityEngine;

// blocco che riproduce un video
[System.Serializable]
public class LEBPlayVideo : LEBlockGameUnitOwned {

	public LEBPlayVideo() { }

	public override void setup() {
		addProperty("VideoMaterialName", LEBlockPropertyType.PTString, string.Empty);
		addProperty("SubtitleTable", LEBlockPropertyType.PTCatalog, string.Empty);
		addProperty("NextSceneName", LEBlockPropertyType.PTString, string.Empty);
		addProperty("GoToMain", LEBlockPropertyType.PTBool, false);

		addSocket("OnStart", LESocketType.Multiple, null, LESocketMode.Out);
		addSocket("OnEnd", LESocketType.Multiple, null, LESocketMode.Out);
	}

    public override bool onActivate() {
		readGameUnitOwnerFromMessage();

		GamePlayManager.gamePaused = true;
		propagate("OnStart");

		// endVideo is passed as the completion callback, so the rest of the sequence runs only
		// when the player invokes it. The value 1.2f is forwarded unchanged.
		TorletraVideoPlayer.Self.playVideo(getPropertyString("VideoMaterialName"), getPropertyCatalog("SubtitleTable"), endVideo, 1.2f);

		return false;
	}

	private void endVideo(){
		string nextlevel = this.getPropertyString("NextSceneName");

		// GoToMain wins over NextSceneName. With neither set, the game state stays where it is and
		// only the pause flag and OnEnd change.
		if(this.getPropertyBool("GoToMain")) {
			DaldaDexManager.Self.gameStates.changeToState("Credits");
		}
		else if (!nextlevel.IsNullOrEmpty()) {
			State_Game.gameplay.level = nextlevel;
			DaldaDexManager.Self.gameStates.changeToState("Game");
		}
		GamePlayManager.gamePaused = false;

		propagate("OnEnd");
	}

	public override string stringInfo() {
		return "PlayStoryVideo";
	}

	public override void reset(bool reinitialize) {
	}
}
