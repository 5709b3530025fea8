// Stand-in for NGUI (the UI plug-in): UIRect and UIWidget, the base of the widgets, and UIBasicSprite.
// Widgets draw nothing: a widget holds what the game writes and gives it back.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
    public enum AnchorUpdate {
        OnEnable,
        OnUpdate,
        OnStart
    }

    // One side's anchor: the fraction of the target's rect the side sits at.
    [Serializable]
    public class AnchorPoint {
        public float relative;
    }

    public AnchorPoint topAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public abstract float alpha { get; set; }

    // Anchors are kept as written; with no layout there is no rect to recompute.
    public void UpdateAnchors() { }
}

public class UIWidget : UIRect {
    public enum Pivot {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Pivot mPivot = Pivot.Center;

    public Color color {
        get => mColor;
        set => mColor = value;
    }

    public override float alpha {
        get => mColor.a;
        set => mColor.a = value;
    }

    public int width {
        get => mWidth;
        set => mWidth = value;
    }

    public int height {
        get => mHeight;
        set => mHeight = value;
    }

    public float aspectRatio => mHeight == 0 ? 0f : mWidth / (float)mHeight;

    public int depth {
        get => mDepth;
        set => mDepth = value;
    }

    public Pivot pivot {
        get => mPivot;
        set => mPivot = value;
    }
}

// Sprites and textures: the fill amount of a filled widget, 0..1.
public abstract class UIBasicSprite : UIWidget {
    [SerializeField] protected float mFillAmount = 1f;

    public float fillAmount {
        get => mFillAmount;
        set => mFillAmount = Mathf.Clamp01(value);
    }
}
