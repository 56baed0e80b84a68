/*
 * The environment key that Rox.Setup hands to the core.
 */
using Io.Braledex.Rox.Core.Client;

namespace Io.Braledex.Rox.Client.Client
{
    class SdkSettings : ISdkSettings
    {
        public SdkSettings(string apiKey)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; }
    }
}
