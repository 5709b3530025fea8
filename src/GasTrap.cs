/*
 * Spawns a poison gas zone when the trap fires and passes it this trap's controller.
 */
using UnityEngine;

public class GasTrap : GroundTrap {


    protected override void _activateTrap()
    {
        // Placed one unit above the trap, laid flat, with a random spin so zones from repeated
        // triggers don't all face the same way.
        GameObject trapDecal = SceneManager.Self.NewAddGamePrefab(
            "StaticObjects/CombatPrefabs/PoisonGasZone",
            transform.position + new Vector3(0, 1, 0),
            Quaternion.Euler(90, 0, Random.Range(0, 360)),
            null).gameObject;

        trapDecal.GetComponent<StandardZoneDecal>().setupDecal(trapController);
    }
}
