/*
 * Graph block that removes its own game unit when a playing player's character has the given name,
 * and otherwise fires Continue.
 */
using System;


[System.Serializable]
public class LEBRemoveIfPlayerExists : LEBlock
{
    public LEBRemoveIfPlayerExists() : base() { }

    public override void setup()
    {
        addProperty("Name", LEBlockPropertyType.PTString);

        addSocket("Continue", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        var name = getPropertyString("Name");

        foreach (var pe in GamePlayManager.Self.playingPlayers)
        {
            // The comparison is an exact, case-sensitive match against the player controller's
            // object name.
            if (pe.playerController.name == name)
            {
                // The owning unit is found through a GameUnitConnector component on the engine's
                // object. Returning right away skips Continue and any remaining players.
                SceneManager.Self.removeGameUnit(
                    parentState.parentGraph.myEngine.gameObject.GetComponent<GameUnitConnector>().gameUnit,
                    false);
                return false;
            }
        }

        // Fires once, only when no playing player's name matches.
        propagate("Continue", true);

        return false;
    }

    public override string stringInfo()
    {
        return "Check Player Chars";
    }

    public override void reset(bool reinitialize) { }

    /// <summary>
    /// The Name options list the selectable character names; other property names get null.
    /// </summary>
    public override string[] getPropertyOptions(string name)
    {
        if (name == "Name")
            return new string[] { "Evilino", "Culocane", "Bana", "Yogurt", "Flascio", "Pesceman", "Mariangiongiangela", "Sio", "NonnoLaser", "Daw", "Bones", "Cook", "Kogeema", "Malvagius", "Sopheye" };
        return null;
    }
}
