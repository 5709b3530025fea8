/*
 * Lets the editor place a rectangle of copies by dragging the marker. On mouse down it records the
 * marker's cell, and while the button is held it sizes and moves a TileableObjectGizmo preview. On
 * release it moves the marker to every cell of the rectangle and places a copy at each one. The
 * preview gizmo is created when this object becomes the marker and destroyed with it.
 */
using UnityEngine;

public class Tileable3dObject : CustomObjectPlacer {

    public float tileSize = 1;


    TileableObjectGizmo gizmo;
    Vector2? clickPoint = null;
    bool isMarker = false;

    void Awake () {
        // Disables itself when no EditorGui exists, so updateEditor does not run.
        if (!EditorGui.singletonExists) {
            enabled = false;
        }
    }
    void OnMarker () {
        isMarker = true;

        gizmo = TileableObjectGizmo.create();
        gizmo.offset = tileSize;

        gizmo.original = gameObject;
    }

    private void OnDestroy () {
        if (gizmo != null)
            Destroy( gizmo.gameObject );
    }

    /// <summary>
    /// Returns the cell as (x, z, y), so casting the result to Vector2 gives (cellX, cellZ); with
    /// tileSize 1, (2.4, 0, 5.9) becomes (2, 5).
    /// </summary>
    Vector3 fixPointCoordinate ( Vector3 p ) {
        return new Vector3(
            Mathf.FloorToInt(p.x / tileSize),
            Mathf.FloorToInt(p.z / tileSize),
            Mathf.FloorToInt(p.y / tileSize)
        );
    }

    public override void updateEditor () {

        // Any exception while reading the marker rotation is ignored.
        try {
            gizmo.rotation = EditorGui.Self.getMarker().transform.rotation;
        } catch { }

        if (Input.GetMouseButtonDown( 0 )) {
            gizmo.gameObject.SetActive( true );
            var p = EditorGui.Self.getMarker().transform.position;
            clickPoint = ( Vector2 )fixPointCoordinate( p );
        }


        if (clickPoint != null) {
            // The adjustments below turn the signed difference into a tile count that includes
            // both end cells. Clicking (0,0) and dragging to (2,0) gives diff (-2,0), then x
            // becomes -3 and y becomes 1, which covers 3 by 1 cells, with gfix ending at (0,0).
            var diff = ( Vector2 )clickPoint - ( Vector2 )fixPointCoordinate( EditorGui.Self.getMarker().transform.position );

            if (diff.x < 0) diff.x -= 1;
            if (diff.y > 0) diff.y += 1;

            gizmo.transform.rotation = Quaternion.Euler( 0, 180, 0 );

            var gfix = Vector2.up;
            if (diff.x > 0) {
                gfix.x += 1;
                diff.x += 1;
            }
            if (diff.x < 0) gfix.x += 1;
            if (diff.y < 0) diff.y -= 1;

            if (diff.x == 0) {
                diff.x = 1;
                gfix.x += 1;
            }
            if (diff.y == 0) diff.y = 1;


            gfix -= Vector2.one;

            // On the release frame GetMouseButton is already false, so the gizmo is hidden before
            // placement.
            if (Input.GetMouseButton( 0 )) {
                gizmo.size = fixPointCoordinate( ( new Vector3( diff.x, diff.y, 1 ) ) );
                gizmo.transform.position = fixPointCoordinate( ( Vector3 )(( Vector2 )clickPoint+gfix )) + Vector3.up * (transform.position.y + 0.5f) + new Vector3( 1, 0, 1 ) * tileSize * 0.5f;
            } else {
                gizmo.gameObject.SetActive( false );
            }

            // Each cell steps away from the click cell toward the cursor. In the example above
            // xfix stays positive, which places cells (0,0), (1,0) and (2,0); the marker is left
            // on the last cell.
            if (Input.GetMouseButtonUp( 0 )) {
                for (int x = 0; x < Mathf.Abs( diff.x ); x++) {
                    for (int y = 0; y < Mathf.Abs( diff.y ); y++) {

                        float xfix = x;
                        if (diff.x > 0) xfix = -xfix;
                        float yfix = y;
                        if (diff.y > 0) yfix = -yfix;

                        var tile = ( Vector2 )clickPoint + new Vector2( xfix, yfix );
                        EditorGui.Self.getMarker().transform.position = new Vector3( tile.x, 0, tile.y ) * tileSize;
                        EditorGui.Self.placeMarker();
                    }
                }
                clickPoint = null;
            }
        }
    }
}
