/*
 * Builds a flat mesh of soft-edged quads over a set of tile positions and fades it in or out.
 * rebuild turns each position into one white quad and drops alpha to zero on the corners that
 * border missing tiles, so the covered area fades at its edges. hide and show record the time of
 * the change. Update then ramps the material alpha over half a second and afterwards enables or
 * disables the renderer to match.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(MeshFilter))]
public class FogOfWarRenderer : MonoBehaviour
{
    private Mesh mesh;
    public Material material;
    private Renderer rend;
    private int colorPropertyIndex;
    private float lastChange;

    public float quadSize = 1f;
    private Quaternion rotation = Quaternion.Euler(90, 0, 0);
    public Vector3 offset = Vector3.zero;

    private bool visible = true;

    private void Awake()
    {
        colorPropertyIndex = GameOptions.shaderPropertyId_Color;
        rend = GetComponent<Renderer>();
        mesh = new Mesh();
        mesh.MarkDynamic();
        GetComponent<MeshFilter>().sharedMesh = mesh;
        GetComponent<Renderer>().sharedMaterial = material;
        // Reading Renderer.material after assigning the shared one gives this renderer its own
        // instance, so the alpha fade touches no other object that uses the asset.
        material = GetComponent<Renderer>().material;

        GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    public void rebuild(Vector2[] positions)
    {
        TilesShape tilesShape = new TilesShape();

        for (int n = 0; n < positions.Length; n++)
        {
            Vector2 v = positions[n];

            tilesShape.Add((int)v.x, (int)v.y);
        }

        // The neighbour lookups below use doubled coordinates, such as (x-1)*2, against the shape
        // returned here.
        tilesShape = tilesShape.DoubleSize();

        int quadCounter = positions.Length * 4;

        Vector3[] vertices = new Vector3[quadCounter];
        int[] indices = new int[quadCounter];
        Color[] colors = new Color[quadCounter];


        for (int j = 0, J = positions.Length; j < J; j++)
        {
            int n = j * 4;
            int n3 = n + 3;
            int n2 = n + 2;
            int n1 = n + 1;
            int n0 = n + 0;

            // Tile coordinates are scaled to world units; the rotation then lays the quad flat on
            // the horizontal plane, and offset shifts it.
            Vector3 basePosition = positions[j] * quadSize;

            vertices[n0] = rotation * (new Vector3(0, 0, 0) + basePosition) + offset;
            vertices[n1] = rotation * (new Vector3(quadSize, 0, 0) + basePosition) + offset;
            vertices[n2] = rotation * (new Vector3(quadSize, quadSize, 0) + basePosition) + offset;
            vertices[n3] = rotation * (new Vector3(0, quadSize, 0) + basePosition) + offset;


            // Each quad lists its four vertices in reverse order, n3 down to n0, which flips its
            // facing relative to the order they were created in.
            indices[n0] = n3;
            indices[n1] = n2;
            indices[n2] = n1;
            indices[n3] = n0;

            Color c = Color.white;

            colors[n0] = c;
            colors[n1] = c;
            colors[n2] = c;
            colors[n3] = c;

            int x = (int)positions[j].x;
            int y = (int)positions[j].y;
            // Edge fade example: for tile (3,5), a missing neighbour at (2,5), looked up as
            // (4,10), zeroes alpha on n0 and n3, the quad's corners at local x 0.
            if (!tilesShape.Contains(new Tile3dBehaviour.Coord((x - 1) * 2, y * 2)))
            {
                colors[n0].a = 0;
                colors[n3].a = 0;
            }

            if (!tilesShape.Contains(new Tile3dBehaviour.Coord((x + 1) * 2, y * 2)))
            {
                colors[n1].a = 0;
                colors[n2].a = 0;
            }

            if (!tilesShape.Contains(new Tile3dBehaviour.Coord(x * 2, (y - 1) * 2)))
            {
                colors[n0].a = 0;
                colors[n1].a = 0;
            }

            if (!tilesShape.Contains(new Tile3dBehaviour.Coord(x * 2, (y + 1) * 2)))
            {
                colors[n2].a = 0;
                colors[n3].a = 0;
            }

            // Diagonal checks clear only the one corner shared with a missing diagonal neighbour,
            // so inner corners fade as well.
            if (!tilesShape.Contains(new Tile3dBehaviour.Coord((x - 1) * 2, (y - 1) * 2)))
            {
                colors[n0].a = 0;
            }

            if (!tilesShape.Contains(new Tile3dBehaviour.Coord((x + 1) * 2, (y - 1) * 2)))
            {
                colors[n1].a = 0;
            }

            if (!tilesShape.Contains(new Tile3dBehaviour.Coord((x - 1) * 2, (y + 1) * 2)))
            {
                colors[n3].a = 0;
            }

            if (!tilesShape.Contains(new Tile3dBehaviour.Coord((x + 1) * 2, (y + 1) * 2)))
            {
                colors[n2].a = 0;
            }
        }
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.SetIndices(indices, MeshTopology.Quads, 0);
    }

    private void Update()
    {
        float du = 0.5f;
        // Example: 0.25 s after hide, f is 0.5 and alpha is 0.5; a quarter second later the ramp
        // stops and the renderer is switched off.
        float f = (EvilTimer.gameplayTimer.time - lastChange) / du;

        if (f <= 1)
        {
            Color c = material.GetColor(colorPropertyIndex);
            if (visible)
            {
                c.a = f;
            }
            else
            {
                c.a = 1 - f;
            }
            material.SetColor(colorPropertyIndex, c);
        }
        else
        {
            // The renderer is switched off only once the fade-out is over.
            if (visible && !rend.enabled)
            {
                rend.enabled = true;
            }
            if (!visible && rend.enabled)
            {
                rend.enabled = false;
            }
        }
    }

    public void hide()
    {
        if (!visible)
        {
            return;
        }

        visible = false;
        lastChange = EvilTimer.gameplayTimer.time;
    }

    public void show()
    {
        if (visible)
        {
            return;
        }

        visible = true;
        // The renderer is enabled at once, so the fade-in is visible from its first frame.
        rend.enabled = true;
        lastChange = EvilTimer.gameplayTimer.time;
    }
}
