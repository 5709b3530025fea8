/*
 * Disclaimer screen: onStateEnter creates a DisclamerGui whose close callback is onDisclamerClose.
 * While state is negative, each close destroys the disclaimer and recreates it. Otherwise the
 * close goes to AttractMode. state increases on every close, and changeStateEnd destroys whatever
 * GUI remains and closes the background.
 */
using UnityEngine;

public class State_Disclamer : MenuState
{
	private DisclamerGui gui;

	/// <summary>
	/// Starts at 0, so with no other change the first close already moves to AttractMode.
	/// </summary>
	private int state;

	public static bool loaded = false;

	public override void update()
	{
	}

	public override void resetState()
	{
	}

	private void onDisclamerClose()
	{
		if (state < 0)
		{
			Object.Destroy(((Component)gui).gameObject);
			gui = DisclamerGui.create(onDisclamerClose, CatalogManager.Self["DISCLAMER_START"]);
		}
		else
		{
			goToState("AttractMode");
		}
		// Incremented after either branch, so a negative start value sets how many extra showings
		// of the disclaimer there are.
		state++;
	}

	public override void onStateEnter()
	{
		gui = DisclamerGui.create(onDisclamerClose, CatalogManager.Self["DISCLAMER_START"]);
		EvilAudioManager.Self.setListeningCamera(Camera.main);
		BackgroundGui.open();
		createGUI();
	}

	public override void onStateExit()
	{
		destroyGUI();
	}

	public override void onStateAdded()
	{
	}

	public void createGUI()
	{
	}

	protected override void changeStateEnd()
	{
		BackgroundGui.close();
		// The null check covers an exit before any GUI was created.
		if (gui != null)
		{
			Object.Destroy(((Component)gui).gameObject);
		}
	}

	public void destroyGUI()
	{
	}
}
