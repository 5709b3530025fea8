// Stand-in for NGUI (the UI plug-in): UITexture, a widget showing a texture.
using UnityEngine;

public class UITexture : UIBasicSprite {
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture {
        get => mTexture;
        set => mTexture = value;
    }

    public Material material {
        get => mMat;
        set => mMat = value;
    }

    public Rect uvRect {
        get => mRect;
        set => mRect = value;
    }
}
