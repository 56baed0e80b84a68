/*
 * Stand-in for the design cloud behind 024's API clients (the place API under DTDTApiBaseUrl, its share
 * service, the backend cloud under BackendCloudBaseUrl, the deploy API, the support-file API and the
 * Salesforce CPQ service router), which cannot be had here. Written from 024's callers; it listens on
 * loopback and keeps what it is sent:
 * - a store of JSON resources by path, where "design/" and "api/vN/" in front of a path are one place:
 *   POST to a collection adds a resource under its own id or a new one (and its href, the request path
 *   and id), GET reads a resource or lists a collection (as {items, continuationToken}, two at a time,
 *   for the collections its callers page), PUT replaces, PATCH and merge-patch set and remove
 *   properties, DELETE removes; a path it does not hold is 404, a body that is not JSON is 400;
 * - share codes: a new code for the entity named in the Entity-Href header, claimed only while known;
 * - areas posted to .../area/{parent}/child_areas are kept as areas of the place, and area-summary
 *   lists them;
 * - a new template comes with its project database artifact; artifact versions are listed by the
 *   artifact's href; a new version carries a pre-signed upload address of the file storage stand-in;
 *   once the file is there the version reads FileUploaded with a download address;
 * - broker provisioning: each device with a thing name, MAC address and type gets a broker with its
 *   own credentials and LEAP topics; a device sent by its thing name alone takes the MAC address and
 *   type of the processor the cloud holds under that name (Put "thing/{name}"); a device without them
 *   is refused (400);
 * - deployments: the uploaded configuration artifact of a system cluster is deployed to every
 *   processor provisioned so far, and each processor's config address downloads it; a system
 *   cluster lists its one deployed cluster, and a deployed cluster the systems (thing names) it
 *   went to, page by page (an unknown deployed cluster is 404);
 * - transfer sessions: the error and artifact reports of a system in a session the cloud opened
 *   (kept by the test, Put) are kept and answered 204; a session it never opened is 404;
 * - logical processors posted under a system cluster it holds get their logical device id; under
 *   an unknown cluster they are 404;
 * - a place has at most one area tree (a second is 409), read as a list with the areas of the place;
 * - the domain API's areas of a design option and logical devices of an area are read page by page
 *   from what the cloud holds (Put); a collection it holds nothing under is 404;
 * - support files: an upload address and tracker code for a caller with the right x-api-key (any other is
 *   403), until the test revokes that key (RevokeSupportFileApiKey);
 * - the CPQ service router: quotes read by id, products added as quote lines, the quote validated and
 *   calculated against the price list it is given, quotes saved under a new id;
 * - system clusters created under a design option, listed per option or per place, moved between places;
 * - quote requests (MuleSoft, v1 and v2 paths): the products of a design option priced from the same
 *   list, kept as a quote; a request without a design option is 400;
 * - change orders: the quote revisions of an opportunity as the test keeps them (Put), and difference
 *   requests comparing a design option's products with those of a quote revision, model by model;
 * - product configurations (Logik.io): started for a product, fields set by variable name, each update
 *   a new revision, valid while every field has a value.
 * - design option requests completed as push requests; the place-first project request creating or
 *   replacing a place with its share code, design option, system cluster and artifact; the signed-in
 *   account's anonymous user reference.
 * Every other call needs a bearer token that the sign-in stand-in issued (as Authorization or
 * x-auth-token); any other is 401.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CloudServices
{
    public sealed partial class DesignCloudStandIn : LoopbackHttpService
    {
        private const int PageSize = 2;
        private static readonly string[] PagedCollections = ["area-summary", "drawnareas", "template", "templated-system-cluster", "artifact/version"];
        private static readonly string[] DomainCollections = ["/areas", "/logical-device"];
        private readonly SignInServiceStandIn signInService;
        private readonly FileStorageStandIn storage;
        private readonly IReadOnlyDictionary<string, decimal> priceList;
        private string supportFileApiKey;
        private readonly ConcurrentDictionary<string, JsonNode> resources = new();
        private readonly ConcurrentDictionary<string, string> shareCodes = new();
        private readonly ConcurrentDictionary<string, string> deployments = new();
        private readonly string userReference = Guid.NewGuid().ToString();

        /// <summary>Starts the service with the file storage it hands addresses of, the CPQ price list and the support-file API key.</summary>
        public DesignCloudStandIn(SignInServiceStandIn signInService, FileStorageStandIn storage, IReadOnlyDictionary<string, decimal> priceList, string supportFileApiKey)
        {
            this.signInService = signInService;
            this.storage = storage;
            this.priceList = priceList;
            this.supportFileApiKey = supportFileApiKey;
        }

        /// <summary>Keeps a resource at the path, as the cloud holds it before the program asks.</summary>
        public void Put(string path, JsonNode resource) => resources[Key(path)] = resource;

        /// <summary>The resource kept at the path, or null.</summary>
        public JsonNode Get(string path) => resources.GetValueOrDefault(Key(path));

        /// <summary>Revokes the support-file API key: the key it was given is refused from now on.</summary>
        public void RevokeSupportFileApiKey() => supportFileApiKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

        protected override void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            if (path.EndsWith("app/support-file"))
            {
                SupportFile(context);
                return;
            }

            string authorization = request.Headers["Authorization"] ?? request.Headers["x-auth-token"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !signInService.HasIssued(authorization[7..].Trim()))
            {
                Send(context, 401, JsonValue.Create("The bearer token is not valid."));
                return;
            }

            JsonNode body;
            try
            {
                body = CloudApiStandIn.ReadBody(request);
            }
            catch (Exception e) when (e is JsonException or FormatException or InvalidDataException)
            {
                Send(context, 400, JsonValue.Create("The body is not JSON."));
                return;
            }

            string key = Key(path);
            string method = request.HttpMethod;
            if (AnswerPlaceArtifact(context, method, key, body))
            {
                return;
            }

            switch (method)
            {
                case "POST" when key == "share/code":
                    string passcode = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                    shareCodes[passcode] = request.Headers["Entity-Href"];
                    Send(context, 201, new JsonObject { ["passcode"] = passcode, ["role"] = body?["role"]?.DeepClone(), ["type"] = body?["type"]?.DeepClone() });
                    break;
                case "POST" when key == "share/code/claim":
                    string claimed = (string)body?["passcode"];
                    if (claimed != null && shareCodes.TryGetValue(claimed, out string href))
                    {
                        Send(context, 200, new JsonObject { ["entityHref"] = href });
                    }
                    else
                    {
                        Send(context, 404, JsonValue.Create("No share with this passcode."));
                    }
                    break;
                case "POST" when key == "provisioning/client":
                    Provision(context, body);
                    break;
                case "GET" or "PATCH" or "POST" when key.EndsWith("SBQQ/ServiceRouter"):
                    CpqServiceRouter(context, method, request.QueryString, body);
                    break;
                case "POST" when Regex.Match(key, "(^|/)system-cluster/([^/]+)/deployment$") is { Success: true } deployment:
                    Deploy(context, deployment.Groups[2].Value, body);
                    break;
                case "POST" when Regex.Match(key, "^deploy/place/([^/]+)/session/([^/]+)/system/[^/]+/(error|artifact)$") is { Success: true } report:
                    if (!resources.ContainsKey($"deploy/place/{report.Groups[1].Value}/session/{report.Groups[2].Value}"))
                    {
                        Send(context, 404, JsonValue.Create("No transfer session with this id."));
                        break;
                    }
                    resources[$"{key}/{Guid.NewGuid()}"] = body;
                    context.Response.StatusCode = 204;
                    break;
                case "GET" when Regex.Match(key, "^definition/v1/cluster/system_cluster:([^/]+)/components/cluster$") is { Success: true } systemCluster:
                    SendPage(context, Children("deployed-cluster").Where(c => (string)c["system_cluster"] == systemCluster.Groups[1].Value)
                        .Select(c => (JsonNode)new JsonObject { ["ClusterID"] = c["id"]?.DeepClone() }).ToList(), request.QueryString, "Components");
                    break;
                case "GET" when Regex.Match(key, "^definition/v1/cluster/([^/]+)/components/system$") is { Success: true } deployedCluster:
                    if (resources.TryGetValue($"deployed-cluster/{deployedCluster.Groups[1].Value}", out JsonNode deployedTo))
                    {
                        SendPage(context, deployedTo["systems"].AsArray().Select(t => (JsonNode)new JsonObject { ["ThingName"] = t?.DeepClone() }).ToList(), request.QueryString, "Components");
                    }
                    else
                    {
                        Send(context, 404, JsonValue.Create("No deployed cluster with this id."));
                    }
                    break;
                case "POST" when Regex.Match(key, "^system/([^/]+)/processor$") is { Success: true } processor && !resources.ContainsKey($"system-cluster/{processor.Groups[1].Value}"):
                    Send(context, 404, JsonValue.Create("No system cluster with this id."));
                    break;
                case "POST" when key.EndsWith("/areatree") && Children(key).Count > 0:
                    Send(context, 409, JsonValue.Create("The place has an area tree."));
                    break;
                case "GET" when key.EndsWith("/areatree"):
                    // The place's area tree (if any), with the areas of the place.
                    var areas = new JsonArray(Children(key[..^"tree".Length]).Select(a => a.DeepClone()).ToArray());
                    Send(context, 200, new JsonArray(Children(key).Select(t => { JsonNode tree = t.DeepClone(); tree["Areas"] = areas.DeepClone(); return tree; }).ToArray()));
                    break;
                case "GET" when Regex.Match(key, "(^|/)system/([^/]+)/config$") is { Success: true } config:
                    if (deployments.TryGetValue(config.Groups[2].Value, out string deployed) && deployed != null)
                    {
                        Send(context, 200, new JsonObject { ["download_blob_reference"] = storage.PreSign("GET", deployed) });
                    }
                    else
                    {
                        Send(context, 404, JsonValue.Create("Nothing is deployed to this processor."));
                    }
                    break;
                case "GET" when key == "change-order/revisions":
                    JsonNode revisions = Get($"change-order/revisions/{request.QueryString["opportunityId"] ?? request.QueryString["projectId"]}");
                    Send(context, revisions == null ? 404 : 200, revisions ?? JsonValue.Create("No revisions."));
                    break;
                case "POST" when key == "change-order/diff/request":
                    CreateDifference(context, body);
                    break;
                case "GET" when key.StartsWith("change-order/diff/request/") && resources.TryGetValue(key, out JsonNode difference):
                    // A difference request is worked out by the time it is asked for again.
                    difference["RequestStatus"] = "Completed";
                    difference["RequestStage"] = "CalculateBomDiff";
                    Send(context, 200, difference);
                    break;
                case "POST" when key == "logik":
                    // A new product configuration, with the fields the request sets.
                    var configuration = new JsonObject { ["uuid"] = Guid.NewGuid().ToString(), ["revision"] = 1, ["products"] = new JsonArray(new JsonObject { ["productId"] = body?["productId"]?.DeepClone() }), ["fields"] = new JsonArray() };
                    SetFields(configuration, body);
                    resources[$"logik/{configuration["uuid"]}"] = configuration;
                    Send(context, 201, configuration);
                    break;
                case "PATCH" when key.StartsWith("logik/") && resources.TryGetValue(key, out JsonNode configured):
                    // Each update is a new revision; a saved configuration keeps its saved revision.
                    SetFields(configured.AsObject(), body);
                    configured["revision"] = (int)configured["revision"] + 1;
                    if (request.QueryString["save"] == "true")
                    {
                        configured["savedRevision"] = configured["revision"]?.DeepClone();
                    }
                    Send(context, 200, configured);
                    break;
                case "GET" when key == "preferences/user/anonymize":
                    Send(context, 200, new JsonObject { ["user_reference"] = userReference });
                    break;
                case "POST" when key == "project-request":
                    CreatePlaceFirstEntities(context, body);
                    break;
                case "POST" when key == "option/request":
                    // A design option request is a push request: the option exists once the request completes.
                    string requestId = Guid.NewGuid().ToString();
                    resources[$"option/request/{requestId}"] = new JsonObject
                    {
                        ["RequestId"] = requestId, ["PlaceId"] = body?["Place"]?.DeepClone(), ["RequestStatus"] = "InQueue", ["RequestStage"] = "Received", ["DesignOption"] = body?.DeepClone(),
                    };
                    Send(context, 201, resources[$"option/request/{requestId}"]);
                    break;
                case "GET" when key.StartsWith("option/request/") && resources.TryGetValue(key, out JsonNode optionRequest):
                    if ((string)optionRequest["RequestStatus"] == "InQueue")
                    {
                        optionRequest["RequestStatus"] = "InProgress";
                        optionRequest["RequestStage"] = "CreateDesignOption";
                    }
                    else if ((string)optionRequest["RequestStatus"] == "InProgress")
                    {
                        JsonObject option = optionRequest["DesignOption"].DeepClone().AsObject();
                        option["Id"] = Guid.NewGuid().ToString();
                        resources[$"option/{option["Id"]}"] = option;
                        optionRequest["DesignOptionId"] = option["Id"]?.DeepClone();
                        optionRequest["RequestStatus"] = "Completed";
                        optionRequest["RequestStage"] = "CreateDesignAreas";
                    }
                    Send(context, 200, optionRequest);
                    break;
                case "POST" when Regex.IsMatch(key, "api/v[12]/quote$") && body is JsonObject:
                    CreateQuote(context, body);
                    break;
                case "POST" when Regex.IsMatch(key, "^system-cluster/[^/]+/move$") && resources.TryGetValue(key[..^"/move".Length], out JsonNode moved):
                    foreach (var (name, value) in body.AsObject())
                    {
                        moved[name] = value?.DeepClone();
                    }
                    Send(context, 200, moved);
                    break;
                case "GET" when Regex.Match(key, "^(option|place)/([^/]+)/system-cluster$") is { Success: true } owner:
                    // Clusters of a design option (by the client's cluster id), or a place's clusters page by page.
                    string field = owner.Groups[1].Value == "option" ? "designOptionId" : "placeId";
                    var clusters = Children("system-cluster").Where(c => (string)c[field] == owner.Groups[2].Value).ToList();
                    if (owner.Groups[1].Value == "place")
                    {
                        SendPage(context, clusters, request.QueryString);
                    }
                    else
                    {
                        Send(context, 200, new JsonArray(clusters.Where(c => (string)c["ClientSystemClusterId"] == request.QueryString["clientSystemClusterId"]).Select(c => c.DeepClone()).ToArray()));
                    }
                    break;
                case "GET" when key.EndsWith("/drawnareas"):
                    // Drawn areas are posted one by one to .../drawnarea and listed from .../drawnareas.
                    List<JsonNode> drawn = Children(key[..^1]);
                    int from = int.TryParse(request.QueryString["continuation_token"], out int t) ? t : 0;
                    Send(context, 200, new JsonObject
                    {
                        ["drawn_areas"] = new JsonArray(drawn.Skip(from).Take(PageSize).Select(i => i.DeepClone()).ToArray()),
                        ["continuation_token"] = from + PageSize < drawn.Count ? (from + PageSize).ToString() : null,
                    });
                    break;
                case "POST" or "PUT" or "PATCH" when body is not JsonObject:
                    Send(context, 400, JsonValue.Create("The body is not a JSON object."));
                    break;
                case "POST":
                    Add(context, path, key, body.AsObject());
                    break;
                case "GET" when key.EndsWith("area-summary"):
                    string place = key[..^"/area-summary".Length];
                    SendPage(context, Children(place + "/area"), request.QueryString);
                    break;
                case "GET" when key == "place/filter":
                    // The places the signed-in user reaches, a page at a time (024's GetPlacesWithPaginationAsync).
                    SendPage(context, Children("place"), request.QueryString);
                    break;
                case "GET" when resources.TryGetValue(key, out JsonNode resource):
                    Send(context, 200, Uploaded(key, resource));
                    break;
                case "GET" when Regex.IsMatch(key, "^place/[^/]+/artifact/version$"):
                    // The versions of the artifact named by its href.
                    string artifact = Key(request.QueryString["href"] ?? "") + "/version";
                    SendPage(context, resources.Where(r => r.Key.StartsWith(artifact + "/")).Select(r => Uploaded(r.Key, r.Value)).ToList(), request.QueryString);
                    break;
                case "GET" when Children(key).Count > 0 || PagedCollections.Any(key.EndsWith):
                    // Other query values select the resources whose property of that name holds them.
                    // An expansion asked for is the resource as kept.
                    var filters = request.QueryString.AllKeys.Where(k => k is not ("continuationToken" or "continuation_token" or "pageSize" or "expand")).ToList();
                    List<JsonNode> items = Children(key).Where(i => filters.All(f => i.AsObject()
                        .Any(p => string.Equals(p.Key, f, StringComparison.OrdinalIgnoreCase) && p.Value?.ToString() == request.QueryString[f]))).ToList();
                    if (PagedCollections.Any(key.EndsWith) || DomainCollections.Any(key.EndsWith) || request.QueryString["continuationToken"] != null || request.QueryString["continuation_token"] != null)
                    {
                        SendPage(context, items, request.QueryString);
                    }
                    else
                    {
                        Send(context, 200, new JsonArray(items.Select(i => i.DeepClone()).ToArray()));
                    }
                    break;
                case "PUT" when resources.ContainsKey(key):
                    resources[key] = body;
                    Send(context, 200, body);
                    break;
                case "PATCH" when resources.TryGetValue(key, out JsonNode patched):
                    bool mergePatch = request.ContentType?.StartsWith("application/merge-patch+json") == true;
                    foreach (var (name, value) in body.AsObject().ToList())
                    {
                        if (mergePatch && value is null)
                        {
                            patched.AsObject().Remove(name);
                        }
                        else
                        {
                            patched[name] = value?.DeepClone();
                        }
                    }
                    Send(context, 200, patched);
                    break;
                case "DELETE" when resources.TryRemove(key, out JsonNode removed):
                    Send(context, 200, removed);
                    break;
                default:
                    Send(context, 404, JsonValue.Create($"No resource at {path}."));
                    break;
            }
        }

        private void Add(HttpListenerContext context, string path, string key, JsonObject resource)
        {
            // The id is "id" (or "Id"), else the first "..._id" property left empty (plan views, areas); a
            // drawn area (a GeoJSON feature) carries it in its properties, a logical processor in its logical device.
            JsonObject holder = resource["properties"] is JsonObject properties && properties.ContainsKey("id") ? properties : resource["logical_device"] as JsonObject ?? resource;
            string idName = new[] { "id", "Id" }.FirstOrDefault(holder.ContainsKey)
                ?? holder.Where(p => p.Key.EndsWith("_id") && p.Value is null).Select(p => p.Key).FirstOrDefault() ?? "id";
            string id = (string)holder[idName];
            if (string.IsNullOrEmpty(id) || id == Guid.Empty.ToString())
            {
                id = Guid.NewGuid().ToString();
                holder[idName] = id;
            }

            // A system cluster is created under its design option and kept on its own.
            Match cluster = Regex.Match(key, "^option/([^/]+)/system-cluster$");
            if (cluster.Success)
            {
                resource["designOptionId"] = cluster.Groups[1].Value;
                key = "system-cluster";
                path = path[..path.IndexOf("option/")] + "system-cluster";
            }

            // An area posted under its parent is an area of the place.
            Match childArea = Regex.Match(key, "^(.*)/area/([^/]+)/child_areas$");
            if (childArea.Success)
            {
                resource["parent"] = childArea.Groups[2].Value;
                key = childArea.Groups[1].Value + "/area";
                path = path[..path.IndexOf("/area/")] + "/area";
            }

            key = $"{key}/{id}";
            string hrefName = resource.ContainsKey("Href") ? "Href" : "href";
            if (string.IsNullOrEmpty((string)resource[hrefName]))
            {
                resource[hrefName] = $"{path}/{id}";
            }
            if (Regex.IsMatch(key, "^place/[^/]+/template/[^/]+$"))
            {
                // A new template comes with its project database artifact.
                string artifactId = Guid.NewGuid().ToString();
                resource["ArtifactId"] = artifactId;
                resource["projectDatabaseArtifact"] = new JsonObject { ["id"] = artifactId, ["href"] = $"{path}/{id}/artifact/{artifactId}" };
            }
            if (key.EndsWith($"/version/{id}"))
            {
                resource["versionHref"] = $"{path}/{id}";
                resource["fileUploadStatus"] = "NoFile";
                resource["fileUploadDetails"] = new JsonObject { ["preSignedURL"] = storage.PreSign("PUT", key), ["headers"] = new JsonObject() };
            }
            resources[key] = resource;
            Send(context, 201, resource);
        }

        // A version whose file is in the storage reads FileUploaded, with an address to download it.
        private JsonNode Uploaded(string key, JsonNode resource)
        {
            if (resource is JsonObject version && version["versionHref"] != null && storage.File(key) != null)
            {
                version["fileUploadStatus"] = "FileUploaded";
                version["downloadUrl"] = storage.PreSign("GET", key);
            }
            return resource;
        }

        // A deployment sends the uploaded configuration artifact to every processor provisioned so far.
        private void Deploy(HttpListenerContext context, string cluster, JsonNode body)
        {
            string artifact = Key((string)body?["config_artifact_href"] ?? "");
            if (storage.File(artifact) == null)
            {
                Send(context, 404, JsonValue.Create("The configuration artifact has no uploaded file."));
                return;
            }

            string version = Guid.NewGuid().ToString();
            var systems = new JsonArray();
            foreach (string thing in deployments.Keys)
            {
                deployments[thing] = artifact;
                systems.Add(new JsonObject { ["thing_name"] = thing, ["object_key"] = artifact, ["version_id"] = version });
            }

            // The system cluster's one deployed cluster now holds these systems.
            string deployed = (string)Children("deployed-cluster").FirstOrDefault(c => (string)c["system_cluster"] == cluster)?["id"] ?? Guid.NewGuid().ToString();
            resources[$"deployed-cluster/{deployed}"] = new JsonObject
            {
                ["id"] = deployed, ["system_cluster"] = cluster, ["systems"] = new JsonArray(systems.Select(s => s["thing_name"].DeepClone()).ToArray()),
            };
            Send(context, 200, new JsonObject { ["bucket_name"] = $"deployments-{cluster}", ["system_deployments"] = systems });
        }

        private void Provision(HttpListenerContext context, JsonNode body)
        {
            var devices = new JsonArray();
            foreach (JsonNode sent in body?["devices"] as JsonArray ?? [])
            {
                JsonNode device = sent;
                string thing = (string)device["thing_name"];
                // A device sent by its thing name alone is the processor the cloud holds under that name
                // (Put "thing/{name}"): it takes that one's MAC address and type.
                if (!string.IsNullOrEmpty(thing) && string.IsNullOrEmpty((string)device["mac_address"]) && Get($"thing/{thing}") is JsonObject known)
                {
                    device = device.DeepClone();
                    device["mac_address"] = known["mac_address"]?.DeepClone();
                    device["device_type"] = known["device_type"]?.DeepClone();
                }
                if (string.IsNullOrEmpty(thing) || string.IsNullOrEmpty((string)device["mac_address"]) || string.IsNullOrEmpty((string)device["device_type"]))
                {
                    Send(context, 400, JsonValue.Create("A device needs a thing name, a MAC address and a device type."));
                    return;
                }

                var topics = new JsonObject { ["request_topic"] = $"leap/{thing}/request", ["response_topic_filter"] = $"leap/{thing}/response/#" };
                var broker = new JsonObject
                {
                    ["broker_identifier"] = "broker-1",
                    ["priority"] = 1,
                    ["urls"] = new JsonArray(new JsonObject { ["scheme"] = "wss", ["hostname"] = "127.0.0.1", ["port"] = 443, ["application_layer_protocol"] = "mqtt" }),
                    ["mqtt_broker_parameters"] = new JsonObject
                    {
                        ["client_identifier"] = $"{body["client_app_identifier"]}-{thing}",
                        ["username"] = thing,
                        ["password"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                        ["aws_iot_core_broker_parameters"] = new JsonObject { ["client_topics"] = new JsonObject { ["leap"] = topics } },
                    },
                };
                deployments.TryAdd(thing, null);
                JsonNode provisioned = device.DeepClone();
                provisioned["provisioned_brokers"] = new JsonArray(broker);
                devices.Add(provisioned);
            }
            Send(context, 200, new JsonObject { ["devices"] = devices });
        }

        // A quote request for a design option: each product's model number found in the price list is a
        // line of the quote; any other is reported as unsupported, and a design option without one is empty.
        private void CreateQuote(HttpListenerContext context, JsonNode designOption)
        {
            List<string> models = ModelNumbers(designOption);

            var messages = new JsonArray(models.Where(m => !priceList.ContainsKey(m)).Select(m => (JsonNode)new JsonObject
            {
                ["MessageCode"] = "UNSUPPORTED_MODEL_NUMBER",
                ["UserMessage"] = $"{m} cannot be quoted.",
                ["Product"] = new JsonObject { ["ModelNumber"] = m },
            }).ToArray());
            var lines = new JsonArray(models.Where(priceList.ContainsKey).Select(m => (JsonNode)new JsonObject { ["ModelNumber"] = m, ["Price"] = priceList[m] }).ToArray());
            if (lines.Count == 0)
            {
                messages.Add(new JsonObject { ["MessageCode"] = "EMPTY_QUOTE", ["UserMessage"] = "Nothing in the design option can be quoted." });
                Send(context, 200, new JsonObject { ["Messages"] = messages });
                return;
            }

            string quoteId = Convert.ToHexString(RandomNumberGenerator.GetBytes(9));
            resources[$"quote/{quoteId}"] = new JsonObject { ["QuoteId"] = quoteId, ["Lines"] = lines, ["Total"] = lines.Sum(l => (decimal)l["Price"]) };
            Send(context, 200, new JsonObject { ["QuoteId"] = quoteId, ["QuoteUrl"] = $"{BaseUrl}quote/{quoteId}", ["Messages"] = messages });
        }

        // The model numbers of the products of a design option, wherever they stand in it.
        private static List<string> ModelNumbers(JsonNode node)
        {
            var models = new List<string>();
            void Walk(JsonNode item)
            {
                if (item is JsonObject obj)
                {
                    foreach (var (name, value) in obj)
                    {
                        if (name == "ModelNumber" && value is JsonValue)
                        {
                            models.Add((string)value);
                        }
                        Walk(value);
                    }
                }
                else if (item is JsonArray array)
                {
                    foreach (JsonNode element in array)
                    {
                        Walk(element);
                    }
                }
            }
            Walk(node);
            return models;
        }

        // A change-order difference: the products of the source design option against those of the
        // design option behind the target quote revision of the opportunity, model by model.
        private void CreateDifference(HttpListenerContext context, JsonNode request)
        {
            int rid = (int?)request?["TargetQuoteRevision"]?["RevisionRID"] ?? 0;
            JsonNode target = (Get($"change-order/revisions/{request?["OpportunityId"]}")?["Opportunities"] as JsonArray ?? [])
                .SelectMany(o => o["Revisions"] as JsonArray ?? []).FirstOrDefault(r => (int?)r["RevisionRID"] == rid);
            if (target == null)
            {
                Send(context, 404, JsonValue.Create($"No quote revision {rid} in the opportunity."));
                return;
            }

            var source = ModelNumbers(request["SourceDesignOption"]).GroupBy(m => m).ToDictionary(g => g.Key, g => g.Count());
            var quoted = ModelNumbers(target["DesignOption"]).GroupBy(m => m).ToDictionary(g => g.Key, g => g.Count());
            var differences = new JsonArray(source.Keys.Union(quoted.Keys).Order()
                .Where(m => source.GetValueOrDefault(m) != quoted.GetValueOrDefault(m))
                .Select(m => (JsonNode)new JsonObject { ["ModelNumber"] = m, ["SourceQuantity"] = source.GetValueOrDefault(m), ["TargetQuantity"] = quoted.GetValueOrDefault(m) }).ToArray());
            string id = Guid.NewGuid().ToString();
            var status = new JsonObject { ["Id"] = id, ["RequestStatus"] = "InQueue", ["RequestStage"] = "Received", ["BOMDifferences"] = differences };
            resources[$"change-order/diff/request/{id}"] = status;
            Send(context, 201, status);
        }

        // Sets the fields' values by variable name; the configuration is valid while every field has a value.
        private static void SetFields(JsonObject configuration, JsonNode request)
        {
            var fields = configuration["fields"].AsArray();
            foreach (JsonNode field in request?["fields"] as JsonArray ?? [])
            {
                JsonNode existing = fields.FirstOrDefault(f => (string)f["variableName"] == (string)field["variableName"]);
                if (existing == null)
                {
                    fields.Add(new JsonObject { ["variableName"] = field["variableName"]?.DeepClone(), ["value"] = field["value"]?.DeepClone(), ["userEdited"] = true });
                }
                else
                {
                    existing["value"] = field["value"]?.DeepClone();
                    existing["userEdited"] = true;
                }
            }
            configuration["valid"] = fields.All(f => f["value"] != null);
        }

        // The place-first project request: the place (with a share code), its design option, the option's
        // system cluster and the place's artifact, each created or, when it carries the id of one kept, replaced.
        private void CreatePlaceFirstEntities(HttpListenerContext context, JsonNode request)
        {
            string Keep(string collection, string hrefPath, JsonNode entity, params (string Name, JsonNode Value)[] links)
            {
                JsonObject resource = entity?.DeepClone() as JsonObject ?? new JsonObject();
                string idName = resource.ContainsKey("Id") ? "Id" : "id";
                string id = (string)resource[idName];
                id = string.IsNullOrEmpty(id) || id == Guid.Empty.ToString() ? Guid.NewGuid().ToString() : id;
                resource[idName] = id;
                resource[resource.ContainsKey("Href") ? "Href" : "href"] = $"{hrefPath}/{id}";
                foreach (var (name, value) in links)
                {
                    resource[name] = value?.DeepClone();
                }
                resources[$"{collection}/{id}"] = resource;
                return id;
            }

            if (request?["Place"] is not JsonObject)
            {
                Send(context, 400, JsonValue.Create("A project request needs a place."));
                return;
            }

            string place = Keep("place", "design/place", request["Place"]);
            string option = Keep("option", "design/option", request["DesignOption"], ("Place", place));
            string cluster = Keep("system-cluster", "design/system-cluster", request["SystemCluster"], ("designOptionId", option), ("placeId", place));
            string artifact = Keep($"place/{place}/artifact", $"design/place/{place}/artifact", request["Artifact"], ("PlaceId", place));
            string passcode = (string)request["Passcode"];
            if (string.IsNullOrEmpty(passcode) || !shareCodes.ContainsKey(passcode))
            {
                passcode = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                shareCodes[passcode] = $"design/place/{place}";
            }

            Send(context, 200, new JsonObject
            {
                ["Place"] = new JsonObject
                {
                    ["Id"] = place, ["Href"] = $"design/place/{place}",
                    ["DesignOption"] = new JsonObject { ["Id"] = option, ["Href"] = $"design/option/{option}" },
                    ["SystemCluster"] = new JsonObject { ["Id"] = cluster, ["Href"] = $"design/system-cluster/{cluster}" },
                    ["ArtifactHref"] = $"design/place/{place}/artifact/{artifact}", ["ArtifactId"] = artifact,
                },
                ["Passcode"] = passcode,
            });
        }

        private void SupportFile(HttpListenerContext context)
        {
            if (context.Request.Headers["x-api-key"] != supportFileApiKey)
            {
                Send(context, 403, JsonValue.Create("The API key is not valid."));
                return;
            }

            string tracker = Convert.ToHexString(RandomNumberGenerator.GetBytes(6));
            Send(context, 200, new JsonObject { ["UploadUrl"] = storage.PreSign("PUT", $"support-files/{tracker}.zip"), ["TrackerCode"] = tracker });
        }

        // The Salesforce CPQ service router: readers and loaders named in the query, models carried as JSON text.
        private void CpqServiceRouter(HttpListenerContext context, string method, System.Collections.Specialized.NameValueCollection query, JsonNode body)
        {
            string operation = method == "GET" ? query["reader"] : method == "PATCH" ? query["loader"] : (string)body?["saver"];
            JsonNode model = method == "GET" ? null : JsonNode.Parse((string)body?[method == "PATCH" ? "context" : "model"] ?? "null");
            switch (operation)
            {
                case "SBQQ.QuoteAPI.QuoteReader" when resources.TryGetValue($"cpq/quote/{query["uid"]}", out JsonNode quote):
                    SendText(context, 200, quote);
                    break;
                case "SBQQ.QuoteAPI.QuoteProductAdder" when (model?["quote"]) is JsonObject quote:
                    var lines = quote["lineItems"] as JsonArray ?? new JsonArray();
                    int nextKey = (int?)quote["nextKey"] ?? 1;
                    foreach (JsonNode product in model["products"] as JsonArray ?? [])
                    {
                        lines.Add(new JsonObject { ["key"] = nextKey++, ["parentGroupKey"] = model["groupKey"]?.DeepClone(), ["record"] = new JsonObject { ["SBQQ__Product__r"] = product["record"]?.DeepClone() } });
                    }
                    quote["lineItems"] = lines.DeepClone();
                    quote["nextKey"] = nextKey;
                    SendText(context, 200, quote);
                    break;
                case "QuoteAPI.QuoteValidator" when model is JsonObject:
                    var errors = new JsonArray(LineModels(model).Where(m => !priceList.ContainsKey(m)).Select(m => (JsonNode)$"No price for product {m}.").ToArray());
                    SendText(context, 200, errors);
                    break;
                case "QuoteAPI.QuoteCalculator" when (model?["quote"]) is JsonObject quote:
                    string unknown = LineModels(quote).FirstOrDefault(m => !priceList.ContainsKey(m));
                    if (unknown != null)
                    {
                        Send(context, 400, JsonValue.Create($"No price for product {unknown}."));
                        return;
                    }
                    decimal total = 0;
                    foreach (JsonNode line in quote["lineItems"] as JsonArray ?? [])
                    {
                        decimal price = priceList[(string)line["record"]["SBQQ__Product__r"]["E1_Model_Number__c"]];
                        line["targetCustomerAmount"] = price;
                        line["targetCustomerTotal"] = price;
                        total += price;
                    }
                    quote["netTotal"] = total;
                    quote["customerTotal"] = total;
                    quote["netNonSegmentTotal"] = total;
                    SendText(context, 200, quote);
                    break;
                case "SBQQ.QuoteAPI.QuoteSaver" when model is JsonObject quote:
                    quote["record"] ??= new JsonObject();
                    quote["record"]["Id"] ??= Convert.ToHexString(RandomNumberGenerator.GetBytes(9));
                    resources[$"cpq/quote/{quote["record"]["Id"]}"] = quote;
                    SendText(context, 200, quote);
                    break;
                case "SBQQ.QuoteAPI.QuoteReader":
                    Send(context, 404, JsonValue.Create($"No quote {query["uid"]}."));
                    break;
                default:
                    Send(context, 400, JsonValue.Create($"Unknown operation {operation}."));
                    break;
            }
        }

        private static IEnumerable<string> LineModels(JsonNode quote) =>
            (quote["lineItems"] as JsonArray ?? []).Select(line => (string)line?["record"]?["SBQQ__Product__r"]?["E1_Model_Number__c"]);

        /// <summary>The resources kept directly under the collection.</summary>
        public List<JsonNode> Children(string collection) =>
            resources.Where(r => r.Key.StartsWith(collection + "/") && !r.Key[(collection.Length + 1)..].Contains('/')).Select(r => r.Value).ToList();

        private static void SendPage(HttpListenerContext context, List<JsonNode> items, System.Collections.Specialized.NameValueCollection query, string itemsName = "items")
        {
            int start = int.TryParse(query["continuationToken"] ?? query["continuation_token"] ?? query["token"], out int token) ? token : 0;
            var page = new JsonArray(items.Skip(start).Take(PageSize).Select(i => i.DeepClone()).ToArray());
            string next = start + PageSize < items.Count ? (start + PageSize).ToString() : null;
            Send(context, 200, new JsonObject { [itemsName] = page, ["continuationToken"] = next });
        }

        // "design/place/1", "api/v1/place/1" and "place/1" are the same resource.
        private static string Key(string path) => Regex.Replace(path.Trim('/'), "^(design/|api/v[0-9]+/)", "");

        // The service router answers its models as JSON text inside a JSON string.
        private static void SendText(HttpListenerContext context, int status, JsonNode model) => Send(context, status, JsonValue.Create(model.ToJsonString()));

        private static void Send(HttpListenerContext context, int status, JsonNode body)
        {
            byte[] json = Encoding.UTF8.GetBytes(body?.ToJsonString() ?? "null");
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(json);
        }
    }
}
