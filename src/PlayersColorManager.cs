/*
 * Scene singleton that, on Awake, maps four character names to their face texture arrays in a
 * static dictionary. charHasColors checks a name against the same four names.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayersColorManager : MonoBehaviour {
	
	protected static PlayersColorManager _self;
	public static PlayersColorManager Self { get { return _self; } }
	
	
	
	public Texture[] genericBodies;
	public Texture[] cosoFaces;
	public Texture[] cosaFaces;
	public Texture[] giancosoFaces;
	public Texture[] annacosaFaces;
	public static Dictionary<string, Texture[]> playerFaceColors;
	
	void  Awake ()
	{
		// The static dictionary is replaced on each Awake, so it holds the arrays of the latest
		// instance.
		_self = this;
		Dictionary<string,Texture[]> myPlayerFaceColors = new Dictionary<string,Texture[]>();		
		myPlayerFaceColors.Add("Coso",cosoFaces);
		myPlayerFaceColors.Add("Cosa",cosaFaces);
		myPlayerFaceColors.Add("Giancoso",giancosoFaces);
		myPlayerFaceColors.Add("Annacosa",annacosaFaces);
			
		playerFaceColors = myPlayerFaceColors;
	}

	public static bool  charHasColors ( string charGuName  )
	{
		if (charGuName == "Coso" || charGuName == "Cosa" || charGuName == "Giancoso" || charGuName == "Annacosa")
			return true;
		else
			return false;
	}
}
