/*
 * Stand-in for the cloud notification service behind 057's ApiConstants.NotificationsApiBaseUrl, which
 * cannot be had here. It listens on loopback and answers the POST of GetCustomerMessages that 015's
 * FadNotificationService sends, written from that caller: the body names the ApplicationName the
 * messages are for, and the answer is the list of messages published for that application, in the order
 * published. A body without an ApplicationName is 400. Every call needs an Authorization header that
 * carries a token the sign-in stand-in issued; any other is 401.
 */
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class NotificationServiceStandIn : LoopbackHttpService
    {
        private readonly SignInServiceStandIn signInService;
        private readonly List<(string Application, JsonObject Message)> messages = new();

        public NotificationServiceStandIn(SignInServiceStandIn signInService)
        {
            this.signInService = signInService;
        }

        /// <summary>Publishes a message for one application, as the people who write them do.</summary>
        public void Publish(string applicationName, JsonObject message)
        {
            lock (messages)
            {
                messages.Add((applicationName, message));
            }
        }

        protected override void Answer(HttpListenerContext context)
        {
            if (!signInService.HasIssued(context.Request.Headers["Authorization"]))
            {
                Write(context, 401, JsonValue.Create("The security token is not valid."));
                return;
            }

            string application = null;
            try
            {
                application = (string)JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())?["ApplicationName"];
            }
            catch (Exception)
            {
            }

            if (context.Request.HttpMethod != "POST" || !context.Request.Url.AbsolutePath.EndsWith("/GetCustomerMessages") || string.IsNullOrEmpty(application))
            {
                Write(context, 400, JsonValue.Create("A POST of GetCustomerMessages naming an ApplicationName is expected."));
                return;
            }

            var answer = new JsonArray();
            lock (messages)
            {
                foreach (var (_, message) in messages.Where(m => m.Application == application))
                {
                    answer.Add(message.DeepClone());
                }
            }

            Write(context, 200, answer);
        }
    }
}
