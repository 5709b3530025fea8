using System;
using UnityEngine;

/// <summary>
/// Unity's Rect is not marked serializable, so its position and size are copied into this class
/// (the window of a graph element in the logic editor, LEElementDrawInfo).
/// </summary>
[Serializable]
public class SRect
{
    private float x;
    private float y;
    private float width;
    private float height;

    public SRect()
    {
    }

    public void Set(Rect r)
    {
        x = r.x;
        y = r.y;
        width = r.width;
        height = r.height;
    }

    public Rect ToRect()
    {
        return new Rect(x, y, width, height);
    }
}
