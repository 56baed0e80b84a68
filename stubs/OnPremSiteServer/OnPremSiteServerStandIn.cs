/*
 * Stand-in for the on-premises site server (a server that keeps a site's places and takes design
 * packages), which cannot be had here. It listens on a free loopback port and answers the paths of
 * 001's OnPremUrlProvider, written from 001's callers: it keeps places by id and lists them a page at
 * a time (page_size, continuation_token), reads one place and its system clusters, answers the health
 * check and the readiness diagnostics (a "places" check that fails while it holds no place), and deletes a
 * place (with its systems) or one system cluster through server-data, answering what it removed; an
 * id it does not hold is 404. For a package it issues a pre-signed storage URL for bucket/filename,
 * takes the PUT of the file to that URL (only with the signature it issued, else 403), answers the
 * upload notice with a status token for a file it holds (404 for one it does not), and reports the
 * token's status: "Completed Successfully" for a zip package (.ltp), "Failed" for any other content.
 * The health check is open, as the designer sends it without a key. Every other call needs the X-API-KEY header with the key the server was started with; any other
 * is 401.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace OnPremSiteServer
{
    public sealed class OnPremSiteServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new();
        private readonly string apiKey;
        private readonly ConcurrentDictionary<string, (string Name, List<string> Systems)> places = new();
        private readonly ConcurrentDictionary<string, string> signatures = new();
        private readonly ConcurrentDictionary<string, byte[]> files = new();
        private readonly ConcurrentDictionary<string, string> tokens = new();

        public OnPremSiteServerStandIn(string apiKey)
        {
            this.apiKey = apiKey;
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

        /// <summary>Keeps a place, as a site's designer would have sent it, with its system clusters.</summary>
        public void AddPlace(string id, string name, params string[] systemClusterIds) => places[id] = (name, systemClusterIds.ToList());

        /// <summary>The files uploaded to storage, by bucket/filename.</summary>
        public IReadOnlyDictionary<string, byte[]> Files => files;

        private void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod == "PUT" && context.Request.Url!.AbsolutePath.StartsWith("/storage/"))
            {
                Store(context);
                return;
            }

            if (context.Request.Url!.AbsolutePath.TrimEnd('/') != "/api/core/api/health" && context.Request.Headers["X-API-KEY"] != apiKey)
            {
                Send(context, 401, new JsonObject { ["detail"] = "The API key is not valid." });
                return;
            }

            string path = context.Request.Url!.AbsolutePath.TrimEnd('/');
            string method = context.Request.HttpMethod;
            if (method == "GET" && path == "/api/core/api/health")
                Send(context, 200, new JsonObject { ["status"] = "healthy" });
            else if (method == "GET" && path == "/api/core/place-ui/v1/place")
                SendPage(context);
            else if (method == "GET" && path.StartsWith("/api/core/v1/design/place/"))
            {
                string id = path["/api/core/v1/design/place/".Length..];
                if (places.TryGetValue(id, out var place))
                    Send(context, 200, new JsonObject { ["id"] = id, ["name"] = place.Name });
                else
                    Send(context, 404, new JsonObject { ["detail"] = $"No place {id}." });
            }
            else if (method == "DELETE" && path == "/api/core/api/server-data")
                Delete(context);
            else if (method == "GET" && path.StartsWith("/api/core/api/v3/place/") && path.EndsWith("/system"))
            {
                string id = path["/api/core/api/v3/place/".Length..^"/system".Length];
                if (places.TryGetValue(id, out var place))
                    Send(context, 200, new JsonObject
                    {
                        ["systems"] = new JsonArray(place.Systems.Select(x => (JsonNode)new JsonObject
                        {
                            ["logical_system_id"] = x, ["name"] = $"{place.Name} {x}", ["system_type"] = "Processor"
                        }).ToArray())
                    });
                else
                    Send(context, 404, new JsonObject { ["detail"] = $"No place {id}." });
            }
            else if (method == "GET" && path == "/api/core/api/diagnostics/readiness")
            {
                bool hasPlaces = !places.IsEmpty;
                var check = new JsonObject
                {
                    ["id"] = "places",
                    ["status"] = hasPlaces ? "pass" : "fail",
                    ["message"] = $"{places.Count} places held."
                };
                if (!hasPlaces)
                    check["remediation"] = new JsonArray(new JsonObject { ["code"] = "UPLOAD_PACKAGE", ["text"] = "Upload a design package." });
                Send(context, 200, new JsonObject { ["schemaVersion"] = 1, ["serverVersion"] = "stand-in", ["checks"] = new JsonArray(check) });
            }
            else if (method == "POST" && path == "/api/core/api/designer/generate/upload/url")
            {
                var body = ReadJson(context);
                string key = $"{body["bucket"]}/{body["filename"]}";
                string signature = Guid.NewGuid().ToString("N");
                signatures[key] = signature;
                Send(context, 200, new JsonObject
                {
                    ["file_path"] = key,
                    ["upload_url"] = $"{BaseUrl}storage/{key}?signature={signature}&expires_in={body["expires_in"]}"
                });
            }
            else if (method == "POST" && path == "/api/core/api/designer/notify/upload")
            {
                string key = ReadJson(context)["file_path"]?.GetValue<string>() ?? "";
                if (!files.ContainsKey(key))
                {
                    Send(context, 404, new JsonObject { ["detail"] = $"No uploaded file {key}." });
                    return;
                }

                string token = Guid.NewGuid().ToString("N");
                tokens[token] = key;
                Send(context, 202, new JsonObject { ["status"] = "accepted", ["message"] = $"Processing {key}.", ["token"] = token });
            }
            else if (method == "GET" && path.StartsWith("/api/core/api/designer/upload/data/status/"))
            {
                if (!tokens.TryGetValue(path[(path.LastIndexOf('/') + 1)..], out string? key))
                {
                    Send(context, 404, new JsonObject { ["detail"] = "No such upload." });
                    return;
                }

                byte[] data = files[key];
                bool isZip = data.Length > 3 && data[0] == 'P' && data[1] == 'K' && data[2] == 3 && data[3] == 4;
                Send(context, 200, new JsonObject
                {
                    ["status_display"] = isZip ? "Completed Successfully" : "Failed",
                    ["created_at_formatted"] = DateTime.UtcNow.ToString("u")
                });
            }
            else
                Send(context, 404, new JsonObject { ["detail"] = $"No route {method} {path}." });
        }

        private void SendPage(HttpListenerContext context)
        {
            var ordered = places.OrderBy(p => p.Key, StringComparer.Ordinal).ToList();
            int size = int.TryParse(context.Request.QueryString["page_size"], out int s) && s > 0 ? s : ordered.Count;
            string? after = context.Request.QueryString["continuation_token"];
            var rest = after == null ? ordered : ordered.SkipWhile(p => string.CompareOrdinal(p.Key, after) <= 0).ToList();
            var page = rest.Take(size).ToList();
            var list = new JsonArray(page.Select(p => (JsonNode)new JsonObject { ["id"] = p.Key, ["name"] = p.Value.Name }).ToArray());
            Send(context, 200, new JsonObject
            {
                ["places"] = list,
                ["continuation_token"] = rest.Count > size ? page[^1].Key : ""
            });
        }

        private void Store(HttpListenerContext context)
        {
            string key = context.Request.Url!.AbsolutePath["/storage/".Length..];
            // The expires_in value is only copied into the upload URL and never checked here, so
            // an upload URL from this stub never expires, unlike a real pre-signed storage URL,
            // which is refused once its time has passed.
            if (!signatures.TryGetValue(key, out string? signature) || context.Request.QueryString["signature"] != signature)
            {
                Send(context, 403, new JsonObject { ["detail"] = "The signature is not valid." });
                return;
            }

            using var data = new MemoryStream();
            context.Request.InputStream.CopyTo(data);
            files[key] = data.ToArray();
            context.Response.StatusCode = 200;
        }

        private static JsonObject ReadJson(HttpListenerContext context)
        {
            using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
            return JsonNode.Parse(reader.ReadToEnd()) as JsonObject ?? new JsonObject();
        }

        private void Delete(HttpListenerContext context)
        {
            var body = ReadJson(context);
            string? placeId = body["place_id"]?.GetValue<string>();
            string? clusterId = body["system_cluster_id"]?.GetValue<string>();
            if (placeId != null)
            {
                if (!places.TryRemove(placeId, out var place))
                {
                    Send(context, 404, new JsonObject { ["detail"] = $"No place {placeId}." });
                    return;
                }

                Send(context, 200, new JsonObject
                {
                    ["status"] = "deleted",
                    ["deleted_place_id"] = placeId,
                    ["deleted_system_cluster_ids"] = new JsonArray(place.Systems.Select(x => (JsonNode)x).ToArray()),
                    ["cleanup_summary"] = new JsonObject { ["places"] = 1, ["system_clusters"] = place.Systems.Count }
                });
                return;
            }

            var owner = places.FirstOrDefault(p => clusterId != null && p.Value.Systems.Remove(clusterId));
            if (owner.Key == null)
            {
                Send(context, 404, new JsonObject { ["detail"] = $"No system cluster {clusterId}." });
                return;
            }

            Send(context, 200, new JsonObject
            {
                ["status"] = "deleted",
                ["deleted_system_cluster_ids"] = new JsonArray(clusterId),
                ["cleanup_summary"] = new JsonObject { ["places"] = 0, ["system_clusters"] = 1 }
            });
        }

        private static void Send(HttpListenerContext context, int status, JsonNode body)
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
