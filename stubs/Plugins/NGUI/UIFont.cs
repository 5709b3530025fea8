// Stand-in for NGUI (the UI plug-in): UIFont, a bitmap font, with its BMFont glyph table and BMGlyph.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour {
    [SerializeField] BMFont mFont = new BMFont();

    public BMFont bmFont {
        get => mFont;
        set => mFont = value;
    }
}

[Serializable]
public class BMFont {
    [SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();

    // The glyph of a character; a blank one is added when it is missing and `createIfMissing` is set.
    public BMGlyph GetGlyph(int index, bool createIfMissing) {
        foreach (BMGlyph g in mSaved)
            if (g.index == index)
                return g;
        if (!createIfMissing)
            return null;
        var glyph = new BMGlyph { index = index };
        mSaved.Add(glyph);
        return glyph;
    }
}

[Serializable]
public class BMGlyph {
    public int index;
    public int advance;
}
