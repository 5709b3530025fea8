// Stand-in for the remote servers the game's code names: the error log server (RemoteLogger,
// http://logs.example/debugSystem/log.php) and the news server (GetBelsaloroNews, http://news.example/belsaloro/news.php).
// A local HTTP listener on the code's host name and port (which /etc/hosts must point at 127.0.0.1): it answers
// every request under its prefix with a fixed text and keeps each request as "METHOD url" plus the body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class StandInServer : IDisposable {
    readonly HttpListener listener = new HttpListener();
    readonly List<string> received = new List<string>();

    public StandInServer(string prefix, string answer) {
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(async () => {
            while (listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = await listener.GetContextAsync();
                } catch (Exception) {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                lock (received) {
                    received.Add(context.Request.HttpMethod + " " + context.Request.Url + "\n" + body);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
    }

    /// <summary>The requests received so far, once there are at least count of them or ten seconds have passed.</summary>
    public List<string> Received(int count) {
        for (int i = 0; i < 1000 && Count() < count; i++) {
            Thread.Sleep(10);
        }
        lock (received) {
            return new List<string>(received);
        }
    }

    int Count() {
        lock (received) {
            return received.Count;
        }
    }

    public void Dispose() {
        listener.Close();
    }
}
