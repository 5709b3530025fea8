
/// <summary>
/// A script extension that checks if too many diet perks are applied to the character
/// </summary>
public class EatingDietEffectScript : PerkScript
{

    /// <summary>
    /// These are the perks counted by checkDiet; all of them are removed once too many are active.
    /// </summary>
    private static string[] dietPerks = {"eatingCulture", "eatingFibers", "eatingAir", "eatingSugar", "eatingProteins", "eatingVitamins"};
    /// <summary>
    /// More than two diet perks at once triggers the purge.
    /// </summary>
    private static int maxDietBuffs = 2;

    private static void checkDiet(CharacterController characterController) {
        var numOfDietBuffs = 0;
        for (int i = 0; i < dietPerks.Length; i++) {
            if (characterController.connector.gameUnit.hasPerk(dietPerks[i])) {
                numOfDietBuffs++;
            }

            // The check runs inside the loop, so the purge happens as soon as a third perk is
            // found, and the break then ends the counting.
            if (numOfDietBuffs > maxDietBuffs) {
                for (int j = 0; j < dietPerks.Length; j++) {
                    characterController.removePerk(dietPerks[j],characterController);
                }

                characterController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["burp"], characterController.characterPrefab.flyingNumbers, characterController, 2f);
                break;
            }
        }
        
    }
    
    private void Start() {
        checkDiet(characterController);
        // One-shot: the script removes itself right after the check.
        characterController.removePerkScript(this);
    }
    
}
