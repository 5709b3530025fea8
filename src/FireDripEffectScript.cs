/// <summary>
/// A script extension that puts the fire drip bubble over a character
/// </summary>
public class FireDripEffectScript : PerkScript
{

    /// <summary>
    /// A shared counter keeps the bubble on while any instance is alive.
    /// </summary>
    private void Start() {
        characterController.characterPrefab.fireDripCharEffect.counter++;
    }

    /// <summary>
    /// Must pair with the increment in Start.
    /// </summary>
    private void OnDestroy() {
        characterController.characterPrefab.fireDripCharEffect.counter--;
    }
}
