/*
 * Stand-in for the cloud REST APIs behind the base addresses of 057's ApiConstants (the design API under
 * DTDTApiBaseUrl and the others), which cannot be had here. It listens on loopback and answers the JSON
 * verbs of 057's HttpClientProvider, written from that caller, as a store of JSON resources by path:
 * POST to a collection adds a resource under a new id and answers 201 with it; PUT replaces; PATCH sets
 * the given properties, and as application/merge-patch+json it also removes those given as null;
 * GET reads; DELETE removes and returns the resource; a path it does not hold is 404 and a body that is
 * not a JSON object is 400. A body sent as application/octet-stream is Base64 text of gzip-compressed
 * JSON, as the compressed verbs send it; answers are gzip-compressed when the caller accepts gzip.
 * A resource posted to a collection named "requests" is a cloud push request: it starts InQueue at
 * stage Received, and each read moves it on, first to InProgress, then to Completed at stage
 * LineItemsPrepared, or to Failed at stage CreateLineItems when its ModelNumbers name a product missing
 * from the catalogue it was given. Every call needs an Authorization header with a bearer token that
 * the sign-in stand-in issued; any other is 401.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class CloudApiStandIn : LoopbackHttpService
    {
        private const string Requests = "requests";
        private readonly SignInServiceStandIn signInService;
        private readonly HashSet<string> catalogue;
        private readonly ConcurrentDictionary<string, JsonObject> resources = new();
        private int lastId;

        /// <summary>Starts the service with the model numbers that its push requests can place.</summary>
        public CloudApiStandIn(SignInServiceStandIn signInService, params string[] catalogue)
        {
            this.signInService = signInService;
            this.catalogue = new HashSet<string>(catalogue, StringComparer.OrdinalIgnoreCase);
        }

        protected override void Answer(HttpListenerContext context)
        {
            string authorization = context.Request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !signInService.HasIssued(authorization[7..].Trim()))
            {
                Send(context, 401, JsonValue.Create("The bearer token is not valid."));
                return;
            }

            string path = context.Request.Url.AbsolutePath.Trim('/');
            JsonNode body;
            try
            {
                body = ReadBody(context.Request);
            }
            catch (Exception e) when (e is JsonException or FormatException or InvalidDataException)
            {
                Send(context, 400, JsonValue.Create("The body is not JSON."));
                return;
            }

            JsonObject resource;
            switch (context.Request.HttpMethod)
            {
                case "GET" when resources.TryGetValue(path, out resource):
                    if (path.Contains(Requests + "/"))
                    {
                        MoveOn(resource);
                    }
                    Send(context, 200, resource);
                    break;
                case "DELETE" when resources.TryRemove(path, out resource):
                    Send(context, 200, resource);
                    break;
                case "GET" or "DELETE":
                    Send(context, 404, JsonValue.Create($"No resource at {path}."));
                    break;
                case "POST" or "PUT" or "PATCH" when body is not JsonObject:
                    Send(context, 400, JsonValue.Create("The body is not a JSON object."));
                    break;
                case "POST":
                    resource = body.AsObject();
                    resource["id"] = Interlocked.Increment(ref lastId).ToString();
                    if (path.EndsWith(Requests))
                    {
                        resource["RequestStatus"] = "InQueue";
                        resource["RequestStage"] = "Received";
                    }
                    resources[$"{path}/{resource["id"]}"] = resource;
                    Send(context, 201, resource);
                    break;
                case "PUT":
                    resources[path] = body.AsObject();
                    Send(context, 200, body);
                    break;
                case "PATCH" when resources.TryGetValue(path, out resource):
                    bool mergePatch = context.Request.ContentType?.StartsWith("application/merge-patch+json") == true;
                    foreach (var (name, value) in body.AsObject().ToList())
                    {
                        if (mergePatch && value is null)
                        {
                            resource.Remove(name);
                        }
                        else
                        {
                            resource[name] = value?.DeepClone();
                        }
                    }
                    Send(context, 200, resource);
                    break;
                default:
                    Send(context, 404, JsonValue.Create($"No resource at {path}."));
                    break;
            }
        }

        private void MoveOn(JsonObject request)
        {
            if ((string)request["RequestStatus"] == "InQueue")
            {
                request["RequestStatus"] = "InProgress";
                request["RequestStage"] = "CreateLineItems";
                return;
            }

            if ((string)request["RequestStatus"] != "InProgress")
            {
                return;
            }

            var unknown = (request["ModelNumbers"] as JsonArray ?? []).Select(m => (string)m).Where(m => !catalogue.Contains(m)).ToList();
            request["RequestStatus"] = unknown.Count == 0 ? "Completed" : "Failed";
            request["RequestStage"] = unknown.Count == 0 ? "LineItemsPrepared" : "CreateLineItems";
            if (unknown.Count > 0)
            {
                request["ErrorMessage"] = "Unknown model numbers: " + string.Join(", ", unknown);
            }
        }

        // A JSON body, plain or as Base64 text of gzip (the compressed verbs); the design-cloud stand-in reads its bodies here too.
        internal static JsonNode ReadBody(HttpListenerRequest request)
        {
            string text = new StreamReader(request.InputStream).ReadToEnd();
            if (request.ContentType?.StartsWith("application/octet-stream") == true)
            {
                using var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress);
                text = new StreamReader(gzip, Encoding.UTF8).ReadToEnd();
            }
            return text.Length == 0 ? null : JsonNode.Parse(text);
        }

        private static void Send(HttpListenerContext context, int status, JsonNode body)
        {
            byte[] json = Encoding.UTF8.GetBytes(body.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            if (context.Request.Headers["Accept-Encoding"]?.Contains("gzip") == true)
            {
                context.Response.AddHeader("Content-Encoding", "gzip");
                using var compressed = new MemoryStream();
                using (var gzip = new GZipStream(compressed, CompressionMode.Compress))
                {
                    gzip.Write(json);
                }
                json = compressed.ToArray();
            }
            context.Response.OutputStream.Write(json);
        }
    }
}
