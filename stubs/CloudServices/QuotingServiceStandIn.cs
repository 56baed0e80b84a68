/*
 * Stand-in for the cloud quoting service, which cannot be had here. It listens on loopback and
 * answers the calls that 029's QTTServiceManager makes, written from that caller: SaveProject prices
 * a project's bill of materials from the price list it was given (unit price times quantity) and
 * numbers each saved revision of a project's quote from 1 up; a product it does not price, or a
 * quantity below one, makes the answer a Failure that names the line. HandShake acknowledges the
 * packet it was sent, and Ping returns the text it was sent. SaveProject and HandShake serve only a
 * user signed in at the sign-in stand-in.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class QuotingServiceStandIn : SignedInHttpService
    {
        private readonly IReadOnlyDictionary<string, decimal> unitPrices;
        private readonly ConcurrentDictionary<string, int> revisions = new();

        /// <summary>Starts the service with the unit price of each product it quotes.</summary>
        public QuotingServiceStandIn(SignInServiceStandIn signInService, IReadOnlyDictionary<string, decimal> unitPrices)
            : base(signInService)
        {
            this.unitPrices = unitPrices;
        }

        protected override void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path == "Ping")
            {
                Write(context, 200, ReadBody(context));
                return;
            }

            if (RefusedUnsignedIn(context))
            {
                return;
            }

            if (path == "SaveProject")
            {
                Write(context, 200, Price(ReadBody(context)));
            }
            else if (path.StartsWith("HandShake/"))
            {
                Write(context, 200, JsonValue.Create(Uri.UnescapeDataString(path["HandShake/".Length..])));
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private JsonObject Price(JsonNode bom)
        {
            int projectId = (int)bom["ProjectId"], quoteNumber = (int)bom["QuoteNumber"];
            var problems = new JsonArray();
            decimal total = 0;
            foreach (JsonNode product in bom["ProductList"]?.AsArray() ?? new JsonArray())
            {
                string name = (string)product["ProductName"];
                int quantity = (int)product["Quantity"];
                if (!unitPrices.TryGetValue(name ?? "", out decimal unitPrice))
                {
                    problems.Add(new JsonObject { ["ServiceOperationResponseType"] = "InvalidProduct", ["Message"] = $"{name} is not in the price list" });
                }
                else if (quantity < 1)
                {
                    problems.Add(new JsonObject { ["ServiceOperationResponseType"] = "ZeroQuantity", ["Message"] = $"{name} has quantity {quantity}" });
                }
                else
                {
                    total += unitPrice * quantity;
                }
            }

            var answer = new JsonObject { ["ProjectId"] = projectId, ["QuoteNumber"] = quoteNumber };
            if (problems.Count > 0)
            {
                answer["ResponseCode"] = "Failure";
                answer["InnerResponse"] = new JsonObject { ["OperationResponse"] = problems };
                return answer;
            }

            answer["ResponseCode"] = "Success";
            answer["RevisionNumber"] = revisions.AddOrUpdate($"{projectId}/{quoteNumber}", 1, (_, revision) => revision + 1);
            answer["TotalAmount"] = total;
            return answer;
        }
    }
}
