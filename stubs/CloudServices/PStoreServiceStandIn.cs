/*
 * Stand-in for the keypad engraving ("personalization") store behind its API gateway, which 062's
 * PStoreService calls and which cannot be had here; with it, the image host that the engraving
 * records point at. It listens on loopback and answers, written from that caller, the four POSTs of a
 * request list, named by the last segment of the path: getPersonalizationInfo (the records of the
 * known ids: model, image base address and the button positions the test gave; 404 when it knows
 * none), validate (isValid when the id is known and engraved for that model), copy (a new id holding
 * the source's buttons for the target model, status 200 per item; 404 when it knows no source) and
 * lock (Locked, or NotFound). Every POST needs a bearer token that the sign-in stand-in issued and the
 * subscription key it was started with; any other is 401. GET images/<name> serves the image files
 * the test gave, or 404, without a token, as a public image host does.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class PStoreServiceStandIn : LoopbackHttpService
    {
        private readonly SignInServiceStandIn signInService;
        private readonly string subscriptionKey;
        private readonly ConcurrentDictionary<Guid, (string Model, JsonArray Positions)> personalizations = new();
        private readonly ConcurrentDictionary<Guid, string> locks = new();
        private readonly ConcurrentDictionary<string, byte[]> images = new();

        public PStoreServiceStandIn(SignInServiceStandIn signInService, string subscriptionKey)
        {
            this.signInService = signInService;
            this.subscriptionKey = subscriptionKey;
        }

        /// <summary>The base address of the image files, as the records name it.</summary>
        public string ImageBaseUrl => BaseUrl + "images/";

        /// <summary>Keeps an engraving made for the model, with its buttons (Position_Information entries).</summary>
        public void AddPersonalization(Guid id, string model, JsonArray positions) => personalizations[id] = (model, positions);

        /// <summary>Keeps an image file under its name.</summary>
        public void AddImage(string name, byte[] content) => images[name] = content;

        /// <summary>The project that the id was locked to, or null.</summary>
        public string LockedTo(Guid id) => locks.GetValueOrDefault(id);

        /// <summary>The model that the id is engraved for, or null.</summary>
        public string ModelOf(Guid id) => personalizations.TryGetValue(id, out var p) ? p.Model : null;

        protected override void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (context.Request.HttpMethod == "GET" && path.StartsWith("images/"))
            {
                if (!images.TryGetValue(path["images/".Length..], out byte[] image))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                context.Response.ContentLength64 = image.Length;
                context.Response.OutputStream.Write(image);
                return;
            }

            string authorization = context.Request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !signInService.HasIssued(authorization[7..].Trim())
                || context.Request.Headers["Ocp-Apim-Subscription-Key"] != subscriptionKey)
            {
                Write(context, 401, JsonValue.Create("Access denied: the token or the subscription key is not valid."));
                return;
            }

            if (context.Request.HttpMethod != "POST" || JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()) is not JsonArray items)
            {
                Write(context, 400, Payload(400, "The body is not a request list.", []));
                return;
            }

            JsonArray data = [];
            string operation = path[(path.LastIndexOf('/') + 1)..];
            switch (operation)
            {
                case "getPersonalizationInfo":
                    foreach (JsonNode item in items)
                    {
                        if (Known(item["Personalization_ID"], out Guid id, out var p))
                        {
                            data.Add(new JsonObject
                            {
                                ["Personalization_ID"] = id.ToString().ToUpperInvariant(),
                                ["PStore_Model"] = p.Model,
                                ["Image_Base_URL"] = ImageBaseUrl,
                                ["Position_Information"] = p.Positions.DeepClone(),
                            });
                        }
                    }
                    break;
                case "validate":
                    foreach (JsonNode item in items)
                    {
                        bool valid = Known(item["ENGRAVING_ID"], out _, out var p) && string.Equals(p.Model, (string)item["PSTORE_MODEL"], StringComparison.OrdinalIgnoreCase);
                        data.Add(new JsonObject { ["ENGRAVING_ID"] = (string)item["ENGRAVING_ID"], ["PSTORE_MODEL"] = (string)item["PSTORE_MODEL"], ["isValid"] = valid });
                    }
                    break;
                case "copy":
                    foreach (JsonNode item in items)
                    {
                        if (Known(item["Personalization_ID"], out Guid id, out var p))
                        {
                            Guid copy = Guid.NewGuid();
                            personalizations[copy] = ((string)item["Target_PStore_Model"], (JsonArray)p.Positions.DeepClone());
                            data.Add(new JsonObject
                            {
                                ["Source_Personalization_ID"] = id.ToString().ToUpperInvariant(),
                                ["Target_Personalization_ID"] = copy.ToString().ToUpperInvariant(),
                                ["Source_PStore_Model"] = p.Model,
                                ["Target_PStore_Model"] = (string)item["Target_PStore_Model"],
                                ["Status"] = new JsonObject { ["message"] = "Copied", ["status_code"] = 200 },
                            });
                        }
                    }
                    break;
                case "lock":
                    foreach (JsonNode item in items)
                    {
                        bool known = Known(item["ENGRAVING_ID"], out Guid id, out _);
                        if (known)
                        {
                            locks[id] = (string)item["PROJECT_NUMBER"] ?? "";
                        }
                        data.Add(new JsonObject { ["ENGRAVING_ID"] = (string)item["ENGRAVING_ID"], ["Lock_Status"] = known ? "Locked" : "NotFound" });
                    }
                    Write(context, 200, new JsonObject { ["status"] = "success", ["payload"] = Payload(200, "OK", data) });
                    return;
                default:
                    Write(context, 404, Payload(404, $"No operation {operation}.", data));
                    return;
            }

            bool found = data.Count > 0 || operation == "validate";
            Write(context, found ? 200 : 404, new JsonObject { ["payload"] = Payload(found ? 200 : 404, found ? "OK" : "Personalization not found.", data) });
        }

        private bool Known(JsonNode id, out Guid guid, out (string Model, JsonArray Positions) personalization)
        {
            personalization = default;
            return Guid.TryParse((string)id, out guid) && personalizations.TryGetValue(guid, out personalization);
        }

        private static JsonObject Payload(int status, string message, JsonArray data) => new()
        {
            ["status"] = status == 200 ? "success" : "error",
            ["meta"] = new JsonObject { ["message"] = message, ["status_code"] = status },
            ["data"] = data,
        };
    }
}
