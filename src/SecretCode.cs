/*
 * Watches every Rewired player's menu input for an eight-step direction combo. Once the combo is
 * entered, it marks the code active, plays a feedback sound, runs the onEnabled delegate and
 * disables itself. Each instance registers in the static codes dictionary under its id during
 * Awake, unless cheat activation is off in the game options, in which case it disables itself
 * without registering. One cursor is shared by all players, so any player can advance it, and a
 * wrong press partway through resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class SecretCode : MonoBehaviour {
    public delegate void OnEnabled();

    public bool status { get; private set; }

    public static Dictionary<string, SecretCode> codes = new Dictionary<string, SecretCode>();

    public string id;
    public bool optionsMenuOnly;
    public OnEnabled onEnabled;

    // input
    const string menuVert = "Menu Vertical";
    const string menuHori = "Menu Horizontal";

    // combo
    int cursor = 0;

    void Awake() {
        if (!GameOptions.Self.allowCheatCodesActivation) {
            enabled = false;
            return;
        }

        // Dictionary.Add throws if two codes share the same id.
        codes.Add(this.id, this);
        this.status = false;
    }

    void LateUpdate() {
        // Codes marked optionsMenuOnly listen only while the state manager is in the "Options"
        // state.
        if (optionsMenuOnly && StateManager.currentStateName != "Options") {
            return;
        }

        CheckCode();
    }

    void CheckCode() {
        var players = ReInput.players.AllPlayers;
        for (int i = 0; i < players.Count; i++) {
            Player player = players[i];

            // The sequence is positive vertical twice, negative vertical twice, negative
            // horizontal twice, then positive horizontal twice.
            switch (cursor) {
                case 0:
                    // Returning right after a step skips the reset check below for the press that
                    // advanced the cursor. It also skips the remaining players for this frame.
                    if (player.GetButtonDown(menuVert)) { cursor++; return; }
                    break;
                case 1:
                    if (player.GetButtonDown(menuVert)) { cursor++; return; }
                    break;
                case 2:
                    if (player.GetNegativeButtonDown(menuVert)) { cursor++; return; }
                    break;
                case 3:
                    if (player.GetNegativeButtonDown(menuVert)) { cursor++; return; }
                    break;
                case 4:
                    if (player.GetNegativeButtonDown(menuHori)) { cursor++; return; }
                    break;
                case 5:
                    if (player.GetNegativeButtonDown(menuHori)) { cursor++; return; }
                    break;
                case 6:
                    if (player.GetButtonDown(menuHori)) { cursor++; return; }
                    break;
                case 7:
                    if (player.GetButtonDown(menuHori)) {
                        EvilAudioManager.Self.PlaySFX("GLOBAL", "SysFeedback", EvilAudioManager.LoopType.NoLoop);
                        status = true;
                        if (onEnabled != null) onEnabled();
                        // Disabling the component stops LateUpdate, so the code fires once.
                        enabled = false;
                    }
                    break;
            }

            // Any other press from the player being checked sends the combo back to the first
            // step. A press while still at step zero never counts against it.
            if (cursor > 0 && (player.GetAnyButtonDown() || player.GetAnyNegativeButtonDown())) {
                cursor = 0;
            }
        }
    }
}
