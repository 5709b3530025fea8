/*
 * On Awake, clones each assigned prefab and then each object loaded from Resources by path, each
 * as a new object with no parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantiateOnStart : MonoBehaviour
{
    public System.Collections.Generic.List<UnityEngine.GameObject> prefabs;

    public System.Collections.Generic.List<string> resourceNames;

    private void Awake()
    {
        if (this.prefabs != null)
        {
            foreach (UnityEngine.GameObject gameObject in this.prefabs)
            {
                UnityEngine.Object.Instantiate<UnityEngine.GameObject>(gameObject);
            }
        }
        if (this.resourceNames != null)
        {
            foreach (string path in this.resourceNames)
            {
                // Empty paths are skipped so blank list entries trigger no load, and a null list
                // is skipped as a whole.
                if (path != string.Empty)
                {
                    UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path));
                }
            }
        }
    }
}
