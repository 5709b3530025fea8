/// <summary>
/// A script extension that shows the ego boost effect on the character
/// </summary>
public class EgoBoostEffectScript : PerkScript
{
    /// <summary>
    /// A shared counter lets stacked instances keep the effect on until the last one ends.
    /// </summary>
    private void Start() {
        characterController.characterPrefab.egoBoostCharEffect.counter++;
    }

    /// <summary>
    /// Must pair with the increment in Start, or the effect stays on.
    /// </summary>
    private void OnDestroy() {
        characterController.characterPrefab.egoBoostCharEffect.counter--;
    }
}
