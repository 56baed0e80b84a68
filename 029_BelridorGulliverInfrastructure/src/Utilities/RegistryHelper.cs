/*
 * Reads Windows registry values under a chosen hive. Missing keys or values give false or an empty
 * string instead of an exception.
 */
using System;
using Microsoft.Win32;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Opens subKeyName in the given view, then each direct child key, and returns true at the
        /// first child whose attributeName value is a string equal to applicationName ignoring
        /// case; non-string values fail the as cast and are skipped, and grandchildren are never
        /// searched.
        /// </summary>
        public static bool ExistsInSubKey(RegistryHive root, RegistryView view, string subKeyName, string attributeName, string applicationName)
        {
            using (RegistryKey openKey = RegistryKey.OpenBaseKey(root, view).OpenSubKey(subKeyName))
            {
                if (openKey != null)
                {
                    foreach (string subKeyEQName in openKey.GetSubKeyNames())
                    {
                        using (RegistryKey subKey = openKey.OpenSubKey(subKeyEQName))
                        {
                            string version = subKey.GetValue(attributeName) as string;
                            if (version != null && applicationName.Equals(version, System.StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                    }
				}
			}
            return false;
        }

        public static string GetValue(RegistryHive root, string keyName, string attributeName)
        {
            string value = string.Empty;

            // This get is broken up into this format as we don't want a WOW64 redirection to 32-bit
            // when running a 64-bit program.
            // Many of our programs are 32-bit but need to look at the 64-bit registry keys
            RegistryView view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            using (RegistryKey openKey = RegistryKey.OpenBaseKey(root, view).OpenSubKey(keyName))
            {
                if (openKey != null)
			    {
				    if (openKey.GetValue(attributeName) != null)
				    {
                        // Non-string values such as DWORDs come back through ToString, so a DWORD
                        // of 1 returns "1".
                        value = openKey.GetValue(attributeName).ToString();
				    }
			    }
            }
            return value;
        }


}
}
