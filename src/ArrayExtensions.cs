/*
 * Linear-search helpers and a random element pick for arrays. Elements are compared with
 * object.Equals, so a null needle matches a null element.
 */
using UnityEngine;

public static class ArrayExtensions {

    public static bool inArray<T>(this T[] haystak, T needle) {
        for (int i = 0; i < haystak.Length; i ++) {
            if(object.Equals(haystak[i], needle)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true if any needle is in the haystack; an empty needles array gives false. The work
    /// grows as needles times haystack.
    /// </summary>
    public static bool matchOne<T>(this T[] haystak, T[] needles) {
        for (int i = 0; i < needles.Length; i ++) {
            if(inArray(haystak, needles[i])) {
                return true;
            }
        }
        return false;
    }
    
    #region element-access
    /// <summary>
    /// With int arguments, Random.Range excludes the max, so the index runs from 0 to Length-1. An
    /// empty array throws.
    /// </summary>
    public static T randomizeOne<T>(this T[] arr) {
        return arr[Random.Range(0, arr.Length)];
    }
    #endregion
}
