/*
 * Shows the story achievement GUI with the catalog entry from content, and fires onClose when that
 * GUI calls back, which happens after activation has returned.
 */
using System;

[Serializable]
public class LEBStoryAchievement : LEBlock
{
	public LEBStoryAchievement()
	{
	}

	public override void setup()
	{
		this.addSocket("onClose", LESocketType.Multiple, null, LESocketMode.Out);
		this.addProperty("content", LEBlockPropertyType.PTCatalog);
	}

	public override bool onActivate()
	{
		GameOptions.Self.storyAchievementGui.spawn(base.getPropertyCatalog("content"), delegate ()
		{
			this.propagate("onClose", false, null);
		});
		return false;
	}

	public override string stringInfo()
	{
		return "Story achievement";
	}

	public override void reset(bool reinitialize)
	{
	}
}
