/*
 * Stand-in for the cloud sign-in service (account service and its OAuth authorization server), which
 * cannot be had here. It listens on loopback and answers the requests that 029's
 * myBelridorServiceManager sends, written from that caller: the client settings (RequestClient), the
 * authorization endpoint (connect/authorize, which signs in the one account it was given and
 * redirects back with a code), the code exchange with its PKCE check (AuthenticateCode), the token
 * refresh (RefreshToken), and a HEAD answer for the internet check. Codes are single-use; tokens are
 * random and only the tokens it issued are accepted, until the sign-ins are revoked (RevokeSignIns). The
 * other cloud stand-ins ask it (HasIssued) whether a request's security token is one it issued.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class SignInServiceStandIn : LoopbackHttpService
    {
        // The numbers of the caller's AuthenticationResult members that this service answers with.
        private const int AuthenticationSuccess = 1, TokenInvalid = 4, UnAuthorize = 8;

        private readonly string username;
        private readonly string[] channels;
        private readonly ConcurrentDictionary<string, string> codeChallenges = new();
        private readonly ConcurrentDictionary<string, bool> refreshTokens = new();
        private readonly ConcurrentDictionary<string, bool> securityTokens = new();

        /// <summary>Starts the service for one account with the given channel names.</summary>
        public SignInServiceStandIn(string username, params string[] channels)
        {
            this.username = username;
            this.channels = channels;
        }

        /// <summary>The account's user id, sent with its details when set (the notification centre keys its cache by it).</summary>
        public string UserGuid { get; set; }

        /// <summary>Whether this service issued the given security token at a sign-in or refresh.</summary>
        public bool HasIssued(string securityToken) => securityToken != null && securityTokens.ContainsKey(securityToken);

        /// <summary>Revokes the account's sign-ins: no token it issued so far, security or refresh, is accepted any more.</summary>
        public void RevokeSignIns()
        {
            securityTokens.Clear();
            refreshTokens.Clear();
        }

        /// <summary>Redirect address the authorization endpoint sends its code to.</summary>
        public string RedirectUri => BaseUrl + "signed-in";

        protected override void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            if (request.HttpMethod == "HEAD")
            {
                return;
            }

            switch (path)
            {
                case "RequestClient":
                    Write(context, 200, new JsonObject { ["ClientId"] = "designer", ["ClientSecret"] = "", ["Scopes"] = "openid profile", ["RedirectUri"] = RedirectUri, ["AuthUri"] = BaseUrl.TrimEnd('/') });
                    break;
                case "connect/authorize":
                    Authorize(context);
                    break;
                case "AuthenticateCode":
                    JsonNode body = JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd());
                    string code = (string)body["Code"] ?? "";
                    bool valid = codeChallenges.TryRemove(code, out string challenge) && Challenge((string)body["CodeVerifier"] ?? "") == challenge;
                    WriteTokens(context, valid, TokenInvalid);
                    break;
                case "RefreshToken":
                    WriteTokens(context, refreshTokens.TryRemove(request.Headers["x-refresh-token"] ?? "", out _), UnAuthorize);
                    break;
                default:
                    context.Response.StatusCode = 404;
                    break;
            }
        }

        private void Authorize(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            if (query["response_type"] != "code" || query["redirect_uri"] != RedirectUri || query["code_challenge_method"] != "S256")
            {
                context.Response.StatusCode = 400;
                return;
            }

            string code = NewToken();
            codeChallenges[code] = query["code_challenge"];
            context.Response.Redirect($"{RedirectUri}?code={code}&state={Uri.EscapeDataString(query["state"] ?? "")}");
        }

        private void WriteTokens(HttpListenerContext context, bool valid, int refusal)
        {
            if (!valid)
            {
                Write(context, 401, new JsonObject { ["Result"] = refusal });
                return;
            }

            string refreshToken = NewToken(), securityToken = NewToken();
            refreshTokens[refreshToken] = true;
            securityTokens[securityToken] = true;
            var user = new JsonObject { ["Username"] = username, ["Email"] = username, ["Channels"] = new JsonArray(channels.Select(c => (JsonNode)c).ToArray()) };
            if (UserGuid != null)
            {
                user["UserGuid"] = UserGuid;
            }
            Write(context, 200, new JsonObject { ["SecurityToken"] = securityToken, ["RefreshToken"] = refreshToken, ["Result"] = AuthenticationSuccess, ["User"] = user });
        }

        private static string Challenge(string verifier) =>
            Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    }
}
