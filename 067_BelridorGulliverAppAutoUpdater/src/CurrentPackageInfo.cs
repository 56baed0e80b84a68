/*
 * Exposes the running installed package through IPackageInfo, reading Package.Current on every
 * access, so the process must have package identity. One shared instance is created lazily. Its
 * setters throw NotImplementedException; IsDownloaded and IsRegistered always report true, Uri and
 * IsLatest null, and IsValid true.
 */
using Belridor.Gulliver.AppAutoUpdater.Enum;
using System;
using Windows.ApplicationModel;

namespace Belridor.Gulliver.AppAutoUpdater
{
    public class CurrentPackageInfo : IPackageInfo
    {
        private static IPackageInfo instance = null;

        private CurrentPackageInfo()
        {

        }

        public static IPackageInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CurrentPackageInfo();
                }
                return instance;
            }
        }
        public string FullName => Package.Current.Id.FullName;

        public string Name { get => Package.Current.Id.Name; set => throw new NotImplementedException(); }
        public Version Version { get => new Version(UtilityMethods.GetVersionString(Package.Current.Id.Version)); set => throw new NotImplementedException(); }
        public bool RequiresAdmin => false;

        public string RequiresAdminForVersions { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool? IsLatest => null;

        public bool IsDownloaded { get => true; set => throw new NotImplementedException(); }
        public bool IsRegistered { get => true; set => throw new NotImplementedException(); }
        public Uri Uri { get => null; set => throw new NotImplementedException(); }

        public string DisplayName => Package.Current.DisplayName;

        public MSIXPackageType PackageType => UtilityMethods.GetPackageType(Name, Version.ToString());

        public bool IsValid()
        {
            return true;
        }
    }
}
