// Stand-in for the remote servers the game's code names, run on this machine until Ctrl-C:
// - the error log server (RemoteLogger posts each error, Base64, to http://logs.example/debugSystem/log.php):
//   it decodes each report and prints it;
// - the news server (GetBelsaloroNews asks http://news.example/belsaloro/news.php?container=C&language=L):
//   it answers with the news file C.L.txt of its news folder (the first argument, else news/ beside the program),
//   one news line a file line ('#' lines left out), joined by <br> as the game splits them; no such file is a 404.
// Both host names must point at 127.0.0.1 in /etc/hosts (README), so no request leaves the machine.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

public static class Program {
    public static int Main(string[] args) {
        string newsFolder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "news");
        foreach (string host in new[] { "logs.example", "news.example" }.Where(h => !Hosts.PointsHere(h))) {
            Console.Error.WriteLine(host + " is not pointed at 127.0.0.1 in /etc/hosts");
            return 1;
        }
        using var logs = new StandInServer("http://logs.example:80/debugSystem/", (request, body) => {
            Console.WriteLine("log server got: " + request.HttpMethod + " " + request.Url + " "
                + Encoding.UTF8.GetString(Convert.FromBase64String(body)).TrimEnd());
            return (200, "");
        });
        using var news = new StandInServer("http://news.example:80/belsaloro/", (request, body) => {
            Console.WriteLine("news server got: " + request.HttpMethod + " " + request.Url);
            string file = Path.Combine(newsFolder, request.QueryString["container"] + "." + request.QueryString["language"] + ".txt");
            if (request.Url.AbsolutePath != "/belsaloro/news.php" || !File.Exists(file)) {
                return (404, "");
            }
            return (200, string.Join("<br>", File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))));
        });
        Console.WriteLine("servers running: logs.example and news.example (news from " + newsFolder + ")");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
        stop.Wait();
        return 0;
    }
}
