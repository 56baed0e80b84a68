/*
 * Stand-in for the cloud analytics service behind 057's ApiConstants.BelridorAnalyticServiceUrl, which
 * cannot be had here. It listens on loopback and answers the POST that 064's BelridorAnalyticsService
 * sends, written from that caller: a JSON event object that names its EventName is kept, in the order
 * received, and answered with a message naming the event; a body that is not such an object is 400.
 * Every call needs an Authorization header with a bearer token that the sign-in stand-in issued; any
 * other is 401.
 */
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class AnalyticsServiceStandIn : LoopbackHttpService
    {
        private readonly SignInServiceStandIn signInService;
        private readonly List<JsonObject> events = new();

        public AnalyticsServiceStandIn(SignInServiceStandIn signInService)
        {
            this.signInService = signInService;
        }

        /// <summary>The events received so far, in order.</summary>
        public IReadOnlyList<JsonObject> Events
        {
            get
            {
                lock (events)
                {
                    return events.ToList();
                }
            }
        }

        protected override void Answer(HttpListenerContext context)
        {
            string authorization = context.Request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !signInService.HasIssued(authorization[7..].Trim()))
            {
                Write(context, 401, JsonValue.Create("The bearer token is not valid."));
                return;
            }

            JsonNode body;
            try
            {
                body = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            }
            catch (JsonException)
            {
                body = null;
            }

            if (context.Request.HttpMethod != "POST" || body is not JsonObject analyticEvent || analyticEvent["EventName"] is not JsonValue name)
            {
                Write(context, 400, JsonValue.Create("The body is not an analytic event."));
                return;
            }

            lock (events)
            {
                events.Add(analyticEvent);
            }
            Write(context, 200, new JsonObject { ["Message"] = $"Event {name} received." });
        }
    }
}
