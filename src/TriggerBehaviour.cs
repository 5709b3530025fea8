/*
 * An editor user picks one child shape as the trigger volume, scales it and tints it, and trigger
 * contacts are forwarded as messages. Awake collects the children, gives each renderer its own
 * material and shows the first. OnEditorGUI draws a window with a shape list, scale fields, colour
 * fields and a swatch. The two trigger callbacks send enter and exit messages to each side's game
 * unit, carrying the other side's name field. Save and load store the chosen shape, colour and
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class TriggerBehaviour : MonoBehaviour
{
	/// <summary>
	/// The height is recomputed on each draw from the child count.
	/// </summary>
	Rect windowRect = new Rect ( 100, 100, 250, 450 );
	List<Transform> primitives = new List<Transform>();
	List<string> primitiveNames = new List<string>();
	Color32 color;
	Texture2D t;
	Transform currentPrimitive;
	int currentI;

	public void Awake()
	{
		color = Color.white;
		// Color32 alpha is a byte, so 100 is about 39% opacity. The window later sets it to 50.
		color.a = 100;

		foreach( Transform child in transform )
		{
			primitives.Add ( child );
			primitiveNames.Add ( child.name );

			var rend = child.GetComponent<Renderer>();
			// Reading material makes a per-renderer copy. Assigning it back means later tints
			// affect only that child.
			rend.sharedMaterial = rend.material;
		}
		// Needs at least one child, since it indexes the first name.
		selectPrimitive ( primitiveNames[0] );

	}

	public void Update()
	{
		// The shape named "Sphere" is kept uniform by copying x to y and z.
		if( currentPrimitive.name == "Sphere" )
		{
			// force sphere to be uniform
			if( transform.localScale.x != transform.localScale.y || 
				transform.localScale.x != transform.localScale.z || 
				transform.localScale.y != transform.localScale.z )
			{
				transform.localScale = Vector3.one * transform.localScale.x;
			}
		}
	}
    private void selectPrimitive ( string name)
    {
		// An empty name changes nothing. A null or unmatched name hides every child while
		// currentPrimitive and currentI keep their old values.
		if( name == string.Empty )
		{
			return;
		}

		int i = 0;

        foreach( Transform t in primitives )
        {
            if( t.name == name )
            {
                t.gameObject.SetActive ( true );
                currentPrimitive = t;
				currentI = i;
            }
            else
            {
                t.gameObject.SetActive ( false );
            }
			i++;
        }		
		// The newly shown child takes the current tint.
		applyColor();
    }
	
	
	public void OnEditorGUI()
	{
		windowRect.height = 170 + ( primitives.Count * 30 );
		
		// The returned rect is stored so the window keeps its dragged position.
		windowRect = GUI.Window (674, windowRect, window, "Trigger");		//Call the window
	}
	
	private void window (int id)
	{
		// Only the top 20 pixels act as the drag strip.
		GUI.DragWindow(  new Rect(0,0,10000,20));
		GUILayout.BeginVertical();
		int newI = GUILayout.SelectionGrid ( currentI, primitiveNames.ToArray(), 1 );
		if( newI != currentI )
		{
			selectPrimitive ( primitiveNames[ newI ] );
		}

		GUILayout.Label ( "Scale" );
		GUILayout.BeginHorizontal();
		// A field that fails to parse keeps its axis as it was.
		Vector3 scale = transform.localScale;

		string temp;
		GUILayout.Label ( "X", GUILayout.Width ( 10 ) );
		// Shows 2 to 4 decimals, e.g. 1.5 → "1.50". Invariant culture on both format and parse
		// keeps the decimal point consistent across locales.
		temp = GUILayout.TextField( transform.localScale.x.ToString( "0.00##", CultureInfo.InvariantCulture), GUILayout.Width ( 60 ) );
		try
		{
			scale.x = float.Parse ( temp, NumberFormatInfo.InvariantInfo );
		}
		catch {}

		// A sphere shows a single field that sets all three axes.
		if( currentPrimitive.name == "Sphere" )
		{
			scale.y = scale.x;
			scale.z = scale.x;
		}
		else
		{
			GUILayout.Label ( "Y", GUILayout.Width ( 10 ) );
			temp = GUILayout.TextField( transform.localScale.y.ToString( "0.00##", CultureInfo.InvariantCulture), GUILayout.Width ( 60 ) );
			try
			{
				scale.y = float.Parse ( temp, NumberFormatInfo.InvariantInfo );
			}
			catch {}

			GUILayout.Label ( "Z", GUILayout.Width ( 10 ) );
			temp = GUILayout.TextField( transform.localScale.z.ToString( "0.00##", CultureInfo.InvariantCulture), GUILayout.Width ( 60 ) );
			try
			{
				scale.z = float.Parse ( temp, NumberFormatInfo.InvariantInfo );
			}
			catch {}
		}

		applyScale ( scale );

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();

		GUILayout.Label ( "Color" );
		// Alpha is reset to 50 on every draw.
		color.a = 50;
		GUILayout.BeginHorizontal();
		try
		{
			// A value that fails to parse, e.g. empty or 300, throws. The channel keeps its old
			// value and the later channels are skipped for that frame.
			color.r = byte.Parse ( GUILayout.TextField ( color.r.ToString() ) );
			color.g = byte.Parse ( GUILayout.TextField ( color.g.ToString() ) );
			color.b = byte.Parse ( GUILayout.TextField ( color.b.ToString() ) );
		}
		catch {}
		GUILayout.EndHorizontal();
		


		applyColor();

		// The swatch is drawn 25 pixels below the last layout rect.
		var r = GUILayoutUtility.GetLastRect();
		r.y += 25;
		r.height = 50;

		GUI.DrawTexture(r, t);
	}
	
	
	private void applyColor()
	{
		if( t == null )
		{
			t = new Texture2D ( 1, 1 );
		}

		t.SetPixel ( 0, 0, color );
		t.Apply();

		currentPrimitive.GetComponent<Renderer>().material.color = color;
	}

	private void applyScale( Vector3 scale )
	{
		transform.localScale = scale;
	}

	public void OnTriggerEnter ( Collider collider )
	{
		GameUnitConnector connector = GetComponent<GameUnitConnector>();
		GameUnitConnector other = collider.GetComponent<GameUnitConnector>();
		string gameName = "";
		if( connector != null )
		{
			gameName = connector.gameUnit[2][19].asString;
		}

		string colliderGameName = "";
		if( other != null )
		{
			colliderGameName = other.gameUnit[2][19].asString;
		}

		// A side without a GameUnitConnector sends nothing and passes an empty name to the other
		// side.
		if ( connector )
			MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(),		"TRIGGER_ENTER", colliderGameName );
		if ( other )
			MessageDispatcher.Self.sendMessage(-1, other.gameUnit.getID(),			"TRIGGER_ENTER", gameName );
		
	}
	
	public void OnTriggerExit ( Collider collider )
	{
		GameUnitConnector connector = GetComponent<GameUnitConnector>();
		GameUnitConnector other = collider.GetComponent<GameUnitConnector>();
		string gameName = "";
		if( connector != null )
		{
			gameName = connector.gameUnit[2][19].asString;
		}

		string colliderGameName = "";
		if( other != null )
		{
			colliderGameName = other.gameUnit[2][19].asString;
		}
		
		if ( connector )
			MessageDispatcher.Self.sendMessage(-1, connector.gameUnit.getID(),		"TRIGGER_EXIT", colliderGameName );
		if ( other )
			MessageDispatcher.Self.sendMessage(-1, other.gameUnit.getID(),			"TRIGGER_EXIT", gameName );
	}

	public void OnSaveScene ( SavedataProperties properties )
	{
		// Saves the name of the selected child rather than its index.
		properties.setString ( "TriggerPrimitive.name", primitiveNames[ currentI ] );
		properties.setInt ( "TriggerColor.r", color.r );
		properties.setInt ( "TriggerColor.g", color.g );
		properties.setInt ( "TriggerColor.b", color.b );
		properties.setFloat ( "TriggerSize.x", transform.localScale.x );
		properties.setFloat ( "TriggerSize.y", transform.localScale.y );
		properties.setFloat ( "TriggerSize.z", transform.localScale.z );
	}

	public void OnLoadScene ( SavedataProperties properties )
	{
		// A missing key yields null, which hides every child.
		selectPrimitive ( properties.getString ( "TriggerPrimitive.name", null ) );

		color.r = (byte)properties.getInt ( "TriggerColor.r", 0 );
		color.g = (byte)properties.getInt ( "TriggerColor.g", 0 );
		color.b = (byte)properties.getInt ( "TriggerColor.b", 0 );

		applyColor();
		Vector3 scale = new Vector3();
		// A missing size reads as zero on that axis.
		scale.x = properties.getFloat ( "TriggerSize.x", 0 );
		scale.y = properties.getFloat ( "TriggerSize.y", 0 );
		scale.z = properties.getFloat ( "TriggerSize.z", 0 );
		applyScale ( scale );
	}
}
