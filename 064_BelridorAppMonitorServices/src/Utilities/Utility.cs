/*
 * Reduces the BuildType feature flag to one of three environment names, which is then sent to
 * Sentry.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;

namespace Belridor.AppMonitorServices.Utilities
{
    internal static class Utility
    {
        private const string DevBuild = "Dev";
        private const string QABuild = "QA";
        private const string ProdBuild = "Prod";

        /// <summary>
        /// "Dev" stays "Dev". "Alpha" and "QA" both become "QA". Null, empty or any other value,
        /// such as "Staging", becomes "Prod".
        /// </summary>
        internal static string GetEnvironment()
        {
            var env = FeatureFlagType.BuildType.GetFeatureFlagValue();
            env = !string.IsNullOrEmpty(env) ? env : ProdBuild;
            switch (env)
            {
                case DevBuild:
                    return DevBuild;
                case "Alpha":
                case QABuild:
                    return QABuild;
                default:
                    return ProdBuild;
            }
        }
    }
}
