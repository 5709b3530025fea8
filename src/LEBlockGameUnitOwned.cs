/// <summary>
/// Base class to extend all the blocks that directly affect a Gameunit.
/// </summary>
[System.Serializable]
public class LEBlockGameUnitOwned : LEBlock
{
    /// <summary>
    /// Id of the unit that triggered this block; it stays -1 until a message from a registered,
    /// non-null unit is read.
    /// </summary>
    protected int gameUnitOwnerId = -1;
    /// <summary>
    /// Static, so every owned block shares it; each readGameUnitOwnerFromMessage call overwrites it
    /// with that block's owner id.
    /// </summary>
    static protected int lastGameUnitOwnerId = -1;
    /// <summary>
    /// Reads the shared last owner id rather than this instance's, falling back to the leader
    /// player when that id is not registered.
    /// </summary>
    protected GameUnit ownerGameUnit
    {
        get
        {
            IMessageReceiver tempgu = null;

            if (MessageDispatcher.units.TryGetValue(lastGameUnitOwnerId, out tempgu))
            {
                return (GameUnit)tempgu;
            }
            else
                return (BelsalorGameplay.Self.getLeaderPlayerGU());
        }
    }

    public override void propagate(string socketName = "Propagate", bool deactivate = false, object value = null)
    {    
        if (!sockets.ContainsKey(socketName))
        {
            UnityEngine.Debug.LogError("Could not fine socket: " + socketName);
            return;
        }

        // With a known owner, any passed value is replaced by a fresh MDMessage from that owner,
        // so downstream blocks can read the sender.
        if (gameUnitOwnerId != -1)
            value = new MDMessage(gameUnitOwnerId, string.Empty, string.Empty);
        
        sockets[socketName].propagate(value);
        if (deactivate)
            this.parentState.deactivate();
    }

    /// <summary>
    /// A non-message param, or an unknown or null sender, keeps the previous owner id, which is
    /// still copied into the shared field.
    /// </summary>
    public void readGameUnitOwnerFromMessage()
    {
        object obj = this.parentState.activeParam;

        if (obj is MDMessage)
        {
            int sender = ((MDMessage)obj).sender;
            // find unit by sender
            if (MessageDispatcher.units.ContainsKey(sender))
            {
                GameUnit gu = (GameUnit)MessageDispatcher.units[sender];
                if (gu != null)
                    gameUnitOwnerId = sender;
            }
        }

        lastGameUnitOwnerId = gameUnitOwnerId;
    }
}
