/// <summary>
/// Two demo components drive a Transform through the easing library. AllEasings draws an
/// immediate-mode panel on each OnGUI pass: a duration slider, a loop toggle, one button for each
/// easing type except three, and a pause toggle. Clicking an easing button clears all easings and
/// moves obj from its starting position to 5 units above it. ChainedEasings builds a move, a
/// delayed second move and a delayed rotation in Start, then queues the latter two on the first.
/// </summary>
public class AllEasings : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform obj;
    private UnityEngine.Vector3 startingPos;
    private bool loop;
    private float easingTime = 1.0f;
    public AllEasings() {
    }
    void Start() {
        // Captured once, so every button eases from this same origin wherever obj sits when
        // clicked; obj must be assigned before Start runs.
        this.startingPos = this.obj.position;
    }
    void Update() {
    }
    private void OnGUI() {
        UnityEngine.GUILayout.BeginVertical(new UnityEngine.GUILayoutOption[]{
                UnityEngine.GUILayout.Width(200.0f)
            });
        this.easingTime = UnityEngine.GUILayout.HorizontalSlider(this.easingTime, 0f, 20f);
        // Keeps two decimals: a slider value of 3.14159 becomes 314.159, rounds to 314 and is
        // stored as 3.14.
        this.easingTime = UnityEngine.Mathf.Round(this.easingTime * 100f) / 100f;
        UnityEngine.GUILayout.Label("Easing Time: " + this.easingTime);
        this.loop = UnityEngine.GUILayout.Toggle(this.loop, "loop?");
        foreach (EasingType current in System.Enum.GetValues(typeof(EasingType))) {
            // Custom, CustomAnimationCurve and SplinePath get no button.
            if (current != EasingType.Custom && current != EasingType.CustomAnimationCurve && current != EasingType.SplinePath) {
                // Labels are looked up by the enum's underlying integer, so easingLabels needs an
                // entry at every such index.
                string text = EasingManager.easingLabels[(int)current];
                if (UnityEngine.GUILayout.Button(text, new UnityEngine.GUILayoutOption[0])) {
                    EasingManager.removeAllEasings();
                    Easing easing =
                        Easing.easeToPosition(
                            this.obj,
                            this.startingPos,
                            this.startingPos + new UnityEngine.Vector3(0f, 5f, 0f),
                            this.easingTime,
                            current);
                    if (this.loop) {
                        easing.loopMe(EasingLoopType.Loop);
                    }
                }
            }
        }
        UnityEngine.GUILayout.Space(10f);
        if (UnityEngine.GUILayout.Button((!EasingManager.isPaused()) ? "Pause" : "Continue", new UnityEngine.GUILayoutOption[0])) {
            EasingManager.togglePause();
        }
        UnityEngine.GUILayout.EndVertical();
    }
}

public class ChainedEasings : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform targetObject;
    public ChainedEasings() {
    }
    void Start() {
        Easing easing = Easing.moveTo(
            this.targetObject,
            new UnityEngine.Vector3(0f, 3f, 0f),
            2f,
            EasingType.BackInCubic);
        Easing easing2 = Easing.moveTo(
            this.targetObject,
            new UnityEngine.Vector3(3f, 3f, 0f),
            2f,
            EasingType.BackInCubic).setDelay(3f);
        Easing easing3 = Easing.rotateTo(
            this.targetObject,
            UnityEngine.Quaternion.Euler(0f, 280f, 0f),
            1f,
            EasingType.BackInCubic).setDelay(4f);
        easing.queueEasing(easing2, false);
        easing.queueEasing(easing3, false);
    }
    void Update() {
    }
}
