/*
 * Stand-in for the cloud projects service (quote submission), which cannot be had here. It listens on
 * loopback and answers the calls that 029's myProjectsServiceManager makes, written from that caller:
 * quote-submission takes a project's bill of materials, checks each line item's model number against
 * the catalogue it was given and its quantity (at least one), and keeps the submission under a new
 * request id: Status Success when every line passes, else Failed with the failed lines' model
 * numbers; its stage link points at quote-submission/{id}, which gives the kept submission back (an
 * unknown id is 404). ResiConnectedAnalytic keeps the text it was posted and returns it. Every call
 * serves only a user signed in at the sign-in stand-in.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class MyProjectsServiceStandIn : SignedInHttpService
    {
        private const string QuoteSubmission = "quote-submission";
        private readonly HashSet<string> catalogue;
        private readonly ConcurrentDictionary<string, string> submissions = new();
        private readonly ConcurrentQueue<string> analytics = new();

        /// <summary>Starts the service with the model numbers it can quote.</summary>
        public MyProjectsServiceStandIn(SignInServiceStandIn signInService, params string[] catalogue)
            : base(signInService)
        {
            this.catalogue = new HashSet<string>(catalogue, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The analytics texts posted so far, in order.</summary>
        public IReadOnlyCollection<string> Analytics => analytics;

        protected override void Answer(HttpListenerContext context)
        {
            if (RefusedUnsignedIn(context))
            {
                return;
            }

            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path == QuoteSubmission && context.Request.HttpMethod == "POST")
            {
                Write(context, 200, Submit(ReadBody(context)));
            }
            else if (path.StartsWith(QuoteSubmission + "/") && submissions.TryGetValue(path[(QuoteSubmission.Length + 1)..], out string submission))
            {
                Write(context, 200, JsonNode.Parse(submission));
            }
            else if (path == "ResiConnectedAnalytic")
            {
                JsonNode text = ReadBody(context);
                analytics.Enqueue((string)text);
                Write(context, 200, JsonValue.Create((string)text));
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private JsonObject Submit(JsonNode bom)
        {
            string requestId = Guid.NewGuid().ToString();
            var failed = new JsonArray();
            foreach (JsonNode lineItem in bom["LineItems"]?.AsArray() ?? new JsonArray())
            {
                string modelNumber = (string)lineItem["ModelNumber"];
                if (modelNumber == null || !catalogue.Contains(modelNumber) || (int)lineItem["Quantity"] < 1)
                {
                    failed.Add(modelNumber);
                }
            }

            var link = new JsonObject { ["Action"] = "status", ["Method"] = "GET", ["Href"] = $"{BaseUrl}{QuoteSubmission}/{requestId}" };
            var answer = new JsonObject
            {
                ["Data"] = new JsonObject
                {
                    ["RequestId"] = requestId,
                    ["ProjectDisplayId"] = (string)bom["ProjectDetails"]?["ProjectDisplayId"],
                    ["Stage"] = "Submitted",
                    ["Status"] = failed.Count == 0 ? "Success" : "Failed",
                    ["FailedLineItems"] = failed,
                    ["CallbackHref"] = link.DeepClone(),
                },
                ["Stages"] = new JsonArray(new JsonObject { ["Stage"] = "Submitted", ["Id"] = requestId, ["Link"] = link }),
            };
            submissions[requestId] = answer.ToJsonString();
            return answer;
        }
    }
}
