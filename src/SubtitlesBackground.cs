/*
 * Each frame, gives the attached UITexture alpha 0 while myLabel has no text and the opacity value
 * otherwise.
 */
using UnityEngine;

/// <summary>
/// Subtitles background.
/// </summary>
public class SubtitlesBackground : MonoBehaviour {

	public float opacity;
	public UILabel myLabel;
	private UITexture myTexture;
	
	// Use this for initialization
	void Start () {
		myTexture = GetComponent<UITexture>();
		checkOpacity();
	}
	
	// Update is called once per frame
	void Update () {
		checkOpacity();
	}


	void checkOpacity(){
		if (myLabel.text.IsNullOrEmpty()){
			myTexture.alpha = 0;
		}
		else {
			myTexture.alpha = opacity;
		}
	}
}
