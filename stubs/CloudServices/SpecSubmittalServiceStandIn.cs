/*
 * Stand-in for the cloud spec submittal service, which cannot be had here. It listens on loopback and
 * answers the model-number check that 029's SpecSheetServiceManager posts (findInvalidModels),
 * written from that caller: given a JSON array of model numbers, it reports in Data those that are
 * not in its catalogue, each in the catalogue's form (trimmed, upper case). A body that is not an
 * array of strings gets HasError with a message.
 */
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class SpecSubmittalServiceStandIn : LoopbackHttpService
    {
        private readonly HashSet<string> catalogue;

        /// <summary>Starts the service with the model numbers it knows.</summary>
        public SpecSubmittalServiceStandIn(params string[] catalogue)
        {
            this.catalogue = new HashSet<string>(catalogue.Select(Normalize));
        }

        protected override void Answer(HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath.Trim('/') != "findInvalidModels")
            {
                context.Response.StatusCode = 404;
                return;
            }

            Write(context, 200, Check(new StreamReader(context.Request.InputStream).ReadToEnd()));
        }

        private JsonObject Check(string body)
        {
            string[] modelNumbers;
            try
            {
                modelNumbers = JsonSerializer.Deserialize<string[]>(body) ?? throw new JsonException("no model numbers");
            }
            catch (JsonException e)
            {
                return new JsonObject { ["HasError"] = true, ["ErrorDetail"] = new JsonObject { ["ErrorMessage"] = e.Message } };
            }

            var invalid = modelNumbers.Select(Normalize).Where(m => !catalogue.Contains(m)).Distinct().Select(m => (JsonNode)m).ToArray();
            return new JsonObject { ["HasError"] = false, ["Data"] = new JsonArray(invalid) };
        }

        private static string Normalize(string modelNumber) => modelNumber.Trim().ToUpperInvariant();
    }
}
