/*
 * Finds installed editions of a product by scanning every subkey of the local machine uninstall
 * key. It keeps the subkeys whose DisplayName matches a pattern chosen by product type and returns
 * them as InstallerVersion objects, newest first. CompareVersions then ranks one such version
 * against another. Registry keys are opened read-only, and each subkey's DisplayName and
 * DisplayVersion values supply the display name and version.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.Infrastructure.Installer
{
    public class InstallerVersionHelper
    {
        static readonly String regPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Requires the uninstall key to exist. A product type without a pattern throws before the
        /// registry is read.
        /// </summary>
        public static IEnumerable<InstallerVersion> GetInstallationVersions(ProductType productType)
        {
            String productinstaller = GetProductInstallerName(productType);

            //Opening specific Registry Path
            RegistryKey uninstallregkey = Registry.LocalMachine.OpenSubKey(regPath, false);
            String[] displaynames = uninstallregkey.GetSubKeyNames();
            uninstallregkey.Close();

            List<InstallerVersion> ListOfVersions = new List<InstallerVersion>();
            foreach (String name in displaynames)
            {
                RegistryKey uninstallSubRegkey = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\{1}", regPath, name), false);
                // A subkey without a DisplayName reads as an empty string, which the
                // start-anchored pattern never matches, so that subkey is skipped.
                String DisplayName = uninstallSubRegkey.GetValue("DisplayName", "").ToString();

                if (Regex.IsMatch(DisplayName, productinstaller))
                {
                    InstallerVersion installerVersion = InstallerVersion.Create(productType, uninstallSubRegkey.GetValue("DisplayVersion", "").ToString(), DisplayName);

                    // Duplicates are matched by exact, case-sensitive display name, and the first
                    // subkey enumerated wins.
                    if (!ListOfVersions.Any(iv => iv.DisplayName.Equals(installerVersion.DisplayName)))
                    {
                        ListOfVersions.Add(installerVersion);
                    }
                }
                uninstallSubRegkey.Close();
            }

            // Comparing v2 to v1 reverses the natural order, so 2.1 sorts before 1.9.
            ListOfVersions.Sort((v1, v2) => v2.Version.CompareTo(v1.Version));

            return ListOfVersions;
        }

        public static InstallerVersionComparisonResult CompareVersions(InstallerVersion installerVersion, InstallerVersion compaireVersion)
        {
            InstallerVersionComparisonResult comparisonResult;

            // The argument is compared against installerVersion, so installerVersion 1.0 with
            // compaireVersion 2.0 gives a positive result and LowerVersion, meaning
            // installerVersion is the older of the two.
            int result = compaireVersion.Version.CompareTo(installerVersion.Version);
            if (result > 0)
            {
                comparisonResult = InstallerVersionComparisonResult.LowerVersion;
            }
            else if (result == 0)
            {
                comparisonResult = InstallerVersionComparisonResult.SameVersion;
            }
            else
            {
                comparisonResult = InstallerVersionComparisonResult.HigherVersion;
            }
            return comparisonResult;
        }

        // since As per our naming convention the MSI name is contains "ProductName" we are using regular
        // expressions to find out installed product installer
        private static String GetProductInstallerName(ProductType productType)
        {
            // Only one product type has a pattern; any other type reaches MissingCaseException.
            switch (productType)
            {
                case ProductType.Quantum: return @"^(Quantum|MIQuantum)";
            }
            throw new MissingCaseException();
        }
    }
}
