/*
 * Toggles between dog and cane looks. Each swap flips isCane, shows one set of renderers and hides
 * the other, then applies or removes the "immovable" perk on the given character, plays a bark and
 * spawns a magic effect at this position.
 */
using UnityEngine;

public class DogCaneMode : MonoBehaviour
{
    public Renderer[] dogRends;
    public Renderer[] caneRends;

    public bool isCane;

    public void swap(CharacterController character)
    {
        // The renderers follow the new state, so they match isCane after every call, whatever
        // their starting setup.
        isCane = !isCane;
        for (var i = 0; i < dogRends.Length; i++)
        {
            dogRends[i].enabled = !isCane;
        }

        for (var i = 0; i < caneRends.Length; i++)
        {
            caneRends[i].enabled = isCane;
        }

        if (isCane)
        {
            character.applyPerk("immovable", character, true);
        }
        else
        {
            character.removePerk("immovable", character, false);
        }
        EvilAudioManager.Self.PlaySFX3D( "3DSOUND", "Bark", transform, EvilAudioManager.LoopType.NoLoop );
        SceneManager.Self.NewAddGamePrefab( "StaticObjects/Effects/MagicHappening", transform.position, Quaternion.identity );
    }
}
