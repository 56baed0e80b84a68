/*
 * Represents one installed edition and is built only through Create, which keeps the raw version
 * text and display name alongside a parsed System.Version used for ordering and comparison.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.Infrastructure.Installer
{
    public class InstallerVersion
    {
        private InstallerVersion(ProductType productType)
        {
        }

        public static InstallerVersion Create(ProductType productType, string version, string displayName)
        {
            var installerVersion = new InstallerVersion(ProductType.Quantum);
            // System.Version needs two to four dot-separated numeric parts, so text such as "1.2"
            // parses but an empty or single-number string throws.
            installerVersion.Version = new Version(version);
            installerVersion.VersionString = version;
            installerVersion.DisplayName = displayName;
            return installerVersion;
        }

        public Version Version { get; private set; }
        public String VersionString { get; private set; }
        public String DisplayName { get; private set; }
    }
}
