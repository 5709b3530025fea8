/*
 * Draws a small axis indicator into a GUI rectangle. An orthographic camera renders a copy of the
 * "Gizmo" handle into a RenderTexture, and OnGUI draws that texture on screen. UpdateRotation
 * turns the copy opposite to the editor camera so its axes show how the scene is viewed. init must
 * run first, since it creates the texture, camera and handle that the other methods use.
 */
using UnityEngine;

namespace BelnoTec.Utils {
  public class GizmoGui {
    // gizmo
    public GameObject gizmoObj;

    // Ortho cam
    public GameObject gizmoCamera;

    /// <summary>
    /// The gui texture.
    /// </summary>
    private RenderTexture guiTexture;

    private int width;
    private int height;

    public void init( int width, int height ) {
      this.width = width;
      this.height = height;

      // The 24 gives the texture a depth buffer so the handle's parts sort correctly.
      guiTexture = new RenderTexture( width, height, 24 );
      
      gizmoCamera = Object.Instantiate( Resources.Load( "OrthoIdentityCamera" ) ) as GameObject;
      gizmoCamera.GetComponent<Camera>().cullingMask |= 1 << GameOptions.evilGuiLayer;
      gizmoCamera.GetComponent<Camera>().targetTexture = guiTexture;
      // The float cast avoids integer division: 160×90 gives 1.78, where integer division would
      // give 1.
      gizmoCamera.GetComponent<Camera>().aspect = width / (float)height;
      // The camera sits at z = −1 and the handle at z = +1, so the handle is two units in front of
      // it.
      gizmoCamera.transform.position = Vector3.forward * -1;
      gizmoCamera.transform.rotation = Quaternion.identity;

      gizmoObj = Object.Instantiate( Resources.Load( "Gizmo" ) ) as GameObject;
      gizmoObj.transform.localPosition = Vector3.forward;
      gizmoObj.transform.localRotation = Quaternion.identity;
      // Turning off distance scaling keeps the indicator at a fixed size in the texture.
      gizmoObj.GetComponent<ScaleToCameraDistance>().enabled = false;

      Material mat = new Material( Shader.Find( "STUDIOEVIL/line" ) );

      float gizmoSize = 1f;

      Lines3D line3d = new Lines3D();
      System.Collections.Generic.List<Vector3> l3dPoint = new System.Collections.Generic.List<Vector3>();
      System.Collections.Generic.List<Color32> l3dColors = new System.Collections.Generic.List<Color32>();
      l3dPoint.Add( new Vector3( 0, 0, 0 ) );
      l3dPoint.Add( new Vector3( 0, gizmoSize, 0 ) );
      l3dColors.Add(Color.green);
      l3dColors.Add(Color.green);
      l3dPoint.Add( new Vector3( 0, 0, 0 ) );
      l3dPoint.Add( new Vector3( gizmoSize, 0, 0 ) );
      l3dColors.Add(Color.red);
      l3dColors.Add(Color.red);
      l3dPoint.Add( new Vector3( 0, 0, 0 ) );
      l3dPoint.Add( new Vector3( 0, 0, gizmoSize ) );
      l3dColors.Add(Color.blue); 
      l3dColors.Add(Color.blue);
      // Besides the three colored positive axes, gray lines mark the negative directions.
      l3dPoint.Add( new Vector3( 0, 0, 0 ) );
      l3dPoint.Add( new Vector3( 0, -gizmoSize, 0 ) );
      l3dColors.Add(Color.gray);
      l3dColors.Add(Color.gray);
      l3dPoint.Add( new Vector3( 0, 0, 0 ) );
      l3dPoint.Add( new Vector3( -gizmoSize, 0, 0 ) );
      l3dColors.Add(Color.gray);
      l3dColors.Add(Color.gray);
      l3dPoint.Add( new Vector3( 0, 0, 0 ) );
      l3dPoint.Add( new Vector3( 0, 0, -gizmoSize ) );
      l3dColors.Add(Color.gray);
      l3dColors.Add(Color.gray);

      line3d.colors = l3dColors.ToArray();
      line3d.drawSingleLines( l3dPoint.ToArray() );
      line3d.meshRenderer.material = mat;

      line3d.lineGameObject.transform.parent = gizmoObj.transform;
      line3d.lineGameObject.transform.localPosition = Vector3.zero;
      line3d.lineGameObject.transform.localRotation = Quaternion.identity;

      // Only the Position markers are shown, whatever the mode.
      foreach ( Transform t in gizmoObj.transform ) {
        if ( t.name == "line" ) continue;
        foreach ( Transform t2 in t.GetChild( 0 ) ) {
          t2.GetComponent<Renderer>().enabled = false;
          if ( t2.name == "Position" ) {
            t2.GetComponent<Renderer>().enabled = true;
          }
        }
      }

      gizmoObj.transform.localScale = Vector3.one * 0.7f;
      gizmoObj.DisableColliders( GameOptions.evilGuiLayer );
    }

    public void OnGUI( int x, int y ) {
      GUI.DrawTexture( new Rect( x, y, width, height ), guiTexture );
    }

    public void UpdateRotation() {
      if ( !EditorCamera.singletonExists ) {
        return;
      }
      Vector3 d = EditorCamera.Self.transform.rotation.eulerAngles;
      // Unity's euler order makes a rotation yaw × pitch × roll, so this product is the inverse of
      // the camera's yaw and pitch with roll left out. From the fixed camera, the handle's axes
      // then look as the world axes look from the editor camera.
      gizmoObj.transform.rotation = Quaternion.Inverse( Quaternion.Euler( d.x, 0, 0 ) ) * Quaternion.Inverse( Quaternion.Euler( 0, d.y, 0 ) );
    }

    /// <summary>
    /// Removes the gizmo.
    /// </summary>
    public void removeGizmo() {
      if ( gizmoObj != null ) {
        Object.Destroy( gizmoObj );
        gizmoObj = null;
      }
    }
  }
}
