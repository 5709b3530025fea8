using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the live easings and advances them every frame, each on its own clock. Easings carry a
/// group tag, so a group can be paused, played or removed at once; a paused group stays paused
/// for easings created later in it. It also holds the named animation curves that easings and
/// other scripts read through customCurvesDict. The scene may hold one (with its curves);
/// otherwise the first easing creates a hidden one that survives scene loads.
/// </summary>
public class EasingManager : MonoBehaviour {

    /// <summary>
    /// A named curve, set in the inspector.
    /// </summary>
    [Serializable]
    public class CustomCurve {
        public string name;
        public AnimationCurve curve;
    }

    public CustomCurve[] customCurves = new CustomCurve[0];
    public Dictionary<string, AnimationCurve> customCurvesDict = new Dictionary<string, AnimationCurve>();

    /// <summary>
    /// Display names of the easing types, indexed by (int)EasingType.
    /// </summary>
    public static readonly string[] easingLabels = Enum.GetNames(typeof(EasingType));

    private List<Easing> easings = new List<Easing>();
    private HashSet<string> pausedGroups = new HashSet<string>();
    private bool allPaused;
    private bool updating;

    protected static EasingManager _self;

    /// <summary>
    /// The cached instance, else the one in the scene, else a new hidden one.
    /// </summary>
    public static EasingManager Self {
        get {
            if (_self == null) {
                _self = FindObjectOfType(typeof(EasingManager)) as EasingManager;
                if (_self == null) {
                    GameObject go = new GameObject("EasingManager");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    _self = go.AddComponent<EasingManager>();
                }
            }
            return _self;
        }
    }

    void Awake() {
        if (_self == null) {
            _self = this;
        }
        customCurvesDict.Clear();
        if (customCurves != null) {
            foreach (CustomCurve c in customCurves) {
                if (c != null && !string.IsNullOrEmpty(c.name)) {
                    customCurvesDict[c.name] = c.curve;
                }
            }
        }
    }

    void OnDestroy() {
        if (_self == this) {
            _self = null;
        }
    }

    void Update() {
        if (allPaused) {
            return;
        }
        int frame = Time.frameCount;
        updating = true;
        // Easings added meanwhile (by callbacks) are appended and wait for the next frame.
        for (int i = 0; i < easings.Count; i++) {
            Easing es = easings[i];
            if (es.removed || es.completed || es.createdFrame == frame || es.isPaused || pausedGroups.Contains(es.group)) {
                continue;
            }
            try {
                es.advance(es.deltaTime);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }
        updating = false;
        easings.RemoveAll(dropped);
    }

    private static readonly Predicate<Easing> dropped = delegate(Easing es) {
        if (es.removed || es.completed) {
            es.registered = false;
            return true;
        }
        return false;
    };

    #region registration
    internal static void addEasing(Easing es) {
        EasingManager manager = Self;
        es.createdFrame = Time.frameCount;
        if (!es.registered) {
            es.registered = true;
            manager.easings.Add(es);
        }
    }

    /// <summary>
    /// Takes an easing off the live list without ending it (queueEasing holds it back).
    /// </summary>
    internal static void unregisterEasing(Easing es) {
        if (!es.registered) {
            return;
        }
        es.registered = false;
        if (_self != null) {
            int index = _self.easings.IndexOf(es);
            if (index >= 0) {
                if (_self.updating) {
                    // The update loop is walking the list: leave a gap instead of shifting it.
                    _self.easings[index] = new Easing { removed = true };
                } else {
                    _self.easings.RemoveAt(index);
                }
            }
        }
    }

    /// <summary>
    /// Every easing: the live ones and, recursively, those queued behind them.
    /// </summary>
    private static List<Easing> allEasings() {
        List<Easing> all = new List<Easing>();
        if (_self != null) {
            all.AddRange(_self.easings);
        }
        for (int i = 0; i < all.Count; i++) {
            if (all[i].queuedEasings != null) {
                all.AddRange(all[i].queuedEasings);
            }
        }
        return all;
    }
    #endregion

    #region removal
    /// <summary>
    /// Stops the easing now; no callback of it runs any more and what is queued on it never
    /// starts. With callComplete its complete callbacks run once first.
    /// </summary>
    public static void removeEasingImmediate(Easing es, bool callComplete = false) {
        if (es == null || es.removed || es.completed) {
            return;
        }
        es.removed = true;
        if (callComplete) {
            es.callOnComplete();
        }
        if (_self != null && !_self.updating && es.registered) {
            es.registered = false;
            _self.easings.Remove(es);
        }
    }

    /// <summary>
    /// Stops the easing (no callback of it runs any more); the list drops it at the end of the
    /// manager's next update.
    /// </summary>
    public static void removeEasing(Easing es) {
        if (es == null) {
            return;
        }
        es.removed = true;
    }

    public static void removeEasingGroup(string group) {
        foreach (Easing es in allEasings()) {
            if (es.group == group) {
                removeEasingImmediate(es);
            }
        }
    }

    public static void removeAllEasings() {
        foreach (Easing es in allEasings()) {
            removeEasingImmediate(es);
        }
    }
    #endregion

    #region pausing
    public static void pauseGroup(string group) {
        Self.pausedGroups.Add(group);
    }

    public static void playGroup(string group) {
        Self.pausedGroups.Remove(group);
    }

    /// <summary>
    /// Whether every easing is held (togglePause).
    /// </summary>
    public static bool isPaused() {
        return Self.allPaused;
    }

    public static void togglePause() {
        Self.allPaused = !Self.allPaused;
    }
    #endregion
}
