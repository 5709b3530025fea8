/*
 * Singleton label that shows "BUILD " plus the build version. Awake registers the instance and
 * hides the object, so Start sets the text only when toggleVersionPanel first shows it.
 */
using UnityEngine;

public class VersionLabelGui : MonoBehaviour 
{
    private static VersionLabelGui _self;

	public static VersionLabelGui Self { get { return _self; } }

    void Awake()
    {
        _self = this;
		gameObject.SetActive (false);
    }

	void Start()
	{
		string versionLabel =  "BUILD " + GameOptions.buildVersion;
		GetComponent<UILabel>().text = versionLabel;
	}

	public void toggleVersionPanel(bool enabled)
	{
		gameObject.SetActive(enabled);
	}

	public void toggleVersionPanel()
	{
		gameObject.SetActive(!(gameObject.activeSelf));
	}

}
