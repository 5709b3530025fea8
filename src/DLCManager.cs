/*
 * Keeps a fixed list of DLC entries and answers ownership queries against it. Awake publishes the
 * instance through Self and then fills the list, so callers should query only after Awake has run.
 * Ownership is never cached: each query asks the DLC object again.
 */
using System.Collections.Generic;
using UnityEngine;

using Steamworks;

public class DLCManager : MonoBehaviour
{
    private List<DLC> dlcs = new List<DLC>();

    public static DLCManager Self { get; private set; }

    private void Awake()
    {
        Self = this;
        Init();
    }

    /// <summary>
    /// Linear search that returns the first entry with a matching id, or null when none matches.
    /// </summary>
    private DLC GetDLC(string id)
    {
        foreach (DLC dlc in dlcs)
        {
            if (dlc.id == id)
            {
                return dlc;
            }
        }
        return null;
    }
    public bool IsOwned(string id)
    {
        DLC dlc = GetDLC(id);
        // An unknown id counts as not owned rather than raising an error.
        if (dlc == null)
        {
            return false;
        }
        return dlc.IsOwned();
    }

    /// <summary>
    /// Re-checks ownership of every entry on each call and returns an empty array when nothing is
    /// owned.
    /// </summary>
    public DLC[] GetOwnedDlcs()
    {
        List<DLC> dlcs = new List<DLC>();
        foreach (DLC dlc in this.dlcs)
        {
            if (dlc.IsOwned())
            {
                dlcs.Add(dlc);
            }
        }
        return dlcs.ToArray();
    }

    public string[] GetDLCIds()
    {
        List<string> ids = new List<string>();
        foreach (DLC dlc in dlcs)
        {
            ids.Add(dlc.id);
        }
        return ids.ToArray();
    }

    private void Init()
    {
        // Registers a single PC entry, id preorderPC, with no characters and no arenas.
        dlcs.Add(new PcDLC("preorderPC", new AppId_t(0), new string[] { }, new string[] { }));
    }

    public abstract class DLC
    {
        public string id;
        public string[] characters;
        public string[] arenas;
        public DLC(string id, string[] characters, string[] arenas)
        {
            this.id = id;
            this.characters = characters;
            this.arenas = arenas;
        }
        public abstract bool IsOwned();
    }

    public class PcDLC : DLC
    {
        private AppId_t appId;
        public PcDLC(string id, AppId_t appId, string[] characters, string[] arenas) : base(id, characters, arenas)
        {
            this.appId = appId;
        }
        /// <summary>
        /// Asks Steam whether the DLC for this app id is installed; any exception thrown by that
        /// call is reported as not owned.
        /// </summary>
        public override bool IsOwned()
        {
            try
            {
                return SteamApps.BIsDlcInstalled(appId);
            }
            catch
            {
                return false;
            }
        }
    }
}
