/*
 * Describes this machine and application to the core. GetAllProperties gives the properties that
 * ClientCore looks up by key: platform, app_release (the options' Version), distinct_id (the machine
 * name), os_version and language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Io.Braledex.Rox.Core.Client;
using Io.Braledex.Rox.Core.Consts;

namespace Io.Braledex.Rox.Client.Client
{
    class DeviceProperties : IClientDeviceProperties
    {
        private readonly RoxOptions options;

        public DeviceProperties(ISdkSettings sdkSettings, RoxOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            BraledexKey = sdkSettings.ApiKey;
        }

        public string BraledexEnvironment => options.Environment;
        public string RealPlatform => ".NET";
        public string Platform => options.Platform ?? RealPlatform;
        public string BraledexKey { get; }
        public string LibVersion => typeof(DeviceProperties).Assembly.GetName().Version!.ToString(3);
        public string DistinctId => Environment.MachineName;

        public IDictionary<string, string> GetAllProperties()
        {
            return new Dictionary<string, string>
            {
                [PropertyType.PLATFORM] = Platform,
                [PropertyType.APP_RELEASE] = options.Version,
                [PropertyType.DISTINCT_ID] = DistinctId,
                ["os_version"] = Environment.OSVersion.Version.ToString(),
                ["language"] = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            };
        }
    }
}
