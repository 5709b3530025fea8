/*
 * Holds a Color as four private floats for serialization. Set copies them in and ToColor builds a
 * new Color.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableColor
{
    private float r;
    private float g;
    private float b;
    private float a;

    public SerializableColor()
    {
    }

    public void Set(Color c)
    {
        r = c.r;
        g = c.g;
        b = c.b;
        a = c.a;
    }

    public Color ToColor()
    {
        return new Color(r, g, b, a);
    }
}
