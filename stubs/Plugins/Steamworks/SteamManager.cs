// Stand-in for SteamManager, the helper component that comes with Steamworks.NET: it starts the
// Steam API on Awake and tells whether that worked. Without a Steam client it never does.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour {
    static bool initialized;

    public static bool Initialized {
        get { return initialized; }
    }

    void Awake() {
        initialized = SteamAPI.Init();
    }
}
