/*
 * A menu button that shows the first line of its label text in the main label and the second in
 * bottomLabel.
 */
using UnityEngine;

public class SimpleGameMenuButtonTwoLinesBehaviour : SimpleGameMenuButtonBehaviour {

	public UILabel bottomLabel;
	
	public override void setLabel (string text)
	{
		string topText = string.Empty;
		string bottomText = string.Empty;
		
		string[] splitText = text.Split(new[] {"\n"}, System.StringSplitOptions.None);
		topText = splitText[0];
		if(splitText.Length > 1)
			bottomText = splitText[1];
		
		base.setLabel(topText);
		
		bottomLabel.text = bottomText;
	}
}
