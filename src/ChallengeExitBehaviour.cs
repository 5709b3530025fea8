/*
 * Implements a challenge exit driven by logic-engine calls and interact messages. Start registers
 * for messages, finds the material whose cutoff is faded, and hands the slide material to
 * whichever UV slider exists. It also resets state when the pooled object is deactivated. open
 * stores the callback that arms the door. Without singleClickDoor, the first accepted message
 * opens the door with its timeline, animator, cutoff fade and sound. The next accepted message
 * reports "OnPlayerEnter" once. Messages within one second of the previous one are dropped.
 */
using UnityEngine;
using UnityEngine.Playables;

[LogicEngineClass]
public class ChallengeExitBehaviour : MonoBehaviour, IMessageReceiver {
    [HeaderAttribute("Cutoff Exits")]
    [SpaceAttribute(10)]
    public Renderer meshRenderertoCutoff;

    public string cutoffMaterialName;
    private Material[] allMaterials;
    private int cutoffMaterialIndex;
    private Easing fadeEasing;

    public MaterialUvSlider continuousMaterialSlider;
    public FrameUvSlider discreteMaterialSlider;
    public string slideMaterialName;

    [SpaceAttribute(10)]
    private GameUnitConnector connector;
    private PlayableDirector playableDirector;

    [HeaderAttribute("Animated Exits")]
    public Animator doorAnimator;
    public bool opened = false;

    private LEBCallMethod.MessageCallback callback;
    private bool triggered;
    private float lastInteraction;
    public bool singleClickDoor = false;

    protected void Start () {
        playableDirector = GetComponent<PlayableDirector>();

        connector = GetComponent<GameUnitConnector>();
        connector.messageReceivers.Add(this);

        if (meshRenderertoCutoff != null) {
            // Renderer.materials returns this renderer's own copies. Keeping the array means the
            // fade changes these copies.
            allMaterials = meshRenderertoCutoff.materials;
            for (int i = 0; i < allMaterials.Length; i++) {
                // If several names match, the last index wins. If none match, the index stays 0.
                if (allMaterials[i].name.Contains(cutoffMaterialName)) {
                    cutoffMaterialIndex = i;
                }
                // Every matching material is fed to each slider that is present, in material
                // order.
                if (continuousMaterialSlider != null) {
                    if (allMaterials[i].name.Contains(slideMaterialName)) {
                        continuousMaterialSlider.feedMaterial(allMaterials[i]);
                    }
                }
                if (discreteMaterialSlider != null) {
                    if (allMaterials[i].name.Contains(slideMaterialName)) {
                        discreteMaterialSlider.feedMaterial(allMaterials[i]);
                    }
                }
            }
        }

        var controller = GetComponent<PooledObjectControllerBehaviour>();
        controller.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);
        controller.onDeactivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectDeactivated);
    }

    private void onObjectActivated(PooledObjectControllerBehaviour myself) {

    }

    /// <summary>
    /// Clears the trigger and the callback, so a reused instance has to be armed by open again.
    /// opened is not reset.
    /// </summary>
    private void onObjectDeactivated(PooledObjectControllerBehaviour myself) {
        this.triggered = false;
        this.callback = null;
    }
  
    [LogicEngineMethod(null, new string[] {"OnPlayerEnter"})]
    public void open(LEBCallMethod.MessageCallback _callback) {
        callback = _callback;
    }

    public void setID(int id) {
        connector.gameUnit.setID(id);
    }

    public int getID() {
        return connector.gameUnit.getID();
    }

    public virtual void onMessageReceived(MDMessage message) {
        // lastInteraction is updated even when no callback is set yet, so messages that arrive
        // before arming still restart the one-second window.
        if (EvilTimer.gameplayTimer.time - lastInteraction < 1f) {
            return;
        }
        lastInteraction = EvilTimer.gameplayTimer.time;
        if (callback == null) {
            return;
        }
        // With singleClickDoor, the first accepted message reports straight away without calling
        // openDoor.
        if (!singleClickDoor && !opened) {
            openDoor();
        } else {
            if (!triggered) {
                triggered = true;
                callback("OnPlayerEnter", null);
            }
        }
    }

    public virtual void openDoor() {
        opened = true;
        if (playableDirector) {
            playableDirector.Play();
        }

        if (doorAnimator != null) {
            doorAnimator.SetBool("open", true);
        }

        if (meshRenderertoCutoff != null) {
            // Fades _Cutoff on the chosen material linearly from 0 to 1 over one second.
            fadeEasing = Easing.easeFloat(0, 1, 1.0f, EasingType.Linear, RenderTimerType.DaldaDexplay).
                setOnEasingProgressFloat(delegate (Easing es, float val) {
                    allMaterials[cutoffMaterialIndex].SetFloat("_Cutoff", val);
                });
        }

        // No sound plays while loading is delayed.
        if (!GamePlayManager.loadingDelayed) {
            EvilAudioManager.Self.PlaySFX("GLOBAL", "openDoor", EvilAudioManager.LoopType.NoLoop);
        }
    }

    /// <summary>
    /// Removes the fade so its callback stops changing materials after this object is destroyed.
    /// </summary>
    void OnDestroy() {
        EasingManager.removeEasing(fadeEasing);
    }
}
