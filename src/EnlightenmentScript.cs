/// <summary>
/// A script extension that enlightens the character
/// </summary>
public class EnlightenmentScript : PerkScript
{
    
    /// <summary>
    /// Must pair with disabling the light in OnDestroy.
    /// </summary>
    private void Start() {
        characterController.characterPrefab.playerLight.enabled = true;
    }

    /// <summary>
    /// This turns the light off outright, even if another source enabled it.
    /// </summary>
    private void OnDestroy() {
        characterController.characterPrefab.playerLight.enabled = false;
    }
}
