/*
 * The client's entry point: one process-wide ClientCore that containers register their flags with,
 * that is set up with an environment key and options, and whose developer overrides are reached
 * here. Shutdown cancels a pending fetch and starts over with a new core, so flags, properties and
 * overrides of the old one are dropped.
 */
using System.Threading;
using System.Threading.Tasks;
using Io.Braledex.Rox.Client.Client;
using Io.Braledex.Rox.Client.Flags;
using Io.Braledex.Rox.Core.CustomProperties;
using Io.Braledex.Rox.Core.Entities;

namespace Io.Braledex.Rox.Client
{
    public static class Rox
    {
        private static CancellationTokenSource cancellation = new CancellationTokenSource();
        private static ClientCore core = new ClientCore(cancellation.Token);

        public static FlagOverrides Overrides => core.Overrides;

        public static Task Setup(string apiKey, RoxOptions options)
        {
            var sdkSettings = new SdkSettings(apiKey);
            return core.Setup(sdkSettings, new DeviceProperties(sdkSettings, options), options);
        }

        public static void Register(string @namespace, IRoxContainer roxContainer)
        {
            core.Register(@namespace, roxContainer);
        }

        /// <summary>Sets a property that configuration rules can target, replacing an earlier value.</summary>
        public static void SetCustomProperty(string name, CustomPropertyType type, object value)
        {
            core.SetCustomProperty(name, type, value);
        }

        public static void Shutdown()
        {
            cancellation.Cancel();
            cancellation = new CancellationTokenSource();
            core = new ClientCore(cancellation.Token);
        }
    }
}
