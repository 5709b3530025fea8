/*
 * Lets the user drag a selection in the editor with an on-screen handle that either moves or
 * rotates it. Gizmo holds each selected transform's pose relative to itself, so moving or turning
 * the Gizmo carries every target along. It also builds the visible handle and switches its markers
 * to match the mode. setType installs a GizmoMover. Each frame, Update lets that mover turn mouse
 * input into motion of the Gizmo's transform, re-pins the targets, and writes undo events. Both
 * movers pick a handle by raycasting the gizmo layer and use the hit object's name ("X", "Y" or
 * "Z") as the axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelnoTec.Utils {
  public class Gizmo : MonoBehaviour {
    public bool localSpace;
    public GameObject gizmoObj;

    private GizmoMode mode;

    private GizmoMover mover;

    public EditorGrid grid;

    public List<Target> targets = new List<Target>();

    /// <summary>
    /// Stores the target's pose in this transform's space so Update can rebuild it each frame.
    /// Example: with the Gizmo at (5,0,0), unrotated and unscaled, a target at (6,0,0) gets
    /// localPosition (1,0,0). Moving the Gizmo to (7,0,0) then puts the target at (8,0,0).
    /// </summary>
    public void addTarget( Transform t ) {
      Target target = new Target();
      target.transform = t;
      target.localPosition = transform.InverseTransformPoint( t.position );
      target.localRotation = Quaternion.Inverse( transform.rotation ) * t.rotation;
      targets.Add( target );
    }

    public class Target {
      public Transform transform;
      public Vector3 localPosition;
      public Quaternion localRotation;
    }

    /// <summary>
    /// Only Position and Rotation build a new mover; any other mode keeps the mover already set.
    /// The markers are refreshed either way so the shown handles match the mode.
    /// </summary>
    public void setType( GizmoMode _mode ) {
      mode = _mode;

      switch ( mode ) {
        case GizmoMode.Position:
          mover = new GizmoMoverPosition( this, transform );
          break;
        case GizmoMode.Rotation:
          mover = new GizmoMoverRotation( this, transform );
          break;
      }

      refreshMarkers();
    }

    /// <summary>
    /// Walks every child of the handle except "line", then the children of that child's first
    /// child. It turns on a renderer only where the grandchild's name matches the current mode.
    /// Each such child needs at least one child, or GetChild(0) throws.
    /// </summary>
    private void refreshMarkers() {
      if ( gizmoObj != null ) {
        foreach ( Transform t in gizmoObj.transform ) {
          if ( t.name == "line" ) continue;
          foreach ( Transform t2 in t.GetChild( 0 ) ) {
            t2.GetComponent<Renderer>().enabled = false;
            if ( t2.name == "Position" && mode == GizmoMode.Position ) {
              t2.GetComponent<Renderer>().enabled = true;
            }
            if ( t2.name == "Rotation" && mode == GizmoMode.Rotation ) {
              t2.GetComponent<Renderer>().enabled = true;
            }
          }
        }
      }
    }

    public void setGrid( EditorGrid _grid ) {
      grid = _grid;
    }

    /// <summary>
    /// Does nothing if the handle already exists, so repeated calls never stack copies.
    /// </summary>
    public void addGizmo() {
      if ( gizmoObj == null ) {
        gizmoObj = Instantiate( Resources.Load( "Gizmo" ) ) as GameObject;
        gizmoObj.transform.parent = transform;
        gizmoObj.transform.localPosition = Vector3.zero;
        gizmoObj.transform.localRotation = Quaternion.identity;

        Material mat = new Material( Shader.Find( "STUDIOEVIL/lineAlwaysTop" ) );

        // Three unit lines start at the origin: green along Y, red along X, blue along Z. Points
        // and colors are added in matching pairs, one color per point.
        float gizmoSize = 1f;

        Lines3D line3d = new Lines3D();
        List<Vector3> l3dPoint = new List<Vector3>();
        List<Color32> l3dColors = new List<Color32>();
        l3dPoint.Add( new Vector3( 0, 0, 0 ) );
        l3dPoint.Add( new Vector3( 0, gizmoSize, 0 ) );
        l3dColors.Add( Color.green );
        l3dColors.Add( Color.green );
        l3dPoint.Add( new Vector3( 0, 0, 0 ) );
        l3dPoint.Add( new Vector3( gizmoSize, 0, 0 ) );
        l3dColors.Add( Color.red );
        l3dColors.Add( Color.red );
        l3dPoint.Add( new Vector3( 0, 0, 0 ) );
        l3dPoint.Add( new Vector3( 0, 0, gizmoSize ) );
        l3dColors.Add( Color.blue );
        l3dColors.Add( Color.blue );

        line3d.colors = l3dColors.ToArray();
        line3d.drawSingleLines( l3dPoint.ToArray() );
        line3d.meshRenderer.material = mat;

        // Parenting the lines at zero offset and identity rotation makes them follow the handle's
        // position and orientation.
        line3d.lineGameObject.transform.parent = gizmoObj.transform;
        line3d.lineGameObject.transform.localPosition = Vector3.zero;
        line3d.lineGameObject.transform.localRotation = Quaternion.identity;

        refreshMarkers();
      }
    }

    /// <summary>
    /// Removes the gizmo.
    /// </summary>
    public void removeGizmo() {
      if ( gizmoObj != null ) {
        // Clearing the field lets addGizmo build a fresh handle, and it stops Update from running
        // the mover.
        DestroyImmediate( gizmoObj );
        gizmoObj = null;
      }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update() {
      // The mover returns true only on the frame a drag starts. Each target's pose is then
      // recorded before it is re-pinned, giving the undo queue the pre-drag pose.
      bool recordMove = false;
      if ( gizmoObj != null && mover != null ) {
        recordMove = mover.update();
      }
      // Targets are re-pinned every frame, even with no handle or mover, so they always follow
      // this transform.
      foreach ( Target target in targets ) {
        if ( recordMove ) {
          EditorGui.Self.undoQueue.addMoveEvent( target.transform, target.transform.position, target.transform.rotation );
        }
        target.transform.position = transform.TransformPoint( target.localPosition );
        target.transform.rotation = transform.rotation * target.localRotation;
      }
      if ( gizmoObj != null ) {
        // In local space the handle lines up with this transform's axes; otherwise it is held at
        // world identity.
        if ( localSpace ) {
          gizmoObj.transform.localRotation = Quaternion.identity;
        }
        else {
          gizmoObj.transform.rotation = Quaternion.identity;
        }
      }
    }
  }

  abstract class GizmoMover {
    public abstract bool update();

    // Draw a world-space plane from a position and normal
    protected void DrawPlane( Vector3 position, Vector3 normal ) {
      Vector3 v3;

      if ( normal.normalized != Vector3.forward )
        v3 = Vector3.Cross( normal, Vector3.forward ).normalized * normal.magnitude;
      else
        v3 = Vector3.Cross( normal, Vector3.up ).normalized * normal.magnitude;

      var corner0 = position + v3;
      var corner2 = position - v3;
      var q = Quaternion.AngleAxis( 90.0f, normal );
      v3 = q * v3;
      var corner1 = position + v3;
      var corner3 = position - v3;

      Debug.DrawLine( corner0, corner2, Color.green );
      Debug.DrawLine( corner1, corner3, Color.green );
      Debug.DrawLine( corner0, corner1, Color.green );
      Debug.DrawLine( corner1, corner2, Color.green );
      Debug.DrawLine( corner2, corner3, Color.green );
      Debug.DrawLine( corner3, corner0, Color.green );
      Debug.DrawRay( position, normal, Color.red );
    }
  }

  /// <summary>
  /// Moves the Gizmo along one axis. Each frame it measures the drag from where the press began,
  /// not from the previous frame.
  /// </summary>
  class GizmoMoverPosition : GizmoMover {
    /// <summary>
    /// World position at press time, after snapping. Drag offsets are measured from here, and the
    /// undo event restores it.
    /// </summary>
    private Vector3 startPoint;
    private bool moving;
    /// <summary>
    /// Normal of the drag plane. The plane is chosen to contain the dragged axis.
    /// </summary>
    private Vector3 direction;
    /// <summary>
    /// Where the press landed on the drag plane, relative to startPoint. Subtracting it keeps the
    /// handle from jumping to the cursor.
    /// </summary>
    private Vector3 offset;
    private string mode;
    private Gizmo gizmo;
    private Transform transform;

    public GizmoMoverPosition( Gizmo _gizmo, Transform _transform ) {
      gizmo = _gizmo;
      transform = _transform;
    }

    private bool localSpace {
      get {
        return gizmo.localSpace;
      }
    }

    /// <summary>
    /// With no grid the point comes back unchanged. In local space p is a point in this transform's
    /// space, so it goes to world, to grid space, and back again. Half a cell is added on each axis
    /// before SnapToGrid; for example, a cellWidth of 2 adds (1,1,1).
    /// </summary>
    private Vector3 SnapOnGrid( Vector3 p, bool localSpace ) {
      if ( gizmo.grid != null ) {
        if ( localSpace ) {
          p = transform.TransformPoint( p );
        }
        p = gizmo.grid.inverseTransformPosition( p );
        Vector3 gizmoOffset = new Vector3(1,1,1);
        p = ( p + gizmoOffset*gizmo.grid.cellWidth * 0.5f ).SnapToGrid( gizmo.grid.cellWidth, gizmo.grid.offset, gizmoOffset );
        p = gizmo.grid.transformPosition( p );
        if ( localSpace ) {
          p = transform.InverseTransformPoint( p );
        }
      }
      return p;
    }

    public override bool update() {
      bool r = false;
      if ( Input.GetMouseButtonDown( 0 ) ) {
        GameObject go = RaycastGizmo();
        // The position is snapped on every press, even when no handle is hit.
        transform.position = SnapOnGrid( transform.position, false );
        startPoint = transform.position;
        if ( go != null ) {
          r = true;
          moving = true;
          mode = go.name;
          Vector3 camDirection = transform.position - EditorCamera.Self.transform.position;
          if ( localSpace ) {
            camDirection = transform.InverseTransformPoint(EditorCamera.Self.transform.position);
          }
          // Zeroing the camera vector's component on the dragged axis makes it perpendicular to
          // that axis. Used as the plane normal, it gives a plane that contains the axis and faces
          // the camera as far as it can.
          if ( go.name == "X" ) {
            camDirection.x = 0;
          }
          if ( go.name == "Z" ) {
            camDirection.z = 0;
          }
          if ( go.name == "Y" ) {
            camDirection.y = 0;
          }
          direction = -camDirection.normalized;
          if ( localSpace ) {
            direction = transform.TransformDirection( direction );
          }
        }
        if ( localSpace ) {
          offset = transform.InverseTransformPoint( RaycastPlane( startPoint, direction ) );
        }
        else {
          offset = RaycastPlane( startPoint, direction );
        }
      }

      if ( Input.GetMouseButtonUp( 0 ) ) {
        if ( moving ) {
          moving = false;
          EditorGui.Self.undoQueue.addMoveEvent( transform, startPoint, transform.rotation );
          EditorGui.Self.undoQueue.registerMoveEvent();
        }
      }

      if ( moving ) {
        // The position is reset to startPoint before translating, so each frame applies the whole
        // drag since the press rather than adding to the last frame's move.
        Vector3 collidePoint = RaycastPlane( startPoint, direction );
        transform.position = startPoint;
        if ( localSpace ) {
          collidePoint = transform.InverseTransformPoint( collidePoint );
        }
        // Keeping only the dragged axis's component limits motion to that axis.
        collidePoint -= offset;
        if ( mode == "X" ) {
          collidePoint.y = 0;
          collidePoint.z = 0;
        }
        if ( mode == "Y" ) {
          collidePoint.x = 0;
          collidePoint.z = 0;
        }
        if ( mode == "Z" ) {
          collidePoint.y = 0;
          collidePoint.x = 0;
        }
        collidePoint = SnapOnGrid( collidePoint, localSpace );
        // InverseTransformPoint divides by the scale, and Translate in self space applies rotation
        // only, so multiplying by localScale restores world distance. Example: with scale 2, a
        // 4-unit world drag on X becomes local 2, then 4 again.
        if ( localSpace ) {
          for ( int i = 0; i < 3; ++i ) {
            collidePoint[i] *= transform.localScale[i];
          }
          transform.Translate( collidePoint );
        }
        else {
          transform.Translate( collidePoint, Space.World );
        }

      }

      return r;
    }

    public GameObject RaycastGizmo() {
      Ray ray = EditorCamera.SelfCam.ScreenPointToRay( Input.mousePosition );
      RaycastHit hitInfo;
      // Checks only the gizmo layer, up to 10000 units, so scene geometry cannot block the handle.
      if ( Physics.Raycast( ray, out hitInfo, 10000, 1 << GameOptions.gizmoLayer ) ) {
        return hitInfo.transform.gameObject;
      }
      return null;
    }

    public Vector3 RaycastPlane( Vector3 point, Vector3 direction ) {
      // Returns the hit relative to point. On a miss the fallback gives startPoint + offset −
      // point, which equals offset when point is startPoint. In world space the drag then becomes
      // zero and the Gizmo stays at startPoint.
      return RaycastPlane( EditorCamera.SelfCam.ScreenPointToRay( Input.mousePosition ), point, direction ) - point;
    }

    public Vector3 RaycastPlane( Ray ray, Vector3 point, Vector3 direction ) {
      Plane plane = new Plane( direction, point );
      float rayDistance;

      if ( plane.Raycast( ray, out rayDistance ) ) {
        Vector3 collidePoint = ray.GetPoint( rayDistance );
        return collidePoint;
      }
      return startPoint + offset;
    }
  }

  /// <summary>
  /// Rotates the Gizmo about the grabbed axis. Unlike the position mover, each frame's rotation is
  /// added to the previous one.
  /// </summary>
  class GizmoMoverRotation : GizmoMover {
    private Quaternion startRotation;
    private bool moving;
    private string mode;
    private Vector3 clickPoint;
    private Transform transform;
    private Gizmo gizmo;

    public GizmoMoverRotation( Gizmo _gizmo, Transform _transform ) {
      gizmo = _gizmo;
      transform = _transform;
    }

    public override bool update() {
      bool r = false;
      if ( Input.GetMouseButtonDown( 0 ) ) {
        GameObject go = RaycastGizmo();
        if ( go != null ) {
          r = true;
          moving = true;
          mode = go.name;
          startRotation = transform.rotation;
        }
      }

      if ( Input.GetMouseButtonUp( 0 ) ) {
        if ( moving ) {
          moving = false;
          // Restores the rotation taken at press time, so undo returns to the pre-drag
          // orientation.
          EditorGui.Self.undoQueue.addMoveEvent( transform, transform.position, startRotation );
          EditorGui.Self.undoQueue.registerMoveEvent();
        }
      }

      mouseDrag();

      return r;
    }

    public void mouseDrag() {
      float axis = 0;


      if ( moving ) {
        // The angle in degrees is (Mouse X + Mouse Y) × fixedDeltaTime × 20. Example: an axis sum
        // of 1 with fixedDeltaTime 0.02 gives 0.4° for that frame.
        axis = ( Input.GetAxis( "Mouse X" ) + Input.GetAxis( "Mouse Y" ) ) * Time.fixedDeltaTime;
        axis *= 20;
        Space space = Space.World;
        if ( gizmo.localSpace ) {
          space = Space.Self;
        }
        if ( mode == "X" ) {
          transform.Rotate( Vector3.right * axis, space );
        }
        if ( mode == "Y" ) {
          transform.Rotate( Vector3.up * axis, space );

        }

        if ( mode == "Z" ) {
          transform.Rotate( Vector3.forward * axis, space );
        }

      }
    }

    public GameObject RaycastGizmo() {
      Ray ray = EditorCamera.SelfCam.ScreenPointToRay( Input.mousePosition );
      RaycastHit hitInfo;
      if ( Physics.Raycast( ray, out hitInfo, 10000, 1 << GameOptions.gizmoLayer ) ) {
        return hitInfo.transform.gameObject;
      }
      return null;
    }

    public Vector3 RaycastPlane( Vector3 point, Vector3 direction ) {
      return RaycastPlane( EditorCamera.SelfCam.ScreenPointToRay( Input.mousePosition ), point, direction ) - point;
    }

    public Vector3 RaycastPlane( Ray ray, Vector3 point, Vector3 direction ) {
      Plane plane = new Plane( direction, point );
      float rayDistance;

      if ( plane.Raycast( ray, out rayDistance ) ) {
        Vector3 collidePoint = ray.GetPoint( rayDistance );
        return collidePoint;
      }

      // On a miss this returns -Vector3.one rather than the startPoint-based fallback the position
      // mover uses.
      return -Vector3.one;
    }
  }


}
