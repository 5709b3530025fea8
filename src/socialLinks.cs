using UnityEngine;
using Steamworks;

/// <summary>
/// This class is used to open the different Social Network pages related to the game.
/// </summary>

public class socialLinks : MonoBehaviour 
{
	/// <summary>
	/// Open the game's Facebook page.
	/// </summary>
	public void openFacebook()
	{

		// Steam builds open the page in the Steam overlay; other platforms hand the URL to the
		// system browser.
		if (GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.STEAM)
			SteamFriends.ActivateGameOverlayToWebPage("https://www.facebook.com/examplegamepage");
		else
			Application.OpenURL("https://www.facebook.com/examplegamepage");
	}

	/// <summary>
	/// Open the game's Twitter page.
	/// </summary>
	public void openTwitter()
	{
		if (GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.STEAM)
			SteamFriends.ActivateGameOverlayToWebPage("https://twitter.com/examplegamepage");
		else
			Application.OpenURL("https://twitter.com/examplegamepage");

	}

	/// <summary>
	/// Open the game's Steam Community.
	/// </summary>
	public void openSteam()
	{
		if (GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.STEAM)
			SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/STEAM_APP_ID");
		else
			Application.OpenURL("http://steamcommunity.com/app/STEAM_APP_ID");

	}

    /// <summary>
    /// Opens the bug report page, which on Steam is a discussion thread chosen by the current
    /// catalog language.
    /// </summary>
    public void reportBugs()
    {
		if (GameOptions.Self.getBuildPlatform() == GameOptions.BuildPlatform.STEAM)
        {
            // The comparison is case-insensitive, so "Italian" and "ITALIAN" both pick the Italian
            // thread; every other language gets the other thread.
            if (CatalogManager.currentLanguage.ToLower() == "italian")
            {
                SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/STEAM_APP_ID/discussions/0/521643320370902519/");
            }
            else
            {
                SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/STEAM_APP_ID/discussions/0/521643320371335691/");
            }
        }
        else
        {
            // Outside Steam one page is used whatever the language.
            Application.OpenURL("http://www.gamestudio.example/bug-report");
        }
    }

}
