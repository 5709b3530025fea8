/*
 * Compares Grounds values with == and hashes each one by its cast to byte.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct GroundsComparer : IEqualityComparer<Grounds> {
    public bool Equals(Grounds x, Grounds y)
    {
        return x == y;
    }

    public int GetHashCode(Grounds x)
    {
        return (byte)x;
    }
}
