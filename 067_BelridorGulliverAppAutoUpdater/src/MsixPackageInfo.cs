/*
 * Holds the latest-release answer from the package service, deserialized by Newtonsoft.Json, and
 * compares it with the installed package; JsonIgnore marks members that are computed or set during
 * the update.
 */
using Belridor.Gulliver.AppAutoUpdater.Enum;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Belridor.Gulliver.AppAutoUpdater
{
    public class MsixPackageInfo : IPackageInfo
    {
        public string Name { get; set; }
        public Version Version { get; set; }
        public Uri Uri { get; set; }

        public bool RequiresAdmin
        {
            get
            {
                if (CurrentPackageInfo.Instance.Version == null)
                {
                    return false;
                }

                var versions = this.RequiresAdminForVersions?.Split(',').ToList();
                if (versions == null)
                {
                    return false;
                }

                var requiresAdmin = versions.Exists(v =>
                {
                    if (System.Version.TryParse(v.Trim(), out var x))
                    {
                        return CurrentPackageInfo.Instance.Version <= x;
                    }
                    return false;
                });
                return requiresAdmin;
            }
        }

        public string RequiresAdminForVersions { get; set; }

        [JsonIgnore]
        public bool? IsLatest => new bool?(this.Version > CurrentPackageInfo.Instance.Version);

        [JsonIgnore]
        public string FullName => CurrentPackageInfo.Instance.FullName.Replace(CurrentPackageInfo.Instance.Version.ToString(),
                                                                               this.Version?.ToString());

        [JsonIgnore]
        public bool IsDownloaded { get; set; }
        [JsonIgnore]
        public bool IsRegistered { get; set; }

        public string DisplayName => throw new NotImplementedException();

        public MSIXPackageType PackageType => UtilityMethods.GetPackageType(Name, Version.ToString());

        /// <summary>
        /// PackageType is tested last because it calls Version.ToString; a name that matches no
        /// channel makes it throw NotSupportedException.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(this.Name) &&
                   this.Version != null && this.Version.Major > 0 &&
                   this.Uri != null &&
                   this.PackageType == CurrentPackageInfo.Instance.PackageType; // for eg: don't need to update alpha packages from production packages
        }
    }
}
