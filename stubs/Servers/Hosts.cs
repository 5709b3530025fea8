// The stand-in servers' host names in /etc/hosts: the servers serve a host name, and the player asks it, only where
// this machine answers for it (the player links this file).
using System.IO;
using System.Linq;

public static class Hosts {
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
