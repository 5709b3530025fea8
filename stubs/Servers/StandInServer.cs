// Stand-in for the remote servers the game's code names: an HTTP listener on the code's host name and port
// (which /etc/hosts must point at 127.0.0.1), which hands each request under its prefix to its handler and
// answers with what the handler gives back.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public sealed class StandInServer : IDisposable {
    readonly HttpListener listener = new HttpListener();

    /// <summary>handle gets the request and its body and gives back the status and the text of the answer.</summary>
    public StandInServer(string prefix, Func<HttpListenerRequest, string, (int status, string answer)> handle) {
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
                var (status, answer) = handle(context.Request, body);
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
    }

    public void Dispose() {
        listener.Close();
    }
}
