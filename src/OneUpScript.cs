/// <summary>
/// Adds one life on start, but only while ChallengeGameplay.Self exists.
/// </summary>
public class OneUpScript : PerkScript {
	private void Start () {
		if (ChallengeGameplay.Self != null) {
			ChallengeGameplay.lives++;
		}
    }
}
