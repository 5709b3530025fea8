/*
 * Block that either starts the credits scroller with music or stops both, depending on
 * EnableCredits. The scroller is given finished as its callback, and finished fires the Propagate
 * socket.
 */
using UnityEngine;

// blocco che avvia o ferma i titoli di coda
[System.Serializable]
public class LEBRollCredits : LEBlockGameUnitOwned {

	public LEBRollCredits() { }

	public override void setup() {
		addProperty("EnableCredits", LEBlockPropertyType.PTBool);
		addProperty("AllowSkip", LEBlockPropertyType.PTBool);
		addProperty("CustomMusic", LEBlockPropertyType.PTString);
		addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
	}

    public override bool onActivate() {
		readGameUnitOwnerFromMessage();

		if(getPropertyBool("EnableCredits")) {
			string custommusic = getPropertyString("CustomMusic");
			// With no custom music, ThemeOriginal plays with the second flag true. A custom track
			// plays with that flag false.
			if(custommusic.IsNullOrEmpty()) {
				EvilAudioManager.Self.PlayMusic("ThemeOriginal", true, true);
			}
			else {
				EvilAudioManager.Self.PlayMusic(custommusic, false, true);
				if(custommusic == "FinalCreditsMusic") {
					// Chains PostFinalCreditsMusic after FinalCreditsMusic through the music end
					// event. Every activation with that track adds one more handler.
					EvilAudioManager.Self.musicEndEvent += delegate() {
						EvilAudioManager.Self.PlayMusic("PostFinalCreditsMusic", true, false);
					};
				}
			}
			GameOptions.Self.creditsScroller.RollCredits(finished, getPropertyBool("AllowSkip"), true);
		}
		else {
			EvilAudioManager.Self.StopMusic();
			GameOptions.Self.creditsScroller.stopCredits();
		}
		return false;
	}

	private void finished(){
		propagate("Propagate");
	}

	public override string stringInfo() {
		return "Roll Game Credits";
	}

	public override void reset(bool reinitialize) {
	}
}
