/*
 * Holds a Vector3 as three private floats for serialization. Set overwrites them in place and
 * ToVector3 returns a copy.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableVector3
{
    private float x;
    private float y;
    private float z;

    public SerializableVector3()
    {
    }

    public void Set(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }
}
