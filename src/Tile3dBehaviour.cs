/*
 * Places a 3D tile on an integer grid and lifts it to its layer height. When the game is playing,
 * it hands the tile to TileMap3dManager and takes it out of the scene's prefabs. The OnMarker
 * methods put the editor grid into one-unit 3D snapping, track the grid height as the layer, and
 * copy that layer and the current map onto each placed copy.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class Tile3dBehaviour : MonoBehaviour {

    [Serializable] public class Coord {
        public int x, y;
        public Coord () { }
        public Coord ( int x, int y ) { this.x = x; this.y = y; }

        /// <summary>
        /// Puts x in the upper 16 bits and y in the lower 16 bits; Coord(2, 3) hashes to 131072 | 3
        /// = 131075.
        /// </summary>
        override public int GetHashCode () => ((x << 16) & unchecked(( int )0xFFFF0000)) | (y & 0x0000FFFF);
        override public bool Equals ( object obj ) => obj is Coord && Equals( ( Coord )obj );

        public bool Equals ( Coord p ) => x == p.x && y == p.y;

        public static explicit operator Vector2 ( Coord c ) => new Vector2( c.x, c.y );
        public static explicit operator Vector3 ( Coord c ) => new Vector3( c.x, c.y, 0 );

        /// <summary>
        /// Vector components are rounded to the nearest integer before they are added.
        /// </summary>
        public static Coord operator + ( Coord b, Vector2 c ) {
            Coord a = new Coord();
            a.x += b.x + Mathf.RoundToInt( c.x );
            a.y = b.y + Mathf.RoundToInt( c.y );
            return a;
        }
        public static Coord operator - ( Coord b, Vector2 c ) {
            Coord a = new Coord();
            a.x += b.x - Mathf.RoundToInt( c.x );
            a.y = b.y - Mathf.RoundToInt( c.y );
            return a;
        }
        public static Coord operator * ( Coord b, int c ) {
            Coord a = new Coord();
            a.x += b.x * c;
            a.y = b.y * c;
            return a;
        }
    }
    // options

    public string type;

    public Grounds groundType;
    /// <summary>
    /// debug only, dont edit it
    /// </summary>
    [HideInInspector] public TileMap3dManager.Tile tile;
    private short _layer;
    /// <summary>
    /// Half a cell on X and Z, so tiles sit at cell centers.
    /// </summary>
    public static Vector3 positionFixVector = new Vector3(0.5f*1f, 0, 0.5f* 1f);

    // properties

    public MeshRenderer myRenderer;

    // editor memory

    [HideInInspector] public Transform myTransform;
    /// <summary>
    /// Grid x comes from world X and grid y from world Z, both floored.
    /// </summary>
    public int x { get { return Mathf.FloorToInt( ( myTransform.position.x ) / 1f ); } }
    public int y { get { return Mathf.FloorToInt( ( myTransform.position.z ) / 1F ); } }
    [HideInInspector]
    public short layer { get => _layer; set => _layer = value; }


    void Awake () {
        myTransform = transform;
        name = name.Replace( "(Clone)", string.Empty );
    }

    /// <summary>
    /// Snapping, then layer height, then registration; registration runs last so the tile is
    /// registered in its final place.
    /// </summary>
    void Start () {


        init();
        updateLayer();
        checkRegistration();
    }

    bool isMarker = false;
    [HideInInspector] public string map = "";

    /// <summary>
    /// Floors X and Z and zeroes Y before adding the half-cell offset, so (3.7, 2, -1.2) becomes
    /// (3.5, 0, -1.5); updateLayer sets Y afterwards.
    /// </summary>
    public void init () {
        Vector3 oldPos = myTransform.position;
        myTransform.position = new Vector3( Mathf.Floor( oldPos.x / 1f )*1f, 0, Mathf.Floor( oldPos.z / 1f ))*1f + positionFixVector;
    }

    /// <summary>
    /// Only runs in play mode, on a non-marker object that has a GamePrefab.
    /// </summary>
    public void checkRegistration () {
        if (!isMarker && Application.isPlaying) {
            var gamePrefab = gameObject.GetComponent<GamePrefab>();
            if (gamePrefab != null) {
                TileMap3dManager.Self.RegisterTile( this );
                SceneManager.Self.removeGamePrefab( gamePrefab, true );
            }
        }
    }
    /// <summary>
    /// Y becomes the layer; a marker sits half a unit lower.
    /// </summary>
    public void updateLayer () {

        var newPosition = myTransform.localPosition;
        newPosition = new Vector3( newPosition.x, layer, newPosition.z );
        if (isMarker)
            myTransform.localPosition = new Vector3( newPosition.x, layer- 0.5f, newPosition.z ) ;
        else
            myTransform.localPosition = newPosition;
    }

    void OnMarker () {
        EditorGui.Self.set2Dmode( false );
        EditorGui.Self.editorGrid.currentMode = 1;
        EditorGui.Self.editorGrid.snapOnGrid = true;
        EditorGui.Self.editorGrid.set2Dmode( false );
        EditorGui.Self.editorGrid.cellWidth = 1f;
        isMarker = true;
    }

    /// <summary>
    /// Adds the half-cell offset again on every call.
    /// </summary>
    void OnMarkerUpdate () {
        transform.position += positionFixVector;
    }

    void OnMarkerGUI ( EditorGui.MarkerGuiInfo info ) {
        layer = ( short )EditorGui.Self.editorGrid.position.y;
        updateLayer();
    }

    /// <summary>
    /// Copies the marker's layer and the current map onto the placed copy.
    /// </summary>
    void OnMarkerPlace ( GameObject placed ) {
        var thisTileBehaviour = placed.GetComponent<Tile3dBehaviour>();
        layer = (short) EditorGui.Self.editorGrid.position.y;
        thisTileBehaviour.layer = layer;
        thisTileBehaviour.map = TileMap3dManager.Self.currentMap;
    }

    /// <summary>
    /// Snapping and registration only run in play mode, but the layer height is always applied.
    /// </summary>
    public void OnPreviewGeneration () {
        if (Application.isPlaying)
            init();
        updateLayer();
        if (Application.isPlaying)
            checkRegistration();
    }

}
