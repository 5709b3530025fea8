/*
 * Draggable quad handles are placed along chosen local axes, and mouse drags on them become a
 * tiled origin and size. createHandles builds a pair of handles for each enabled axis, just past
 * objectBounds. Each handle's name holds its axis digit and sign. updateDrag picks a handle with a
 * ray from the editor camera on mouse press. It then slides the handle across a plane and turns
 * the movement into units of originalBounds.size, added to currentSize (+ handles) or
 * currentOrigin (− handles). On release it commits the value and recreates the handles. Subclasses
 * set the bounds and call createHandles and destroyHandles around editing.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandlesBehaviour : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and created by whichever Start runs first while it is still null.
	/// </summary>
	static Material arrowMaterial = null;

	public virtual void Start()
	{
		if ( arrowMaterial == null )
		{
			arrowMaterial = new Material ( Shader.Find ( "JALVAVO/lineAlwaysTop" ) );
			arrowMaterial.SetTexture ( 0, Resources.Load ( "GUI/gizmo_arrow_left" ) as Texture );
		}
	}

	/// <summary>
	/// updateDrag only reacts to ray hits on objects held in this list.
	/// </summary>
	List<GameObject> handles = new List<GameObject>();
	protected void createHandles()
	{
		if( x ) createHandle ( 0 );
		if( y ) createHandle ( 1 );
		if( z ) createHandle ( 2 );
	}

	protected void destroyHandles()
	{
		foreach ( GameObject go in handles )
		{
			DestroyImmediate ( go );
		}
		handles.Clear();
	}


	/// <summary>
	/// Builds the "+" and "−" handles for one axis (0 = x, 1 = y, 2 = z). The name's first
	/// character is the axis and the second is the sign, and updateDrag parses both back out, e.g.
	/// "1+Gizmo".
	/// </summary>
	void createHandle ( int axes )
	{
		var go = GameObject.CreatePrimitive ( PrimitiveType.Quad );
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one * 4;
		go.GetComponent<Renderer>().material = arrowMaterial;
		go.name = axes + "+Gizmo";
		go.transform.localPosition = objectBounds.center;
		
		// kinda a hack, but make sure we can access it via the editor camera
		go.layer = GameOptions.gizmoLayer;
		
		Vector3 v3 = Vector3.zero;
		// Each handle sits 5 units past the bounds face, e.g. extents.x 2 puts the x handles at
		// center ±7.
		v3[axes] = objectBounds.extents[axes] + 5f;
		go.transform.localPosition += v3;
		Vector3 euler = Vector3.zero;
		
		if( axes == 0 )
		{
			euler = new Vector3 ( 0, 0, 0 );
			euler.y += 180;
		}

		if( axes == 1 )
		{
			euler = new Vector3( 0, 0, -90 );
		}

		if( axes == 2 )
		{
			euler = new Vector3 ( 0, -90, 0 );
			euler.y += 180;
		}
		
		go.transform.localRotation = Quaternion.Euler ( euler );
		// The collider is what lets the Physics.Raycast in updateDrag hit the quad.
		go.AddComponent<BoxCollider>();
		handles.Add ( go );


		// opposite direction
		go = GameObject.CreatePrimitive ( PrimitiveType.Quad );
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one * 4;
		go.GetComponent<Renderer>().material = arrowMaterial;
		go.name = axes + "-Gizmo";
		go.transform.localPosition = objectBounds.center;
		
		// kinda a hack, but make sure we can access it via the editor camera
		go.layer = GameOptions.gizmoLayer;
		
		v3 = Vector3.zero;
		v3[axes] = -( objectBounds.extents[axes] + 5f );
		go.transform.localPosition += v3;
		euler = Vector3.zero;

		if( axes == 0 )
		{
			euler = new Vector3 ( 0, 0, 0 );
		}

		if( axes == 1 )
		{
			euler = new Vector3 ( 0, 0, 90 );
		}

		if( axes == 2 )
		{
			euler = new Vector3 ( 0, 90, 0 );
		}
		
		go.transform.localRotation = Quaternion.Euler ( euler );
		go.AddComponent<BoxCollider>();
		handles.Add ( go );
	}

	public bool x = false;
	public bool y = false;
	public bool z = false;
	public Bounds objectBounds;
	public Bounds originalBounds;
	float dragDirection = 1;
	protected Vector3 currentSize = Vector3.one;
	protected Vector3 currentOrigin = Vector3.zero;
	GameObject draggedHandle;
	Vector3 dragOffset;
	Vector3? clickOffset;
	int dragAxis;
	/// <summary>
	/// Returns true on every frame a handle is held, including the release frame, and false
	/// otherwise. The out values are always assigned.
	/// </summary>
	public bool updateDrag ( out Vector3 origin, out Vector3 size )
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			var ray = EditorCamera.SelfCam.ScreenPointToRay( Input.mousePosition );

			RaycastHit hit;
			// The mask only accepts hits on the gizmo layer set in createHandle, up to 1000 units
			// away.
			if ( Physics.Raycast ( ray, out hit, 1000, 1 << GameOptions.gizmoLayer ) )
			{
				if( handles.Contains ( hit.collider.gameObject ) )
				{
					draggedHandle = hit.collider.gameObject;
					// Stores the handle's local position at press time. clickOffset is cleared so
					// the first drag frame records a baseline.
					dragOffset = transform.InverseTransformPoint ( hit.collider.gameObject.transform.position );
					clickOffset = null;
					dragAxis = int.Parse ( draggedHandle.name[0].ToString() );
					if ( draggedHandle.name[1] == '+' )
					{
						dragDirection = 1;
					}
					else
					{
						dragDirection = -1;
					}
				}
			}
		}

		if( draggedHandle != null )
		{
			float delta = 0;
			Vector3 dragDir = Vector3.zero;

			// The plane normal is local up for the x and z handles and local x for y handles, so
			// the drag axis always lies in the plane.
			if( dragAxis == 0 || dragAxis == 2 )
			{
				dragDir[1] = 1;
			}
			else
			{
				dragDir[0] = 1;
			}
			
			Vector3 dragPos = RaycastPlane ( transform.TransformPoint ( dragOffset ), transform.TransformDirection ( dragDir ) );
			// Turns the world-space offset from the handle into local axes. Zeroing the other
			// components then keeps only movement along the drag axis.
			dragPos = transform.InverseTransformPoint ( transform.position + dragPos );
			for( int i=0; i<3; i++ )
			{
				if( i != dragAxis )
				{
 					dragPos[i] = 0;
                }
			}
			
			if ( !clickOffset.HasValue )
			{
 				clickOffset = dragPos;
			}

			// Zero on the first frame, because clickOffset was just set to dragPos.
			delta = dragPos[dragAxis] - clickOffset.Value[dragAxis];
			dragPos = transform.TransformPoint ( dragPos + dragOffset - clickOffset.Value );
			draggedHandle.transform.position = dragPos;
			
			Vector3 so = Vector3.zero;
			if( dragDirection > 0 )
				so = currentSize;
			else
				so = currentOrigin;

			// Converts local distance into tile units. For example, size 1 plus a 3-unit drag over
			// a 2-unit tile gives 2.5. Size can't fall below 1 and origin can't rise above 0.
			so[dragAxis] += delta / originalBounds.size[dragAxis];
			if( dragDirection > 0 && so[dragAxis] < 1 )
			{
				so[dragAxis] = 1;
			}
			
			if( dragDirection < 0 && so[dragAxis] > 0 )
			{
				so[dragAxis] = 0;
			}

			if( Input.GetMouseButtonUp( 0 ) )
			{
				if( dragDirection > 0 )
				{
					currentSize = so;
				}
				else
				{
					currentOrigin = so;
				}
				draggedHandle = null;
				// Handles are rebuilt from objectBounds as the caller last set it, so they move to
				// the new edges.
				destroyHandles();
				createHandles();
				origin = currentOrigin;
				size = currentSize;
			}
			else
			{
				// While dragging, the preview value is returned without being committed.
				if( dragDirection > 0 )
				{
					origin = currentOrigin;
					size = so;
				}
				else
				{
					origin = so;
					size = currentSize;
				}

			}

			
			return true;
		}

		origin = currentOrigin;
		size = currentSize;
		return false;
	}

	/// <summary>
	/// Returns the hit point minus point. A miss yields Vector3.zero from the overload below, so
	/// the result is −point.
	/// </summary>
	public Vector3 RaycastPlane ( Vector3 point, Vector3 direction )
	{
		Ray ray = EditorCamera.SelfCam.ScreenPointToRay( Input.mousePosition );
		return RaycastPlane( ray, point, direction) - point;
	}

	/// <summary>
	/// Plane.Raycast fails when the ray is parallel to the plane or points away from it.
	/// </summary>
	public Vector3 RaycastPlane ( Ray ray, Vector3 point, Vector3 direction ) 
	{
        Plane plane = new Plane( direction, point );
        
		float enter;

        if( plane.Raycast( ray, out enter)) 
		{
            Vector3 dragPos = ray.GetPoint(enter);
            return dragPos;
		}

		return Vector3.zero;
	}
}
