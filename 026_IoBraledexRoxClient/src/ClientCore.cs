/*
 * Extends the shared core with client-side flag handling: each registered flag is wired into a
 * freeze manager and an override registry. Register must run for a flag before overrides or freeze
 * levels can reach it. Setup picks the override store, sets the logger, loads overrides and adds
 * targeting properties. It then awaits the base fetch, applies any configured freeze level and
 * thaws launch-frozen flags so their next read sees fetched values. Resume fetches again and thaws
 * flags frozen until foreground.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Io.Braledex.Rox.Client.Client;
using Io.Braledex.Rox.Client.Flags;
using Io.Braledex.Rox.Core;
using Io.Braledex.Rox.Core.Client;
using Io.Braledex.Rox.Core.Consts;
using Io.Braledex.Rox.Core.CustomProperties;
using Io.Braledex.Rox.Core.Entities;
using Io.Braledex.Rox.Core.Logging;

namespace Io.Braledex.Rox.Client
{
    class ClientCore : Core.Core
    {
        // This manager is used for freezing previous values of the flags.
        internal FlagFreezeManager FlagFreezeManager { get; } = new FlagFreezeManager();

        // The value overrides for local debugging
        internal FlagOverrides Overrides { get; }

        public ClientCore(CancellationToken cancelToken = default) : base(cancelToken)
        {
            // Until Setup runs, Overrides keeps its values in memory only.
            Overrides = new FlagOverrides(FlagFreezeManager);
        }

        public override ICollection<RoxStringBase> Register(string @namespace, IRoxContainer roxContainer)
        {
            // The base class creates the flag entities; each is checked against both interfaces
            // separately, so a flag implementing both gets both registrations.
            var flags = base.Register(@namespace, roxContainer);

            // Setup flags and variant function for mobile flags and variant.
            foreach (var roxStringBase in flags)
            {
                // Setup the Freeze method for freezable flags.
                if (roxStringBase is IFreezable freezable)
                {
                    FlagFreezeManager.RegisterFlag(@namespace, freezable);
                }

                // Setup the GetValueFunc method for a mobile Flag.
                if (roxStringBase is IRoxClientFlag roxClientFlag)
                {
                    // Overrides are keyed by the flag's full name; a later flag with the same name
                    // does not replace the first in the registry.
                    Overrides.RegisterFlag(roxStringBase.Name, roxClientFlag);
                }
            }

            return flags;
        }

        public Task Setup(ISdkSettings sdkSettings, IDeviceProperties deviceProperties, IRoxOptions options)
        {
            // Creates a flag overrides storage.
            var baseCachePath = options.BaseCachePath;
            // The builder defaults BaseCachePath to the local application data folder, so
            // overrides persist to disk unless the path is set to null.
            ICache<IDictionary<string, string>> overrides = baseCachePath != null
                ? new FileSystemStorage<IDictionary<string, string>>(baseCachePath, null, null)
                : new InMemoryFlagStorage();

            // The casts throw InvalidCastException unless the arguments implement the client
            // interfaces.
            return Setup(sdkSettings, (IClientDeviceProperties)deviceProperties, (IClientRoxOptions)options, overrides);
        }

        public async Task Setup(ISdkSettings sdkSettings, IClientDeviceProperties deviceProperties,
            IClientRoxOptions options, ICache<IDictionary<string, string>> overrides)
        {
            // Sets up logger.
            Core.Logging.Logging.SetLogger(options.Logger ?? new Logging.SerilogLogger(options.VerboseLevel));

            // Sets up overrides.
            Overrides.Setup(overrides);

            if (!string.IsNullOrEmpty(deviceProperties.BraledexEnvironment))
            {
                // This sets a process-wide environment variable, visible to all code in the
                // process.
                Environment.SetEnvironmentVariable("BRALEDEX_MODE", deviceProperties.BraledexEnvironment);
            }

            // Add custom device properties.
            AddCustomDeviceProperties(deviceProperties);

            // Load device properties.
            deviceProperties.GetAllProperties();

            // Start configuration fetch to Braledex infrastructure.
            await base.Setup(sdkSettings, deviceProperties, options, false).ConfigureAwait(false);

            if (options.Freeze.HasValue)
            {
                // A null namespace applies the level to every flag, and the manager remembers it
                // so flags registered later start at the same level.
                FlagFreezeManager.SetFreezeLevel(null, options.Freeze.Value);
            }

            // Runs only after the fetch completes, so flags frozen until launch evaluate again
            // against the fetched configuration on their next read.
            FlagFreezeManager.Unfreeze(null, Freeze.UntilLaunch);
        }

        /// <summary>
        /// Call this function in order to reset freeze to state
        /// to state that application uses right after launch.
        /// It will freeze next value of the flags.
        /// </summary>
        public async Task Resume()
        {
            await Fetch(false).ConfigureAwait(false);
            // Thawing comes after the awaited fetch; done earlier, a read could freeze the old
            // value again before new configuration arrives.
            FlagFreezeManager.Unfreeze(null, Freeze.UntilForeground);
        }
        
        protected virtual void AddCustomDeviceProperties(IClientDeviceProperties deviceProperties)
        {
            var allProps = deviceProperties.GetAllProperties();
            // These three are looked up by key in the GetAllProperties dictionary, as are
            // os_version and language; the internal.* properties come directly from device fields
            // or build constants.
            this.AddCustomPropertyIfNotExists(PropertyType.PLATFORM, CustomPropertyType.STRING, allProps);
            this.AddCustomPropertyIfNotExists(PropertyType.APP_RELEASE, CustomPropertyType.SEMVER, allProps);
            this.AddCustomPropertyIfNotExists(PropertyType.DISTINCT_ID, CustomPropertyType.STRING, allProps);

            this.AddCustomPropertyIfNotExists("internal.realPlatform", CustomPropertyType.STRING, deviceProperties.RealPlatform);
            this.AddCustomPropertyIfNotExists("internal.customPlatform", CustomPropertyType.STRING, deviceProperties.Platform);
            this.AddCustomPropertyIfNotExists("internal.appKey", CustomPropertyType.STRING, deviceProperties.BraledexKey);
            this.AddCustomPropertyIfNotExists($"internal.{PropertyType.LIB_VERSION}", CustomPropertyType.SEMVER, deviceProperties.LibVersion);
            this.AddCustomPropertyIfNotExists($"internal.{PropertyType.API_VERSION}", CustomPropertyType.SEMVER, Build.API_VERSION);
            this.AddCustomPropertyIfNotExists($"internal.{PropertyType.DISTINCT_ID}", CustomPropertyType.STRING, deviceProperties.DistinctId);
            this.AddCustomPropertyIfNotExists("os_version", CustomPropertyType.SEMVER, allProps);
            this.AddCustomPropertyIfNotExists("language", CustomPropertyType.STRING, allProps);
            // Given as a function, so each evaluation gets the local time at that moment rather
            // than the time of setup.
            this.AddCustomPropertyIfNotExists("now", CustomPropertyType.DATE, _ => System.DateTime.Now);
        }
    }
}
