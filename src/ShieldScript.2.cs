/*
 * Spawns a shield effect prefab on its character, keeps it following the character every frame,
 * and recycles it on destroy. Subclasses choose the prefab, the starting rotation and the
 * orientation in init, which Start calls before spawning.
 */
using UnityEngine;


public class ShieldScript : PerkScript {

    protected virtual void init() {
        startingRotation = GameOptions.quaternionFlipped;
        isVertical = true;
        shieldEffectName = "Character_Shield";
    }
    protected Quaternion startingRotation;
    private GameObject shield;

    private Vector3 positioning;
    protected Vector3 offset = Vector3.zero;
    protected string shieldEffectName;
    protected bool isVertical;
    private void Start() {
        init();
        shield = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + shieldEffectName, characterController.myTransform.position, startingRotation, null).gameObject;
        PerspectiveScaleFixer perspectiveFixer = shield.GetComponent<PerspectiveScaleFixer>();
        if (perspectiveFixer != null) {
            // Scale is 2 × sizeMultiplier on every axis; a multiplier of 1.5 gives 3.
            perspectiveFixer.changeOriginalScale(2f * characterController.characterPrefab.sizeMultiplier * Vector3.one);
        }
        // A vertical shield is lifted by half its current local y scale and moved 0.1 along z; a
        // flat one is only lifted 0.1.
        if (isVertical) {
            positioning = offset + new Vector3(0, shield.transform.localScale.y * 0.5f, 0.1f);
        } else {
            positioning = offset + new Vector3(0, 0.1f, 0);
        }
        shield.transform.position += positioning;
    }

    private void Update() {
        // Rebuilt from the character position each frame rather than accumulated, so the offset
        // fixed in Start stays constant.
        shield.transform.position = characterController.myTransform.position + positioning;
    }

    private void OnDestroy() {
        if (shield != null) {
            shield.GetComponent<EffectRecycler>().recycleMe();
        }
    }
}
