/*
 * Draws lines and curves in the immediate-mode GUI by rotating GUI.matrix and laying a texture
 * along each segment. The Color overloads first recolor one shared 1x3 texture. Curves are sampled
 * from CRSpline or CubicBez into points and drawn as straight segments between neighbouring
 * points.
 */
using UnityEngine;

public static class LineGuiHelper
{
  static Texture2D _coloredLineTexture = null;
  static Color _coloredLineColor;
  
  public static Vector2 offset = Vector2.zero;
  
  public static float scale;

  public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color)
  {
    DrawLine(lineStart, lineEnd, color, 1);
  }

  public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
  {
    createColorLineTexture(color);
    DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
  }
  
  public static void createColorLineTexture(Color color)
  {
    if (_coloredLineTexture == null)
      _coloredLineTexture = new Texture2D(1, 3);
    _coloredLineColor = color;
    // The top and bottom rows take the color fully opaque while the middle row keeps its alpha,
    // and bilinear filtering blends them across the thickness.
    _coloredLineTexture.SetPixel(0, 0, new Color(_coloredLineColor.r, _coloredLineColor.g, _coloredLineColor.b,1));
    _coloredLineTexture.SetPixel(0, 1, _coloredLineColor); 
    _coloredLineTexture.SetPixel(0, 2, new Color(_coloredLineColor.r, _coloredLineColor.g, _coloredLineColor.b,1));
    _coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
    _coloredLineTexture.Apply();
    _coloredLineTexture.filterMode = FilterMode.Bilinear;
  }

  public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
  {
    // skip the line if either end lies too far outside the screen
    Vector2 guiStart = GUIUtility.GUIToScreenPoint(lineStart);
    // A line is skipped whole, not clipped, when either end lies more than 10 pixels outside the
    // screen.
    if (guiStart.x < -10 || guiStart.x > Screen.width+10 || guiStart.y < -10 || guiStart.y > Screen.height+10) return;
    
    guiStart = GUIUtility.GUIToScreenPoint(lineEnd);
    if (guiStart.x < -10 || guiStart.x > Screen.width+10 || guiStart.y < -10 || guiStart.y > Screen.height+10) return;
    
    Vector2 lineVector = lineEnd - lineStart;
    // 57.2957795 converts radians to degrees. Atan covers only -90 to 90, so left-pointing lines
    // get 180 added: (0,0) to (-10,0) gives 0, then 180. A vertical line divides by zero, and Atan
    // of infinity gives 90 or -90.
    float rot = 57.2957795f * Mathf.Atan(lineVector.y / lineVector.x);
    if (lineVector.x < 0)
      rot += 180;

    if (thickness < 1)
      thickness = 1;
    // thickness/2 is integer division, so thickness 3 gives offset 1, which centres the strip on
    // lineStart.
    int offset = (int)Mathf.Floor(thickness / 2);
    
    Matrix4x4 matrix = GUI.matrix;
    GUIUtility.RotateAroundPivot(rot, GUI.matrix.MultiplyPoint(lineStart));
    GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - offset, lineVector.magnitude + 1, thickness), texture);
    GUI.matrix = matrix;
  }


  public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
  {
  		DrawLine(lineStart, lineEnd, texture, 1);
  }
  
  public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
  {
    Vector2 lineVector = lineEnd - lineStart;
    float rot = 57.2957795f * Mathf.Atan(lineVector.y / lineVector.x);
    if (lineVector.x < 0)
      rot += 180;

    if (thickness < 1)
      thickness = 1;
    int offset = Mathf.CeilToInt(thickness / 2);
	
    Rect lineRect = new Rect(lineStart.x, lineStart.y - offset, Vector2.Distance(lineStart,lineEnd), thickness);

    // Rotates around lineStart, tiles the texture at its native size inside a group clipped to the
    // line rect, then rotates back by -rot instead of restoring a saved matrix.
    GUIUtility.RotateAroundPivot(rot, lineStart);
    GUI.BeginGroup(lineRect);
    int width = Mathf.RoundToInt(lineRect.width);
    int height = Mathf.RoundToInt(lineRect.height);
    for (int y = 0; y < height; y += texture.height)
    {
      for (int x = 0; x < width; x += texture.width)
      {
        GUI.DrawTexture(new Rect(x, y, texture.width, texture.height), texture);
      }
    }
    GUI.EndGroup();
    GUIUtility.RotateAroundPivot(-rot, lineStart);
  }
  
  public static void DrawSpline(Vector2[] _vertex, int numOfSegments, Color color, int thickness = 1, bool dotted = false)
  {
  	createColorLineTexture(color);
  	DrawSpline(_vertex, numOfSegments, _coloredLineTexture, thickness, dotted);
  }
  
  public static void DrawSpline(Vector2[] _vertex, int numOfSegments, Texture2D texture, int thickness = 1, bool dotted = false)
  {
	 CRSpline sp = new CRSpline();
  
    Vector2[] drawPoints = new Vector2[numOfSegments];
    drawPoints[0] = _vertex[0];
	for (int i=0; i<numOfSegments; i++)
    {
      // numOfSegments counts sample points, giving one fewer drawn segment. For example, 5 gives t
      // = 0, 0.25, 0.5, 0.75, 1.
      float t = i/(float)(numOfSegments-1);
      Vector2 pixel = sp.Interp2D(_vertex, t);
      drawPoints[i] = pixel;
    }
    
    for (int i=0; i<drawPoints.Length-1; i++) {
    	// Dotted mode draws segments in pairs: i/2 runs 0,0,1,1,2,2, so segments 0, 1, 4, 5 are
    	// drawn and 2, 3, 6, 7 are skipped.
    	if (!dotted || (dotted && (i/2)%2==0))
			DrawLineStretched(drawPoints[i], drawPoints[i+1], texture, thickness);
	}
  }
  
  public static void DrawBez(Vector2 start, Vector2 end, Vector3 mid1, Vector2 mid2, int numOfSegments, Color color, int thickness = 1, bool dotted = false)
  {
  	createColorLineTexture(color);
    DrawBez(start, end, mid1, mid2, numOfSegments, _coloredLineTexture, thickness, dotted);
  }
  
  public static void DrawBez(Vector2 start, Vector2 end, Vector3 mid1, Vector2 mid2, int numOfSegments, Texture2D texture, int thickness = 1, bool dotted = false)
  {
	 CubicBez bz = new CubicBez(start, end, mid1, mid2);
  
    Vector2[] drawPoints = new Vector2[numOfSegments];
	for (int i=0; i<numOfSegments; i++)
    {
      float t = i/(float)(numOfSegments-1);
      Vector2 pixel = bz.Interp(t);
      drawPoints[i] = pixel;
    }
    
    for (int i=0; i<drawPoints.Length-1; i++) {
    	if (!dotted || (dotted && (i/2)%2==0))
			DrawLineStretched(drawPoints[i], drawPoints[i+1], texture, thickness);
	}
  }
}
