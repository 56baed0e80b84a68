/*
 * Stand-in for the sign-in service's token check (ValidateToken, which 057's AccessTokenRefresher asks
 * through 029's myBelridorServiceManager before a call such as 024's broker provisioning), in front of
 * the sign-in stand-in, which does not answer it. It listens on loopback: ValidateToken answers from the
 * x-security-token header whether the sign-in stand-in issued that token (a token it never issued, or
 * no longer issues, is expired); every other request is passed to the sign-in stand-in and its answer,
 * redirects included, passed back.
 */
using System.Net;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class TokenValidationStandIn : LoopbackHttpService
    {
        private readonly SignInServiceStandIn signInService;
        private readonly HttpClient client = new(new HttpClientHandler { AllowAutoRedirect = false });

        public TokenValidationStandIn(SignInServiceStandIn signInService)
        {
            this.signInService = signInService;
        }

        protected override void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (request.Url.AbsolutePath.Trim('/') == "ValidateToken")
            {
                bool issued = signInService.HasIssued(request.Headers["x-security-token"]);
                Write(context, 200, new JsonObject { ["IsAuthenticated"] = issued, ["IsTokenExpired"] = !issued });
                return;
            }

            var forwarded = new HttpRequestMessage(new HttpMethod(request.HttpMethod), signInService.BaseUrl.TrimEnd('/') + request.Url.PathAndQuery);
            if (request.HasEntityBody)
            {
                forwarded.Content = new StreamContent(request.InputStream);
                forwarded.Content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
            }
            foreach (string name in request.Headers.AllKeys.Where(n => n.StartsWith("x-", StringComparison.OrdinalIgnoreCase)))
            {
                forwarded.Headers.TryAddWithoutValidation(name, request.Headers[name]);
            }

            using HttpResponseMessage answer = client.Send(forwarded);
            context.Response.StatusCode = (int)answer.StatusCode;
            if (answer.Headers.Location != null)
            {
                context.Response.RedirectLocation = answer.Headers.Location.ToString();
            }
            context.Response.ContentType = answer.Content.Headers.ContentType?.ToString();
            answer.Content.ReadAsStream().CopyTo(context.Response.OutputStream);
        }
    }
}
