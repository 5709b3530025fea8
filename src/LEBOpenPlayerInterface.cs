/// <summary>
/// LEBOpenPlayerInterface
/// </summary>
[System.Serializable]
public class LEBOpenPlayerInterface : LEBlockGameUnitOwned
{
	public override void setup()
	{
		addProperty("Interface", LEBlockPropertyType.PTString);
		addProperty("InventoryMode", LEBlockPropertyType.PTString);

		// output
		addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
	}

	/// <summary>
	/// Finds the player entity from the triggering message and records which interface was
	/// requested. It then hides the game GUI, pauses gameplay, plays the open sound, and opens the
	/// player interface in the chosen inventory mode before propagating.
	/// </summary>
	public override bool onActivate()
	{
        readGameUnitOwnerFromMessage();

        object obj = this.parentState.activeParam;

        GamePlayManager.PlayerEntity pe = null;

        // The sender's GameUnit supplies the player entity, and an unregistered or null sender
        // falls back to the leader player. When the param is not an MDMessage, pe stays null.
        if (obj is MDMessage)
        {
            GameUnit gu = null;
            int sender = ((MDMessage)obj).sender;
            // find unit by sender
            if (MessageDispatcher.units.ContainsKey(sender))
            {
                gu = (GameUnit)MessageDispatcher.units[sender];
                if (gu == null)
                {
                    gu = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
                }
            }
            else
            {
                gu = (GamePlayManager.Self.getGameplay() as BelsalorGameplay).getLeaderPlayerGU();
            }

            pe = gu.gameObject.GetComponent<PlayerController>().playerEntity;
        }

        // An Interface value not matched here leaves lastOpenedInterface as it was.
        switch (this.getPropertyString("Interface"))
        {
            case "Inventory":
                PlayerController.lastOpenedInterface = GameInterfaceTypes.Inventory;
            break;
            case "Beliefs":
                PlayerController.lastOpenedInterface = GameInterfaceTypes.Beliefs;
            break;
            case "Map":
                PlayerController.lastOpenedInterface = GameInterfaceTypes.Beliefs;
            break;
        }
        
        // These three steps run whatever InventoryMode holds. A value outside the four cases hides
        // the GUI and pauses without opening anything.
        GameGui.Self.gameObject.SetActive(false);
        GamePlayManager.gamePaused = true;
        EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOn", EvilAudioManager.LoopType.NoLoop);
        
        switch (this.getPropertyString("InventoryMode"))
        {
            case "Normal":
                PlayerController.openInterface(pe, SCMInventory.InventoryModes.Normal, null);
            break;
            case "Sell":
                PlayerController.openInterface(pe, SCMInventory.InventoryModes.Sell, null);
            break;
            case "Stash":
                PlayerController.openInterface(pe, SCMInventory.InventoryModes.Stash, null);
            break;
            case "KeepOldMode":
                PlayerController.openInterface(pe, SCMInventory.InventoryModes.KeepOldMode, null);
            break;
        }

        // Propagation happens right after the open call, not when the interface closes.
        this.propagate("Propagate");

        return false;
	}

    public override string stringInfo()
	{
		return "Open Interface: " + getPropertyString("Interface");
	}

    /// <summary>
    /// These are the editor choices, and the strings must match the case labels in onActivate
    /// exactly.
    /// </summary>
    public override string[] getPropertyOptions(string name)
    {
        if(name == "Interface")
        {
            return new string[]{"Inventory", "Beliefs", "Map"};
        }
        if (name == "InventoryMode")
        {
            return new string[] { "Normal", "Sell", "Stash", "KeepOldMode" };
        }
        return null;
    }
}
