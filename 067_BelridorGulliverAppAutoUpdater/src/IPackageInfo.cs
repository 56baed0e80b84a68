/*
 * Describes a package, either installed or offered by the service. FullName, IsLatest and
 * PackageType are derived; IsDownloaded and IsRegistered record progress that AppUpdater sets and
 * checks between its steps.
 */
using Belridor.Gulliver.AppAutoUpdater.Enum;
using System;

namespace Belridor.Gulliver.AppAutoUpdater
{
    public interface IPackageInfo
    {
        public string Name { get; set; }
        public Version Version { get; set; }
        public Uri Uri { get; set; }
        public bool RequiresAdmin { get; }
        public string RequiresAdminForVersions { get; set; }
        public string FullName { get; }
        public bool? IsLatest { get; }
        public bool IsDownloaded { get; set; }
        public bool IsRegistered { get; set; }
        public string DisplayName { get; }
        public MSIXPackageType PackageType { get;  }
        public bool IsValid();
    }
}
