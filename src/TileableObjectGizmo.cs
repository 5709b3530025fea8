/*
 * Shows a preview of copies of an original object that keep only their transforms, renderers and
 * mesh filters. It lays them out in a grid whose size and direction come from the signs of size,
 * spaced by offset. Setting size or rotation to a new value rebuilds all the copies.
 */
using UnityEngine;


using System.Collections.Generic;

public class TileableObjectGizmo : MonoBehaviour {

    public GameObject original;
    public float offset;

    Quaternion _rotation;
    public Quaternion rotation {
        get => _rotation;
        set {
            // Skips rebuilding when the value does not change; the gizmo is set every frame while
            // dragging.
            if (_rotation == value) return;
            _rotation = value;
            refresh();
        }
    }

    List<GameObject> childs = new List<GameObject>();

    Vector3 _size = Vector3.zero;
    public Vector3 size {
        get => _size;
        set {
            if (_size == value) return;
            _size = value;
            refresh();
        }
    }

    /// <summary>
    /// Destroys the previous copies and builds |x| by |y| by |z| new ones, stepping by offset in
    /// the direction of each component's sign.
    /// </summary>
    private void refresh () {
        foreach (var obj in childs)
            Destroy( obj );
        childs.Clear();
        for (int x = 0; x < Mathf.Abs( size.x ); x++) {
            for (int y = 0; y < Mathf.Abs( size.y ); y++) {
                for (int z = 0; z < Mathf.Abs( size.z ); z++) {
                    var i = instantiateNew();
                    childs.Add( i );
                    i.transform.parent = transform;
                    i.transform.rotation = rotation;
                    i.transform.localPosition = new Vector3( x * offset * Mathf.Sign( size.x ), y * offset * Mathf.Sign( size.y ), z * offset * Mathf.Sign( size.z ) );
                }
            }
        }
    }


    public static TileableObjectGizmo create () {
        var g = new GameObject();
        return g.AddComponent<TileableObjectGizmo>();
    }
    /// <summary>
    /// Clones the original and destroys every component except Transform, Renderer subclasses and
    /// MeshFilter, so the copy only draws; the destroy calls are deferred by Unity until the end of
    /// the frame.
    /// </summary>
    GameObject instantiateNew () {
        var i = Instantiate( original );
        var cmpnts = i.GetComponentsInChildren<Component>();
        foreach (var c in cmpnts) {
            if (
                c.GetType() != typeof( Transform ) &&
                !c.GetType().IsSubclassOf( typeof( Renderer ) ) &&
                c.GetType() != typeof( MeshFilter ) &&
                !c.GetType().IsSubclassOf( typeof( MeshFilter ) )
            ) {
                try {
                    Destroy( c );
                } catch { }
            }
        }
        return i;
    }
}
