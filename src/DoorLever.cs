/*
 * Implements a lever that drives a door mechanism. INTERACT messages, limited to one per
 * interactionDelay, raise the target _stateI. In trigger mode each raises it by
 * 1/interactionCount, and in switch mode each toggles it between 0 and 1. Update decays an
 * unfinished trigger target when the lever is idle and eases the shown stateI toward the target.
 * It also rotates the lever, sets emission and updates the minimap. It sends ACTIVATED on reaching
 * 1 and DEACTIVATED on reaching 0. After doorIsOpen, the lever stays at 1. The mode is set in an
 * editor window and saved with the scene.
 */
using UnityEngine;

[LogicEngineClass]
public class DoorLever : DoorMechanism, IMessageReceiver {
	public enum Mode {
		trigger, @switch
	}

	public int interactionCount;
	public float interactionDelay;
	public Transform leverTransform;
    public MeshRenderer renderer;

    private Material material;
    private GameUnitConnector connector;

	/// <summary>
	/// Defaults to trigger until it is loaded or changed in the editor.
	/// </summary>
	private Mode mode;
	private bool doorOpened;

	protected override void Start () {
        connector = GetComponent<GameUnitConnector>();
        connector.messageReceivers.Add(this);
        material = renderer.material;
        base.Start();
    }

    public void setID(int id) {
        connector.gameUnit.setID(id);
    }

    public int getID() {
        return connector.gameUnit.getID();
    }
    
    public void onMessageReceived(MDMessage message) {
        if (message.messageType == "INTERACT") {
            if(EvilTimer.gameplayTimer.time - lastInteraction > interactionDelay) {
                lastInteraction = EvilTimer.gameplayTimer.time;

                switch(mode) {
                    // The step is added to the shown stateI, not the target. With interactionCount
                    // 3, three accepted presses reach 1 once the display keeps up.
                    case Mode.trigger: _stateI = Mathf.Clamp01(stateI + 1f / interactionCount); break;
                    // Toggles the target: (0 + 1) % 2 = 1 and (1 + 1) % 2 = 0.
                    case Mode.@switch: _stateI = (_stateI + 1f) % 2f; break;
                }

                EvilAudioManager.Self.PlaySFX3D("3DSOUND", "mechanismClick", transform, EvilAudioManager.LoopType.NoLoop);

                FlyingNumbersGui.trapClick(transform, false);
            }

            // Runs for every INTERACT, including presses the delay rejected.
            PlayerController.ResetLastInteractTime();
        }
    }

    private float _stateI, lastInteraction;
    private float lastI;

    [LogicEngineMethod(typeof(void), new string[] { "propagate" })]
    public void lockLever(LEBCallMethod.MessageCallback callback) {
        // Pins the lever fully on and propagates at once.
        doorIsOpen();
        callback("propagate", null);
    }

    void Update() {
        // Time since the last interaction, measured in interactionDelays. With a delay of 0.5 s
        // and 2 s elapsed, i = 4. The value serves both as the decay test and as the MoveTowards
        // step, so the display catches up faster the longer the lever is idle.
        float i = (EvilTimer.gameplayTimer.time - lastInteraction) * (1f / interactionDelay);
        if (mode == Mode.trigger) {
            // In trigger mode, after 3 delays without interaction, a target below 1 drops by 0.5
            // per second. A target that has reached 1 is kept.
            if(i > 3f && _stateI < 1f) {
                _stateI -= EvilTimer.gameplayTimer.deltaTime * 0.5f;
            }
        }
        _stateI = Mathf.Clamp01(_stateI);

        if (doorOpened) {
            _stateI = 1f;
        }
        stateI = Mathf.MoveTowards(stateI, _stateI, i);
        
        // stateI 0 gives 45 degrees and 1 gives -45 degrees.
        Quaternion rotation = Quaternion.Euler(0f, Mathf.Lerp(45f, -45f, stateI), 0f);
        leverTransform.localRotation = rotation;

        if (stateI != lastI) {
            // Emission rises quadratically: 0.5 gives 1 and 1 gives 4.
            material.SetFloat("_EmissionMUL", stateI * stateI * 4);
        }

        if (stateI != lastI) {
            // The minimap blinks while the lever is moving, opens at full, and stops blinking when
            // the lever holds still.
            if (stateI >= 1f) {
                if (minimapMechanism != null) {
                    minimapMechanism.open();
                }

                // On each frame the lever arrives at full, one entry of the unit's object stats is
                // set to 0 and the stats are recalculated.
                connector.gameUnit.rpgUnit.objectStats[14][118].asFloat = 0f;
                connector.gameUnit.rpgUnit.calculateStats();
            } else {
                if (minimapMechanism != null) {
                    minimapMechanism.blinking = true;
                }
            }
        } else {
            if (minimapMechanism != null) {
                minimapMechanism.blinking = false;
            }
        }

        // Messages go out only on frames where stateI changed, so each arrival at 1 or 0 sends one
        // message.
        if (stateI != lastI) {
            if (stateI >= 1f) {
                MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "ACTIVATED", string.Empty);
            }
            if (stateI == 0f) {
                MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(), "DEACTIVATED", string.Empty);
            }
        }
        lastI = stateI;
    }

    public override void doorIsOpen() {
        doorOpened = true;
    }

    public void OnEditorGUI() {
        windowRect = GUI.Window(674, windowRect, window, "Lever");
    }

    private void window(int id) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        GUILayout.Label("Mode");
        string[] names = System.Enum.GetNames(typeof(Mode));
        // SelectionGrid returns the index of the chosen name, which matches the enum value for the
        // two modes.
        mode = (Mode) GUILayout.SelectionGrid((int) mode, names, 1);
        GUILayout.EndVertical();
    }

    private Rect windowRect = new Rect(100, 100, 250, 450);

    public void OnSaveScene(SavedataProperties properties) {
        properties.setInt("DoorLever.mode", (int) mode);
    }
    public void OnLoadScene(SavedataProperties properties) {
        mode = (Mode) properties.getInt("DoorLever.mode", (int) Mode.trigger);
    }
}
