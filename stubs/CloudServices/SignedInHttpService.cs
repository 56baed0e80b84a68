/*
 * The part that the stand-ins of signed-in cloud services share: a request is served only when its
 * x-security-token header carries a token that the sign-in stand-in issued; otherwise it is
 * answered 401, as such a service answers a stale or foreign token.
 */
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public abstract class SignedInHttpService : LoopbackHttpService
    {
        private readonly SignInServiceStandIn signInService;

        protected SignedInHttpService(SignInServiceStandIn signInService)
        {
            this.signInService = signInService;
        }

        /// <summary>Answers 401 and returns true when the request carries no token the sign-in service issued.</summary>
        protected bool RefusedUnsignedIn(HttpListenerContext context)
        {
            if (signInService.HasIssued(context.Request.Headers["x-security-token"]))
            {
                return false;
            }

            Write(context, 401, JsonValue.Create("The security token is not valid."));
            return true;
        }

        protected static JsonNode ReadBody(HttpListenerContext context) =>
            JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
    }
}
