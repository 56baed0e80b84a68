/*
 * Provides access tokens and the optional demo configuration for the product configurator.
 * GetAuthTokenAsync first checks a per-profile in-memory cache for a token that has not expired.
 * For the production profile it then tries the signed-in user's session token, and finally the
 * token under authProfiles in demo-auth.json. ReadDemoConfig loads that file, which also supplies
 * the family list the request handler offers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;

public static class ProductConfiguratorConfigProvider
{
    // Profile name for the production environment; uses the signed-in user's access token.
    // Also the default profile when none is given.
    private const string ProductionEnvironmentKey = "Prod";

    /// <summary>
    /// Static for the life of the process and keyed by the exact profile string. "Prod" and "prod"
    /// both use the session token but are cached separately.
    /// </summary>
    private static readonly Dictionary<string, string> TokenCache = new();

    private static string ConfigDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "Belridor",
        "ProductConfiguratorDemo");

    public static async Task<string> GetAuthTokenAsync(string profile = ProductionEnvironmentKey)
    {
        var tokenRefresher = TelsaTraContainer.GetApiService<ITokenRefresher>();
        // With no token refresher registered, an empty string is returned and nothing is cached.
        if (tokenRefresher is null)
        {
            return string.Empty;
        }

        if (TokenCache.TryGetValue(profile, out string cachedToken))
        {
            if (!await tokenRefresher.IsAccessTokenExpiredAsync(cachedToken))
            {
                return cachedToken;
            }
        }
        
        if (string.Equals(profile, ProductionEnvironmentKey, StringComparison.OrdinalIgnoreCase))
        {
            string? designerToken = await TryGetDesignerSessionTokenAsync(tokenRefresher);
            if (!string.IsNullOrWhiteSpace(designerToken))
            {
                TokenCache[profile] = designerToken;
                return designerToken;
            }
        }

        var config = ReadDemoConfig();

        var authProfiles = config?["authProfiles"] as JObject;
        // An empty profile reads "token" from the config root. For example, profile "qa" reads
        // authProfiles.qa.token.
        var profileObj = !string.IsNullOrEmpty(profile) ? authProfiles?[profile] as JObject : config;
        var token = profileObj?.Value<string>("token");

        if (!string.IsNullOrWhiteSpace(token))
        {
            var the_got_it = token.Trim();
            TokenCache[profile] = the_got_it;
            return the_got_it;
        }

        // An empty result is not cached, so the next call tries again.
        return string.Empty;
    }

    public static JObject? ReadDemoConfig()
    {
        try
        {
            var path = Path.Combine(ConfigDirectory, "demo-auth.json");
            // A missing file gives null, and the catch also turns read or parse errors into null.
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        }
        catch
        {
            return null;
        }
    }
    
    /// <summary>
    /// Any failure to refresh or read the user token yields null, so the caller falls back to the
    /// config file.
    /// </summary>
    private static async Task<string?> TryGetDesignerSessionTokenAsync(ITokenRefresher tokenRefresher)
    {
        try
        {
            await tokenRefresher.RefreshAccessTokenIfNeededAsync();
            string authToken = tokenRefresher.GetUserToken();
            return string.IsNullOrWhiteSpace(authToken) ? null : authToken.Trim();
        }
        catch
        {
            return null;
        }
    }
}
