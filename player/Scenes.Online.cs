using System.IO;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
    // The loggers and the remote error reports of MAIN.
    static partial void AddOnline(GameObject guiRoot, GameOptions options) {
        // Every Unity log message goes to the file logger of the logging profile: game.log in the working
        // folder (the persistent folder).
        GameObject logging = Make("EvilLogger", typeof(EvilLogger), typeof(FileLogger));
        EvilLogger logger = logging.GetComponent<EvilLogger>();
        logger.loggingProfile = logging.transform;
        logger.DebugLogRedirection = true;
        FileLogger file = logging.GetComponent<FileLogger>();
        file.logInfo = file.logDebug = file.logWarning = file.logError = true;

        // Errors are posted to the host RemoteLogger names; the scene holds it only where this machine
        // answers for that host, so that no report leaves the machine.
        if (PointsHere("logs.example")) {
            Make("RemoteLogger", typeof(RemoteLogger));
        }
    }

    /// <summary>Whether the first line of /etc/hosts that names host points it at 127.0.0.1.</summary>
    public static bool PointsHere(string host) {
        if (!File.Exists("/etc/hosts")) {
            return false;
        }
        string[] entry = File.ReadLines("/etc/hosts")
            .Select(line => line.Split('#')[0].Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries))
            .FirstOrDefault(words => words.Skip(1).Contains(host));
        return entry != null && entry[0] == "127.0.0.1";
    }
}
