/*
 * Builds and parses Authorization header values of the form "Bearer token", using
 * ApiConstants.AuthorizationBearerKey as the prefix.
 */
using System;

namespace Belridor.Gulliver.CommonServices.Helpers
{
    public static class AuthorizationTokenHelper
    {
        /// <summary>
        /// Takes in a Belridor bearer token and prefixes it with the 'Bearer' keyword.
        /// </summary>
        /// <param name="token">Belridor bearer token</param>
        /// <returns>'Bearer token'</returns>
        /// <exception cref="ArgumentException"></exception>
        public static string FormatBearerToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                throw new ArgumentException("Token cannot be null or empty", nameof(token));
            }

            // Inserts exactly one space. The token is not trimmed, so any leading spaces in it are
            // kept.
            return $"{ApiConstants.AuthorizationBearerKey} {token}";
        }

        /// <summary>
        /// Extracts the bearer token from an authorization header that is formatted as either 'Bearer token' or 'Bearer    token'.
        /// </summary>
        /// <param name="authorizationHeader">Must follow format of: $'Bearer {token}'</param>
        /// <returns>Null if authorizationHeader is not in expected format. Token portion of header if format correct.</returns>
        public static string? ExtractBearerToken(string authorizationHeader)
        {
            if (string.IsNullOrWhiteSpace(authorizationHeader))
            {
                return null;
            }

            // The prefix match ignores case, so "bearer abc" yields "abc".
            if (!authorizationHeader.StartsWith(ApiConstants.AuthorizationBearerKey, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // A header that is only the prefix has nothing after it, so this returns null rather
            // than an empty string.
            if (authorizationHeader.Length <= ApiConstants.AuthorizationBearerKey.Length)
            {
                return null;
            }

            // Whitespace after the prefix is dropped, but no separator is required. "Bearerabc"
            // yields "abc", and "Bearer" followed only by spaces yields an empty string.
            return authorizationHeader.Substring(ApiConstants.AuthorizationBearerKey.Length).TrimStart();
        }
    }
}
