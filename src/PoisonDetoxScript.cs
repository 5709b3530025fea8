/// <summary>
/// On start, removes the poisoned perk from its own character.
/// </summary>
public class PoisonDetoxScript : PerkScript {

    private void Start() {
		characterController.removePerk("poisoned", characterController, true);
    }

	private void OnDestroy() {
	}
}
