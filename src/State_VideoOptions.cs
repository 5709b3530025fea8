/*
 * Video options menu that edits local copies of quality, resolution and fullscreen, cycling each
 * value on click. The changes take effect only through Apply. Apply changes the screen and quality
 * at once, then a confirmation dialog either saves them or restores the earlier resolution,
 * fullscreen mode and quality. changingState stays true until one of those two callbacks clears
 * it, so every button is blocked in the meantime.
 */
using UnityEngine;

public class State_VideoOptions : MenuState
{
	public State_VideoOptions()
	{
	}

	public override void resetState()
	{
		changingState = false;
	}

	public override void onStateEnter()
	{
		EvilAudioManager.Self.setListeningCamera(Camera.main);
		changingState = false;
		BackgroundGui.open();
		this.createGUI();
	}

	public override void onStateExit()
	{
		this.destroyGUI();
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
		this.fullScreen = Screen.fullScreen;
		this.resolutions = Screen.resolutions;
		// Finds the mode matching the current width, height and refresh rate. With no match,
		// currentResolution keeps its earlier value (-1 on first entry), and the live screen
		// values are shown and applied.
		for (int i = 0; i < this.resolutions.Length; i++)
		{
			if (Screen.width == this.resolutions[i].width && Screen.height == this.resolutions[i].height && Screen.currentResolution.refreshRate == this.resolutions[i].refreshRate)
			{
				this.currentResolution = i;
				break;
			}
		}
		this.qualities = QualitySettings.names;
		this.currentQuality = QualitySettings.GetQualityLevel();
		CatalogManager catalogManager = CatalogManager.Self;
		System.Collections.Generic.List<GameMenuButton> list = new System.Collections.Generic.List<GameMenuButton>();
		// Each label has the current value above the localized caption, and each cycle callback
		// rebuilds it the same way.
		list.Add(new GameMenuButton(this.qualityString() + "\n" + catalogManager["MENU_QUALITY"], new GameMenuButton.OnClick(this.quality_CB), SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm", null, null));
		list.Add(new GameMenuButton(this.resolutionString() + "\n" + catalogManager["MENU_RESOLUTION"], new GameMenuButton.OnClick(this.resolution_CB), SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm", null, null));
		list.Add(new GameMenuButton(this.fullscreenString() + "\n" + catalogManager["MENU_SCREEN_MODE"], new GameMenuButton.OnClick(this.fullscreen_CB), SimpleGameMenu.MenuBlueprints.TwoLinesMenuButton, "confirm", null, null));
		// An empty entry with no handler sits between the settings and Apply.
		list.Add(new GameMenuButton(string.Empty, null, SimpleGameMenu.MenuBlueprints.UseMenuDefaultButton, "confirm", null, null));
		list.Add(new GameMenuButton(catalogManager["MENU_APPLY"], new GameMenuButton.OnClick(this.apply_CB), SimpleGameMenu.MenuBlueprints.ResumeMenuButton, "confirm", null, null));
		list.Add(new GameMenuButton(catalogManager["MENU_BACK"], new GameMenuButton.OnClick(this.back_CB), SimpleGameMenu.MenuBlueprints.BackMenuButton, "cancel", null, null));
		this.myMenu = new SimpleGameMenu("MainMenu", list, string.Empty, SimpleGameMenu.MenuBlueprints.StandardMenuButton);
		this.myMenu.draw(null);
	}

	public void quality_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Steps to the next quality level, wrapping at the end and skipping names that start with
		// an underscore; for example, with names Low, _Test, High and a current value of 0, it
		// lands on 2.
		do
		{
			this.currentQuality = (this.currentQuality + 1) % this.qualities.Length;
		}
		while (this.qualities[this.currentQuality][0] == '_');
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(this.qualityString() + "\n" + CatalogManager.Self["MENU_QUALITY"]);
	}

	public void resolution_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		// Wraps to the first mode after the last one; from -1 it moves to 0.
		this.currentResolution++;
		if (this.currentResolution >= this.resolutions.Length)
		{
			this.currentResolution = 0;
		}
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(this.resolutionString() + "\n" + CatalogManager.Self["MENU_RESOLUTION"]);
	}

	public void fullscreen_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		this.fullScreen = !this.fullScreen;
		sender.GetComponent<SimpleGameMenuButtonBehaviour>().setLabel(this.fullscreenString() + "\n" + CatalogManager.Self["MENU_SCREEN_MODE"]);
	}

	private string qualityString()
	{
		return this.qualities[this.currentQuality];
	}

	private string resolutionString()
	{
		// A negative index means no listed mode matched, so the live screen size and refresh rate
		// are shown.
		if (this.currentResolution >= 0)
		{
			return string.Concat(new object[]
			{
				this.resolutions[this.currentResolution].width,
				"x",
				this.resolutions[this.currentResolution].height,
				" ",
				this.resolutions[this.currentResolution].refreshRate,
				"Hz"
			});
		}
		return string.Concat(new object[]
		{
			Screen.width,
			"x",
			Screen.height,
			" ",
			Screen.currentResolution.refreshRate,
			"Hz"
		});
	}

	private string fullscreenString()
	{
		if (this.fullScreen)
		{
			return CatalogManager.Self["FULLSCREEN"];
		}
		return CatalogManager.Self["WINDOW_MODE"];
	}

	public void apply_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		// The fullscreen flag, resolution and quality are captured before applying, so the cancel
		// callback can restore them.
		bool oldFullScreen = Screen.fullScreen;
		Resolution oldResolution = Screen.currentResolution;
		if (this.currentResolution < 0)
		{
			ScreenResolution.apply(Screen.currentResolution, this.fullScreen);
		}
		else
		{
			ScreenResolution.apply(this.resolutions[this.currentResolution], this.fullScreen);
		}
		int oldQuality = QualitySettings.GetQualityLevel();
		EvilQualityManager.Self.SetQualityLevel(this.currentQuality);
		ConfirmResolutionChangeGui.create(delegate(GameObject sender2)
		{
			ScreenResolution.saveResolutionAndQuality();
			changingState = false;
		}, delegate(GameObject sender2)
		{
			ScreenResolution.apply(oldResolution, oldFullScreen);
			EvilQualityManager.Self.SetQualityLevel(oldQuality);
			changingState = false;
		}, null, this.myMenu);
		EvilCameraManager.Self.CreateFadePlane();
	}

	public override void back_CB(GameObject sender)
	{
		if (changingState)
		{
			return;
		}
		changingState = true;
		goToState("Options");
	}

	protected override void changeStateEnd()
	{
		if (this.controlsGui != null)
		{
			this.controlsGui.destroy();
		}
		BackgroundGui.close();
	}

	public void destroyGUI()
	{
		if (this.controlsGui != null)
		{
			this.controlsGui.destroy();
		}
		this.myMenu.clear();
	}

	private ControlsMenuGui controlsGui;

	private bool fullScreen;

	private Resolution[] resolutions;

	private string[] qualities;

	private int currentResolution = -1;

	private int currentQuality = -1;
}
