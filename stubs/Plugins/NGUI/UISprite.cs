// Stand-in for NGUI (the UI plug-in): UISprite, a widget showing one sprite of an atlas; UIAtlas and UISpriteData.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIBasicSprite {
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas {
        get => mAtlas;
        set => mAtlas = value;
    }

    public string spriteName {
        get => mSpriteName;
        set => mSpriteName = value;
    }
}

public class UIAtlas : MonoBehaviour {
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}

[Serializable]
public class UISpriteData {
    public string name = "Sprite";
}
