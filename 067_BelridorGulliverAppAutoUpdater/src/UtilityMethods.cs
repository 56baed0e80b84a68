/*
 * Helpers that turn a Windows package version into a dotted string and map a package identity name
 * to its release channel.
 */
using Belridor.Gulliver.AppAutoUpdater.Enum;
using System;

namespace Belridor.Gulliver.AppAutoUpdater
{
    public static class UtilityMethods
    {
        public const string PackageIdentityName = "BelridorElectronics.BelridorDesigner{0}";

        public static string GetVersionString(Windows.ApplicationModel.PackageVersion version)
        {
            return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
        }

        /// <summary>
        /// Formats PackageIdentityName with each MSIXPackageType member's name, or with the version
        /// for FixedVersion, and returns the first exact, case-sensitive match. If nothing matches
        /// it throws NotSupportedException, which reaches callers such as IsValid.
        /// </summary>
        public static MSIXPackageType GetPackageType(string packageName, string version)
        {
            foreach (MSIXPackageType packageType in System.Enum.GetValues(typeof(MSIXPackageType)))
            {
                string currentPackageName = packageType == MSIXPackageType.FixedVersion ?
                                            string.Format(PackageIdentityName, version) :
                                            string.Format(PackageIdentityName, packageType.ToString());
                if (currentPackageName.Equals(packageName))
                {
                    return packageType;
                }
            }

            throw new NotSupportedException($"The package name '{packageName}' does not match any supported MSIX package types.");
        }
    }
}
