/*
 * Draggable debug window with buttons that send system info, or the typed text at info, debug,
 * warning or error level, to EvilLogger.
 */
using UnityEngine;

public class LoggerTest : MonoBehaviour {
	
	private string text = "log me!";
	
	private Rect windowRect = new Rect ( 16, 16, 500, 200 );
	
	public LoggerTest ()
	{
	}
	
	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
	
	public void  OnGUI ()
	{
		// GUILayout.Window returns the moved rect; storing it keeps the window where the user
		// dragged it.
		windowRect = GUILayout.Window ( 1, windowRect, windowHandler, "Logger Test" );
	}
	
	public void  windowHandler ( int id )
	{
		
		GUILayout.Space ( 16 );
		
		GUILayout.BeginVertical ();
		
		GUILayout.Label ( "Current profile: FIXME");
		
		GUILayout.Space ( 32 );

		if ( GUILayout.Button ( "Log system info" ) )
		{ 
			EvilLogger.logSystemInfo(); 
		}

		GUILayout.Space ( 32 );
		
		GUILayout.BeginHorizontal ();
		GUILayout.Label ( "Text to log:" );
		text = GUILayout.TextField ( text, GUILayout.Width(300) );
		GUILayout.EndHorizontal ();
		
		GUILayout.BeginHorizontal ();
		
		if ( GUILayout.Button ( "Info" ) )
		{
			EvilLogger.log ( text, LogMode.info );		
		}
		
		if ( GUILayout.Button ( "Debug" ) )
		{
			EvilLogger.log ( text, LogMode.debug );
		}
		
		if ( GUILayout.Button ( "Warning" ) )
		{
			EvilLogger.log ( text, LogMode.warning );
		}
		
		if ( GUILayout.Button ( "Error" ) )
		{
			EvilLogger.log ( text, LogMode.error );
		}
		
		GUILayout.EndHorizontal ();				
		
		GUILayout.EndVertical ();
		
		// Called last with no rect, so the whole window acts as the drag handle.
		GUI.DragWindow ();
		
	}
}
