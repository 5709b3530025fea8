/*
 * Lets the logic engine fire, stop or ready a ground trap, each call answering "done" at once.
 * Firing spawns a flame zone one unit above the trap and hands it the trap controller. Readying
 * spawns a warning effect 0.1 units above the trap.
 */
using UnityEngine;
using Rewired.Utils;

[LogicEngineClass]
public class FirePitTrap : GroundTrap {
    public string fireZone = "StaticObjects/CombatPrefabs/FlamesZone";
    public string fireWarning = "StaticObjects/Effects/FiretrapWarning";

    [LogicEngineMethod(null, new string[] { "done" })]
    public void fireTrap(LEBCallMethod.MessageCallback callback) {
        this.activateTrap();
        callback("done", null);
    }

    [LogicEngineMethod(null, new string[] { "done" })]
    public void stopTrap(LEBCallMethod.MessageCallback callback) {
        this.resetTrap();
        callback("done", null);
    }

    [LogicEngineMethod(null, new string[] { "done" })]
    public void readyTrap(LEBCallMethod.MessageCallback callback) {
        // The call has no arguments, so it runs the parameterless readyTrap overload, not this
        // method again.
        this.readyTrap();
        callback("done", null);
    }

    protected override void _activateTrap() {
        GameObject decalObj = SceneManager.Self.NewAddGamePrefab(fireZone, transform.position + new Vector3(0f, 1f, 0f),
            Quaternion.Euler(90f, 0f, 0f)).gameObject;
        // The zone decal is given the trap's controller.
        decalObj.GetComponent<StandardZoneDecal>().setupDecal(trapController);
    }

    protected override void _readyTrap() {
        SceneManager.Self.NewAddGamePrefab(fireWarning, transform.position  + new Vector3(0f, 0.1f, 0f), Quaternion.identity);
    }
}
