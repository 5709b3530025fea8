/*
 * Fetches a news text once at start and hands it to the NewsFader on the same object. The web
 * request's query carries the container, the lowercased language, the build version and a platform
 * code. On any request error, the localized entry named by fallbackCatalogId is shown instead.
 */
using System;
using System.Collections;
using UnityEngine;

public class GetBelsaloroNews : MonoBehaviour
{
	private void Awake()
	{
		this.myNewsFader = base.GetComponent<NewsFader>();
	}

	private IEnumerator Start()
	{
		// Platforms not matched by the switch keep the default "pc" code.
		string platform = "pc";
		switch (GameOptions.Self.getBuildPlatform())
		{
		case GameOptions.BuildPlatform.PS4:
			platform = "ps4";
			break;
		case GameOptions.BuildPlatform.XBOXONE:
			platform = "xboxone";
			break;
		case GameOptions.BuildPlatform.WIIU:
			platform = "WIIU";
			break;
		}
		WWW www = new WWW(string.Concat(new string[]
		{
			"http://news.example/belsaloro/news.php?container=",
			this.container,
			"&language=",
			CatalogManager.currentLanguage.ToLower(),
			"&version=",
			GameOptions.buildVersion,
			"&platform=",
			platform
		}));
		yield return www;
		if (www.error.IsNullOrEmpty())
		{
			this.myNewsFader.changeLabeltext(www.text);
		}
		else
		{
			this.myNewsFader.changeLabeltext(CatalogManager.Self[this.fallbackCatalogId]);
		}
		yield break;
	}

	public string container;

	public string fallbackCatalogId;

	private NewsFader myNewsFader;
}
