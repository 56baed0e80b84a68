/*
 * Stand-in for the cloud scope-of-work service (myProjects), which cannot be had here. It listens on
 * loopback and answers the calls that 009's ScopeOfWorkApiService and MyProjectsRestClient make,
 * written from those callers: api/scope-of-works takes a scope of work (project details and line
 * items, each in an area path) and queues it under a new request id; its submission status is
 * Failed, with the failed lines' model numbers, when a line's model is not in the catalogue the
 * service was given or its quantity is below one, else Completed with a "Design" stage that links
 * to the project's solution option. The option links to its areas (one per area of the paths) and
 * its unit item instances (one per line item, in its innermost area). GET api/scope-of-works lists
 * the completed projects. An unknown request id or link is 404. Every call serves only a user
 * signed in at the sign-in stand-in, whose token the caller sends as its Authorization header.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class ScopeOfWorkServiceStandIn : LoopbackHttpService
    {
        private const string ScopeOfWorks = "api/scope-of-works";
        private readonly SignInServiceStandIn signInService;
        private readonly Dictionary<string, string> catalogue;
        private readonly ConcurrentDictionary<string, JsonObject> submissions = new();
        private readonly ConcurrentDictionary<string, JsonObject> projects = new();

        /// <summary>Starts the service with the model numbers it knows, each with its product family.</summary>
        public ScopeOfWorkServiceStandIn(SignInServiceStandIn signInService, Dictionary<string, string> catalogue)
        {
            this.signInService = signInService;
            this.catalogue = new Dictionary<string, string>(catalogue, StringComparer.OrdinalIgnoreCase);
        }

        protected override void Answer(HttpListenerContext context)
        {
            string token = context.Request.Headers["Authorization"] ?? "";
            if (!signInService.HasIssued(token.StartsWith("Bearer ") ? token[7..] : token))
            {
                Write(context, 401, JsonValue.Create("The security token is not valid."));
                return;
            }

            string[] path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            string joined = string.Join('/', path);
            JsonNode answer = null;
            if (joined == ScopeOfWorks && context.Request.HttpMethod == "POST")
            {
                answer = Submit(JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()));
            }
            else if (joined == ScopeOfWorks)
            {
                lock (projects)
                {
                    answer = new JsonArray(projects.Values.Select(project => project["Summary"].DeepClone()).ToArray());
                }
            }
            else if (path.Length == 4 && joined.StartsWith(ScopeOfWorks + "/submission-status/") && submissions.TryGetValue(path[3], out JsonObject submission))
            {
                answer = Status(submission);
            }
            else if (path.Length >= 4 && path[0] + "/" + path[1] == ScopeOfWorks && path[3] == "solution-options" && projects.TryGetValue(path[2], out JsonObject project))
            {
                answer = path.Length == 4 ? new JsonArray(project["Option"].DeepClone())
                    : path.Length == 6 && path[4] == (string)project["Option"]["SolutionOptionUID"] ? project[path[5]]?.DeepClone() : null;
            }

            if (answer == null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            Write(context, 200, answer);
        }

        private JsonObject Submit(JsonNode scopeOfWork)
        {
            string requestId = Guid.NewGuid().ToString();
            submissions[requestId] = new JsonObject { ["RequestId"] = requestId, ["ScopeOfWork"] = scopeOfWork, ["Polled"] = false };
            return new JsonObject
            {
                ["Data"] = new JsonObject { ["RequestId"] = requestId, ["Stage"] = "Submitted", ["Status"] = "InQueue" },
                ["Stages"] = new JsonArray(),
            };
        }

        /// <summary>The first poll finds the request in progress; the next one processes it.</summary>
        private JsonObject Status(JsonObject submission)
        {
            var data = new JsonObject { ["RequestId"] = (string)submission["RequestId"], ["Stage"] = "Submitted", ["Status"] = "InProgress" };
            var answer = new JsonObject { ["Data"] = data, ["Stages"] = new JsonArray() };
            if (!(bool)submission["Polled"])
            {
                submission["Polled"] = true;
                return answer;
            }

            JsonNode scopeOfWork = submission["ScopeOfWork"];
            JsonArray lineItems = scopeOfWork["LineItems"]?.AsArray() ?? new JsonArray();
            var failed = new JsonArray();
            foreach (JsonNode lineItem in lineItems)
            {
                string modelNumber = (string)lineItem["ModelNumber"];
                if (modelNumber == null || !catalogue.ContainsKey(modelNumber) || (int)lineItem["Quantity"] < 1)
                {
                    failed.Add(modelNumber);
                }
            }

            string name = (string)scopeOfWork["ProjectDetails"]?["Name"];
            if (failed.Count > 0 || string.IsNullOrEmpty(name))
            {
                data["Status"] = "Failed";
                data["FailedLineItems"] = failed;
                data["ErrorMessage"] = new JsonArray(JsonValue.Create(failed.Count > 0 ? "Some line items are not valid." : "The project has no name."));
                return answer;
            }

            string projectUid = (string)submission["ProjectUid"] ?? Guid.NewGuid().ToString();
            if (submission["ProjectUid"] == null)
            {
                submission["ProjectUid"] = projectUid;
                projects[projectUid] = Project(projectUid, name, scopeOfWork, lineItems);
            }

            string displayId = "SOW-" + projectUid[..8];
            data["Status"] = "Completed";
            data["Stage"] = "Design";
            data["ProjectDisplayId"] = displayId;
            answer["Stages"] = new JsonArray(new JsonObject
            {
                ["Stage"] = "Design",
                ["Id"] = displayId,
                ["Link"] = new JsonObject { ["Action"] = "design", ["Method"] = "GET", ["Href"] = $"{ScopeOfWorks}/{projectUid}/solution-options", ["WebURL"] = $"{BaseUrl}projects/{projectUid}" },
            });
            return answer;
        }

        private JsonObject Project(string projectUid, string name, JsonNode scopeOfWork, JsonArray lineItems)
        {
            string optionUid = Guid.NewGuid().ToString();
            string optionPath = $"{ScopeOfWorks}/{projectUid}/solution-options/{optionUid}";
            var areas = new JsonArray();
            var areaUids = new Dictionary<string, string>();
            var instances = new JsonArray();
            foreach (JsonNode lineItem in lineItems)
            {
                // The area path runs from the outermost area down through ChildArea; each path gets one area.
                string parentUid = null;
                string pathKey = "";
                for (JsonNode area = lineItem["Area"]; area != null; area = area["ChildArea"])
                {
                    pathKey += "/" + (string)area["Name"];
                    if (!areaUids.TryGetValue(pathKey, out string areaUid))
                    {
                        areaUid = (string)area["UID"] ?? Guid.NewGuid().ToString();
                        areaUids[pathKey] = areaUid;
                        areas.Add(new JsonObject
                        {
                            ["Name"] = (string)area["Name"], ["Uid"] = areaUid, ["SolutionOptionUid"] = optionUid, ["IsBaseArea"] = parentUid == null,
                            ["SortOrder"] = areas.Count, ["AreaId"] = areas.Count + 1, ["ParentAreaUid"] = parentUid,
                        });
                    }

                    parentUid = areaUid;
                }

                string modelNumber = (string)lineItem["ModelNumber"];
                string lineItemUid = (string)lineItem["UID"] ?? Guid.NewGuid().ToString();
                instances.Add(new JsonObject
                {
                    ["Name"] = (string)lineItem["Name"], ["UID"] = Guid.NewGuid().ToString(), ["AreaUid"] = parentUid, ["ModelNumber"] = modelNumber,
                    ["Product"] = new JsonObject { ["Name"] = modelNumber, ["ProductFamily"] = catalogue[modelNumber] },
                    ["Source"] = new JsonObject { ["LineItemUid"] = lineItemUid },
                });
            }

            return new JsonObject
            {
                ["Summary"] = new JsonObject
                {
                    ["Name"] = name, ["UID"] = projectUid, ["ProjectNumber"] = (string)scopeOfWork["ProjectDetails"]["ProjectNumber"],
                    ["ModifiedAt"] = DateTime.UtcNow.ToString("o"), ["SolutionOptions"] = new JsonObject { ["Href"] = $"{ScopeOfWorks}/{projectUid}/solution-options" },
                },
                ["Option"] = new JsonObject
                {
                    ["Name"] = (string)scopeOfWork["ProjectDetails"]["RevisionName"] ?? name, ["SolutionOptionUID"] = optionUid, ["ScopeOfWorkUID"] = projectUid, ["Number"] = 1,
                    ["Areas"] = new JsonObject { ["Href"] = optionPath + "/areas" },
                    ["UnitItemInstances"] = new JsonObject { ["Href"] = optionPath + "/unit-item-instances" },
                },
                ["areas"] = areas,
                ["unit-item-instances"] = instances,
            };
        }
    }
}
