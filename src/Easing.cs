using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tween: eases a value (float, Vector3, Color, a transform's position or rotation, or a
/// position along a PathScript) from a start to an end value over easeTime seconds of the clock
/// chosen by its RenderTimerType. The factories register it with EasingManager, which advances it
/// once a frame from the frame after its creation: an optional delay first, then the start
/// callback, a progress callback every frame and the complete callback at the end, after which the
/// easings queued on it start. A looping easing never completes; it runs until removed.
/// </summary>
public class Easing {

    public delegate void onEasingCompleteDelegate(Easing es);
    public delegate void onEasingStartDelegate(Easing es);
    public delegate void onEasingProgressFloatDelegate(Easing es, float val);
    public delegate void onEasingProgressVector3Delegate(Easing es, Vector3 val);
    public delegate void onEasingProgressColorDelegate(Easing es, Color val);

    private enum ValueKind {
        Float,
        Vector3,
        Color,
        Position,
        Rotation,
        Path
    }

    /// <summary>
    /// Length of the ease in seconds, delay excluded. Setting it to 0 while running ends the
    /// easing on its next update (with the end value).
    /// </summary>
    public float easeTime;
    /// <summary>
    /// Seconds eased so far, delay excluded; restarts at 0 on each loop.
    /// </summary>
    public float elapsed;
    /// <summary>
    /// True once the end was reached and the complete callbacks ran. A removed easing never
    /// completes.
    /// </summary>
    public bool completed;
    // Free slots for the caller, handed back through the callbacks' Easing argument.
    public object param;
    public object param2;

    private EasingType easingType = EasingType.Linear;
    private EasingLoopType loopType = EasingLoopType.None;
    private RenderTimerType timerType = RenderTimerType.UnityUpdate;
    private ValueKind kind = ValueKind.Float;
    internal string group = string.Empty;

    private float fromFloat, toFloat;
    private Vector3 fromVector, toVector;
    private Color fromColor, toColor;
    private Quaternion fromRotation, toRotation;
    private Transform target;
    private Space space = Space.World;
    // moveTo/rotateTo read the start value from the transform when the easing starts, so a
    // queued or delayed move continues from wherever the transform is by then.
    private bool fromCurrent;

    private string animationCurveName;
    private AnimationCurve animationCurve;

    private PathScript pathScript;
    private bool alignWithSpeed;
    private float pathStartNode = -1f;
    private float pathEndNode = -1f;
    private CRSpline pathSpline;
    private float[] pathLengths;

    private const float timeTolerance = 0.0001f;

    private float delayLeft;
    private bool started;
    private bool paused;
    private bool reversed;
    internal bool removed;
    internal bool registered;
    internal int createdFrame = -1;
    private List<Easing> queued;

    private onEasingStartDelegate onStart;
    private onEasingCompleteDelegate onComplete;
    private onEasingProgressFloatDelegate onProgressFloat;
    private onEasingProgressVector3Delegate onProgressVector3;
    private onEasingProgressColorDelegate onProgressColor;

    #region factories
    public static Easing easeFloat(float from, float to, float time, EasingType type = EasingType.Linear, string group = "", RenderTimerType timerType = RenderTimerType.UnityUpdate) {
        Easing es = new Easing();
        es.kind = ValueKind.Float;
        es.fromFloat = from;
        es.toFloat = to;
        return es.setup(time, type, group, timerType);
    }

    public static Easing easeFloat(float from, float to, float time, EasingType type, RenderTimerType timerType) {
        return easeFloat(from, to, time, type, string.Empty, timerType);
    }

    /// <summary>
    /// A zero-length easing: the callback runs as its complete callback on the next frame.
    /// </summary>
    public static Easing easeNextFrame(string group, onEasingCompleteDelegate callback, RenderTimerType timerType = RenderTimerType.UnityUpdate) {
        return easeFloat(0f, 1f, 0f, EasingType.Linear, group, timerType).setOnEasingComplete(callback);
    }

    public static Easing easeVector3(Vector3 from, Vector3 to, float time, EasingType type, RenderTimerType timerType) {
        Easing es = new Easing();
        es.kind = ValueKind.Vector3;
        es.fromVector = from;
        es.toVector = to;
        return es.setup(time, type, string.Empty, timerType);
    }

    public static Easing easeColor(Color from, Color to, float time, EasingType type, RenderTimerType timerType) {
        return easeColor(from, to, time, type, string.Empty, timerType);
    }

    public static Easing easeColor(Color from, Color to, float time, EasingType type, string group, RenderTimerType timerType) {
        Easing es = new Easing();
        es.kind = ValueKind.Color;
        es.fromColor = from;
        es.toColor = to;
        return es.setup(time, type, group, timerType);
    }

    /// <summary>
    /// Moves the transform from one point to another; Space.Self eases localPosition.
    /// </summary>
    public static Easing easeToPosition(Transform target, Vector3 from, Vector3 to, float time, EasingType type = EasingType.Linear, Space space = Space.World) {
        Easing es = new Easing();
        es.kind = ValueKind.Position;
        es.target = target;
        es.space = space;
        es.fromVector = from;
        es.toVector = to;
        return es.setup(time, type, string.Empty, RenderTimerType.UnityUpdate);
    }

    /// <summary>
    /// Turns the transform from one rotation to another; Space.Self eases localRotation.
    /// </summary>
    public static Easing easeToRotation(Transform target, Quaternion from, Quaternion to, float time, EasingType type = EasingType.Linear, Space space = Space.World) {
        Easing es = new Easing();
        es.kind = ValueKind.Rotation;
        es.target = target;
        es.space = space;
        es.fromRotation = from;
        es.toRotation = to;
        return es.setup(time, type, string.Empty, RenderTimerType.UnityUpdate);
    }

    /// <summary>
    /// Moves the transform (world space) from where it is when the easing starts.
    /// </summary>
    public static Easing moveTo(Transform target, Vector3 to, float time, EasingType type) {
        Easing es = easeToPosition(target, target.position, to, time, type, Space.World);
        es.fromCurrent = true;
        return es;
    }

    /// <summary>
    /// Turns the transform (world space) from its rotation when the easing starts.
    /// </summary>
    public static Easing rotateTo(Transform target, Quaternion to, float time, EasingType type) {
        Easing es = easeToRotation(target, target.rotation, to, time, type, Space.World);
        es.fromCurrent = true;
        return es;
    }

    /// <summary>
    /// Moves the transform at even speed along the path's spline (CRSpline through its nodes).
    /// The first and last nodes only shape the ends, so by default it runs from node 1 to node
    /// Count-2 (see pathStartEndNodes). The node positions are read when the easing starts.
    /// </summary>
    public static Easing easePath(Transform target, PathScript path, float time, string group, RenderTimerType timerType = RenderTimerType.UnityUpdate) {
        Easing es = new Easing();
        es.kind = ValueKind.Path;
        es.target = target;
        es.pathScript = path;
        return es.setup(time, EasingType.SplinePath, group, timerType);
    }

    private Easing setup(float time, EasingType type, string group, RenderTimerType timerType) {
        easeTime = time;
        easingType = type;
        this.group = group ?? string.Empty;
        this.timerType = timerType;
        EasingManager.addEasing(this);
        return this;
    }
    #endregion

    #region settings
    /// <summary>
    /// Callbacks add up: each call adds one more, they run in the order they were set.
    /// </summary>
    public Easing setOnEasingComplete(onEasingCompleteDelegate callback) {
        onComplete += callback;
        return this;
    }

    public Easing setOnEasingStart(onEasingStartDelegate callback) {
        onStart += callback;
        return this;
    }

    public Easing setOnEasingProgressFloat(onEasingProgressFloatDelegate callback) {
        onProgressFloat += callback;
        return this;
    }

    public Easing setOnEasingProgressVector3(onEasingProgressVector3Delegate callback) {
        onProgressVector3 += callback;
        return this;
    }

    public Easing setOnEasingProgressColor(onEasingProgressColorDelegate callback) {
        onProgressColor += callback;
        return this;
    }

    /// <summary>
    /// Seconds to wait before starting; a queued easing counts them from its own start.
    /// </summary>
    public Easing setDelay(float seconds) {
        if (!started) {
            delayLeft = seconds;
        }
        return this;
    }

    /// <summary>
    /// Shapes the ease with one of EasingManager's named curves (curve value over time 0..1),
    /// used by the Custom and CustomAnimationCurve types.
    /// </summary>
    public Easing setAnimationCurveName(string curveName) {
        animationCurveName = curveName;
        animationCurve = null;
        return this;
    }

    /// <summary>
    /// Path easings only: turns the transform to face its direction of travel.
    /// </summary>
    public Easing alignPathWithSpeed(bool align) {
        alignWithSpeed = align;
        return this;
    }

    /// <summary>
    /// Path easings only: the node indices (fractions allowed) where the move starts and ends.
    /// </summary>
    public Easing pathStartEndNodes(float startNode, float endNode) {
        pathStartNode = startNode;
        pathEndNode = endNode;
        return this;
    }

    /// <summary>
    /// Loop restarts from the start value, PingPong runs back and forth.
    /// </summary>
    public Easing loopMe(EasingLoopType type) {
        loopType = type;
        return this;
    }

    /// <summary>
    /// Holds next back until this easing completes, then starts it (its delay counts from then).
    /// With atChainEnd, next waits instead for the last easing already queued behind this one.
    /// </summary>
    public Easing queueEasing(Easing next, bool atChainEnd) {
        if (next == null || next == this) {
            return this;
        }
        Easing parent = this;
        if (atChainEnd) {
            while (parent.queued != null && parent.queued.Count > 0) {
                parent = parent.queued[parent.queued.Count - 1];
            }
        }
        EasingManager.unregisterEasing(next);
        if (parent.completed) {
            EasingManager.addEasing(next);
            return this;
        }
        if (parent.queued == null) {
            parent.queued = new List<Easing>();
        }
        parent.queued.Add(next);
        return this;
    }

    /// <summary>
    /// A paused easing keeps its state (delay included) until play.
    /// </summary>
    public Easing pause() {
        paused = true;
        return this;
    }

    public Easing play() {
        paused = false;
        return this;
    }
    #endregion

    #region update
    internal bool isPaused {
        get { return paused; }
    }

    internal List<Easing> queuedEasings {
        get { return queued; }
    }

    /// <summary>
    /// Seconds passed this frame on the easing's clock.
    /// </summary>
    internal float deltaTime {
        get {
            switch (timerType) {
                case RenderTimerType.DaldaDexplay:
                    return EvilTimer.gameplayTimer.deltaTime;
                case RenderTimerType.EvilInterface:
                    return EvilTimer.interfaceTimer.deltaTime;
            }
            return Time.deltaTime;
        }
    }

    /// <summary>
    /// Advances by dt seconds; the manager drops the easing once it is completed or removed.
    /// </summary>
    internal void advance(float dt) {
        if (removed) {
            return;
        }
        if (kind >= ValueKind.Position && target == null) {
            // The transform was destroyed: the easing ends silently.
            removed = true;
            return;
        }
        if (!started) {
            if (delayLeft > 0f) {
                delayLeft -= dt;
                if (delayLeft > timeTolerance) {
                    return;
                }
                // The part of the frame left after the delay counts for the ease.
                dt = Mathf.Max(-delayLeft, 0f);
                delayLeft = 0f;
            }
            begin();
            if (onStart != null) {
                onStart(this);
            }
            if (removed) {
                return;
            }
        }

        elapsed += dt;
        // The tolerance absorbs the rounding of summed frame times (60 x 1/60 s comes to just
        // under 1 s), so an easing ends on the frame where its time is up.
        bool reachedEnd = elapsed >= easeTime - timeTolerance;
        float t = (easeTime > 0f && !reachedEnd) ? Mathf.Clamp01(elapsed / easeTime) : 1f;
        apply(reversed ? 1f - t : t);
        if (removed || !reachedEnd) {
            return;
        }

        if (loopType != EasingLoopType.None) {
            elapsed = (easeTime > 0f) ? Mathf.Max(elapsed - easeTime, 0f) : 0f;
            if (loopType == EasingLoopType.PingPong) {
                reversed = !reversed;
            }
            return;
        }
        finish();
    }

    /// <summary>
    /// Marks the easing done, runs the complete callbacks, then starts the queued easings.
    /// </summary>
    private void finish() {
        callOnComplete();
        if (queued != null) {
            List<Easing> next = queued;
            queued = null;
            for (int i = 0; i < next.Count; i++) {
                if (!next[i].removed) {
                    EasingManager.addEasing(next[i]);
                }
            }
        }
    }

    internal void callOnComplete() {
        completed = true;
        if (onComplete != null) {
            onComplete(this);
        }
    }

    private void begin() {
        started = true;
        if (fromCurrent) {
            if (kind == ValueKind.Position) {
                fromVector = target.position;
            } else if (kind == ValueKind.Rotation) {
                fromRotation = target.rotation;
            }
        }
        if (kind == ValueKind.Path) {
            buildPath();
        }
    }

    private void apply(float t) {
        float k = evaluate(t);
        switch (kind) {
            case ValueKind.Float: {
                float value = Mathf.LerpUnclamped(fromFloat, toFloat, k);
                if (onProgressFloat != null) {
                    onProgressFloat(this, value);
                }
                break;
            }
            case ValueKind.Vector3:
            case ValueKind.Position: {
                Vector3 value = Vector3.LerpUnclamped(fromVector, toVector, k);
                if (kind == ValueKind.Position) {
                    if (space == Space.Self) {
                        target.localPosition = value;
                    } else {
                        target.position = value;
                    }
                }
                if (onProgressVector3 != null) {
                    onProgressVector3(this, value);
                }
                break;
            }
            case ValueKind.Color: {
                Color value = Color.LerpUnclamped(fromColor, toColor, k);
                if (onProgressColor != null) {
                    onProgressColor(this, value);
                }
                break;
            }
            case ValueKind.Rotation: {
                Quaternion value = Quaternion.SlerpUnclamped(fromRotation, toRotation, k);
                if (space == Space.Self) {
                    target.localRotation = value;
                } else {
                    target.rotation = value;
                }
                break;
            }
            case ValueKind.Path: {
                float pt = pathT(k);
                Vector3 value = pathSpline.Interp(pt);
                if (alignWithSpeed) {
                    Vector3 direction = pathSpline.Velocity(pt);
                    if (pathEndNode < pathStartNode) {
                        direction = -direction;
                    }
                    if (direction.sqrMagnitude > 1e-8f) {
                        target.rotation = Quaternion.LookRotation(direction);
                    }
                }
                target.position = value;
                if (onProgressVector3 != null) {
                    onProgressVector3(this, value);
                }
                break;
            }
        }
    }
    #endregion

    #region curves
    /// <summary>
    /// The eased fraction for t in 0..1 (Back and Elastic types leave 0..1 on the way).
    /// </summary>
    private float evaluate(float t) {
        if (easingType == EasingType.Custom || easingType == EasingType.CustomAnimationCurve) {
            if (animationCurve == null && animationCurveName != null && EasingManager.Self != null) {
                EasingManager.Self.customCurvesDict.TryGetValue(animationCurveName, out animationCurve);
                if (animationCurve == null) {
                    Debug.LogWarning("Easing: no animation curve named " + animationCurveName);
                    animationCurveName = null;
                }
            }
            if (animationCurve != null) {
                return animationCurve.Evaluate(t);
            }
            return t;
        }
        return ease(easingType, t);
    }

    private const float backOvershoot = 1.70158f;

    private static float ease(EasingType type, float t) {
        switch (type) {
            case EasingType.InQuadratic:
                return t * t;
            case EasingType.InCubic:
                return t * t * t;
            case EasingType.InQuartic:
                return t * t * t * t;
            case EasingType.InQuintic:
                return t * t * t * t * t;
            case EasingType.OutCubic:
                return outPower(t, 3);
            case EasingType.OutQuartic:
                return outPower(t, 4);
            case EasingType.OutQuintic:
                return outPower(t, 5);
            case EasingType.InOutCubic:
                return inOutPower(t, 3);
            case EasingType.InOutQuintic:
                return inOutPower(t, 5);
            case EasingType.OutInCubic:
                return outInPower(t, 3);
            case EasingType.OutInQuartic:
                return outInPower(t, 4);
            case EasingType.BackInCubic:
                return backIn(t, 3);
            case EasingType.BackInQuartic:
                return backIn(t, 4);
            case EasingType.OutBackCubic:
                return 1f - backIn(1f - t, 3);
            case EasingType.OutBackQuartic:
                return 1f - backIn(1f - t, 4);
            case EasingType.OutElasticSmall:
                return outElastic(t, 1f, 0.4f);
            case EasingType.OutElasticBig:
                return outElastic(t, 1.5f, 0.3f);
            case EasingType.InElasticSmall:
                return inElastic(t, 1f, 0.4f);
            case EasingType.InElasticBig:
                return inElastic(t, 1.5f, 0.3f);
        }
        // Linear, SplinePath (even speed along the path) and the curve types without a curve.
        return t;
    }

    private static float inPower(float t, int power) {
        float r = t;
        for (int i = 1; i < power; i++) {
            r *= t;
        }
        return r;
    }

    private static float outPower(float t, int power) {
        return 1f - inPower(1f - t, power);
    }

    private static float inOutPower(float t, int power) {
        if (t < 0.5f) {
            return 0.5f * inPower(2f * t, power);
        }
        return 1f - 0.5f * inPower(2f - 2f * t, power);
    }

    private static float outInPower(float t, int power) {
        if (t < 0.5f) {
            return 0.5f * outPower(2f * t, power);
        }
        return 0.5f + 0.5f * inPower(2f * t - 1f, power);
    }

    /// <summary>
    /// Backs off first, then accelerates to the end: t^(power-1) * ((s+1)t - s), the cubic being
    /// Penner's back-in with s = 1.70158 (a 10% back swing).
    /// </summary>
    private static float backIn(float t, int power) {
        return inPower(t, power - 1) * ((backOvershoot + 1f) * t - backOvershoot);
    }

    /// <summary>
    /// Penner's elastic out: an exponentially damped sine around the end value. amplitude sets the
    /// size of the first overshoot (at least 1), period the length of a wave.
    /// </summary>
    private static float outElastic(float t, float amplitude, float period) {
        if (t <= 0f) {
            return 0f;
        }
        if (t >= 1f) {
            return 1f;
        }
        float s = elasticPhase(amplitude, period);
        return amplitude * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / period) + 1f;
    }

    private static float inElastic(float t, float amplitude, float period) {
        if (t <= 0f) {
            return 0f;
        }
        if (t >= 1f) {
            return 1f;
        }
        float s = elasticPhase(amplitude, period);
        float u = t - 1f;
        return -(amplitude * Mathf.Pow(2f, 10f * u) * Mathf.Sin((u - s) * (2f * Mathf.PI) / period));
    }

    private static float elasticPhase(float amplitude, float period) {
        if (amplitude <= 1f) {
            return period / 4f;
        }
        return period / (2f * Mathf.PI) * Mathf.Asin(1f / amplitude);
    }
    #endregion

    #region path
    private const int pathSamplesPerSection = 16;

    /// <summary>
    /// Builds the spline through the nodes as they are now, then samples it between the start and
    /// end nodes and records the length run up to each sample, so pathT can move at even speed.
    /// </summary>
    private void buildPath() {
        pathSpline = new CRSpline(pathScript.getPositions());
        int last = Mathf.Max(pathScript.path.Count - 2, 1);
        if (pathStartNode < 1f) {
            pathStartNode = 1f;
        }
        if (pathEndNode < 1f || pathEndNode > last) {
            pathEndNode = last;
        }
        int samples = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(pathEndNode - pathStartNode) * pathSamplesPerSection));
        pathLengths = new float[samples + 1];
        Vector3 previous = pathSpline.Interp(nodeToT(pathStartNode));
        for (int i = 1; i <= samples; i++) {
            Vector3 p = pathSpline.Interp(nodeToT(Mathf.Lerp(pathStartNode, pathEndNode, (float)i / samples)));
            pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(previous, p);
            previous = p;
        }
    }

    /// <summary>
    /// The spline's t for node index u: node 1 is t 0, node Count-2 is t 1.
    /// </summary>
    private float nodeToT(float u) {
        return (u - 1f) / Mathf.Max(pathScript.path.Count - 3, 1);
    }

    /// <summary>
    /// The spline's t at the fraction k of the length between the start and end nodes.
    /// </summary>
    private float pathT(float k) {
        int samples = pathLengths.Length - 1;
        float total = pathLengths[samples];
        if (total <= 0f) {
            return nodeToT(Mathf.Lerp(pathStartNode, pathEndNode, k));
        }
        float distance = Mathf.Clamp01(k) * total;
        int i = 1;
        while (i < samples && pathLengths[i] < distance) {
            i++;
        }
        float section = pathLengths[i] - pathLengths[i - 1];
        float f = (section > 0f) ? (distance - pathLengths[i - 1]) / section : 0f;
        return nodeToT(Mathf.Lerp(pathStartNode, pathEndNode, (i - 1 + f) / samples));
    }
    #endregion
}
