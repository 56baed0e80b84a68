/*
 * The part the cloud-service stand-ins share: an HTTP listener on a free loopback port that hands each
 * request to the service's Answer and closes the response.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace CloudServices
{
    /// <summary>
    /// Serves HTTP on a loopback port found by briefly binding port 0, passing each request in a
    /// background loop to Answer, setting 500 if it throws, then closing the response.
    /// </summary>
    public abstract class LoopbackHttpService : IDisposable
    {
        private readonly HttpListener listener = new();

        protected LoopbackHttpService()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(ServeAsync);
        }

        public string BaseUrl { get; }

        protected abstract void Answer(HttpListenerContext context);

        protected static void Write(HttpListenerContext context, int status, JsonNode body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body.ToJsonString()));
        }

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }

                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
