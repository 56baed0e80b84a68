/*
 * Reads machine-wide settings from the HKEY_LOCAL_MACHINE registry: the FIPS algorithm policy
 * flag, the two values behind the automatic time and time-zone checks, and the MachineGuid used as
 * a unique machine ID. The time checks share GetRegistryValue, which returns null when a key or
 * value is missing, and each check treats null as off. The FIPS and machine ID reads catch and log
 * exceptions and return false or an empty string, while the time checks let registry exceptions
 * reach the caller.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Win32;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public class MachineData
    {
        private const string MachineGuidKey = "MachineGuid";
        private const string MachineGuidKeyPath = "SOFTWARE\\Microsoft\\Cryptography";
        private const string DynamicTimeZone = "DynamicTimeZone";
        private const string NoSync = "NoSync";
        /// <summary>
        /// The only DynamicTimeZone value treated as on.
        /// </summary>
        private const int SetTimeZoneAutomaticallyIsOn = 1;
        private const string Type = "Type";
        private const string MachineTimeZoneRegistryPath = @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation";
        private const string MachineTimeRegistryPath = @"SYSTEM\CurrentControlSet\Services\W32Time\Parameters";
        private static ILogger<MachineData> Log => BelridorLogging<MachineData>.Log;

        /// <summary>
        /// To verify whether the fips is enabled in the machine
        /// </summary>
        /// <returns></returns>
        public static bool IsFIPSEnabled()
        {
            bool isFIPSEnabled = false;

            try
            {
                using (RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy"))
                {
                    // A missing key or a missing Enabled value both give false, and any nonzero
                    // DWORD gives true; a value of another type fails the int cast, is caught
                    // below, and also gives false.
                    isFIPSEnabled = (parentKey != null) && ((int)parentKey.GetValue("Enabled", 0)) != 0;
                }
            }
            catch (Exception exp)
            {
                Log.LogError(exp, "Exception while accessing FIPS registry key");
            }
            return isFIPSEnabled;
        }

        /// <summary>
        /// Method to check whether set automatically the time option is true or not
        /// </summary>
        /// <returns></returns>
        public static bool IsSetTimeAutomaticallyOn()
        {
            bool IsSetTimeAutomaticallyOn = false;
            var typeValue = GetRegistryValue(MachineTimeRegistryPath, Type);
            if (typeValue != null)
            {
                // Any Type value other than NoSync, compared case-insensitively, counts as on:
                // "NTP" gives true and "nosync" gives false.
                if (!typeValue.ToString().Equals(MachineData.NoSync, StringComparison.OrdinalIgnoreCase))
                {
                    IsSetTimeAutomaticallyOn = true;
                }

                Log.LogInformation("SetTimeAutomatically value is {IsSetTimeAutomaticallyOn} in the PC", IsSetTimeAutomaticallyOn);
            }
            else
            {
                Log.LogInformation("Value is not present for the key {MachineTimeRegistryPath}", MachineTimeRegistryPath);
            }

            return IsSetTimeAutomaticallyOn;
        }

        /// <summary>
        /// To get the registry value based on the registry path and the registry key
        /// </summary>
        /// <param name="registryPath"></param>
        /// <param name="registryfield"></param>
        /// <returns></returns>
        private static object GetRegistryValue(string registryPath, string registryfield)
        {
            object registryValue = null;
            // OpenSubKey opens the key read-only and returns null rather than throwing for a
            // missing path, and GetValue returns null for a missing value.
            using (RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (parentKey != null)
                {
                    registryValue = parentKey.GetValue(registryfield);
                }
                else
                {
                    Log.LogInformation("Key {RegistryField} is not available in the registry, Path : {RegistryPath}",registryfield, registryPath);
                }
            }
            return registryValue;

        }

        /// <summary>
        /// Method to check whether set automatically Set time zone is true or not 
        /// </summary>
        /// <returns></returns>
        public static bool IsSetTimeZoneAutomaticallyOn()
        {
            bool IsSetTimeZoneAutomaticallyOn = false;
            var typeValue = GetRegistryValue(MachineTimeZoneRegistryPath, DynamicTimeZone);
            if (typeValue != null)
            {
                // Only an integer 1 counts as on, so 0 gives false; a value stored as another type
                // makes the cast throw, and nothing here catches it.
                if ((int)typeValue == SetTimeZoneAutomaticallyIsOn)
                {
                    IsSetTimeZoneAutomaticallyOn = true;
                }
                Log.LogInformation("SetTimeZoneAutomatically value is {IsSetTimeZoneAutomaticallyOn} in the PC", IsSetTimeZoneAutomaticallyOn);
            }
            else
            {
                Log.LogInformation("Value is not present for the key {MachineTimeZoneRegistryPath}", MachineTimeZoneRegistryPath);
            }
            return IsSetTimeZoneAutomaticallyOn;

            
        }

        /// <summary>
        /// Reads the 64-bit view first so a 32-bit process reaches the same key a 64-bit process
        /// sees rather than the redirected 32-bit copy, and falls back to the 32-bit view only when
        /// that yields an empty string.
        /// </summary>
        public static string GetUniqueMachineIdentifier()
        {
            //Read from the 64 bit registry
            string machineIdentifier = GetUniqueMachineIdentifier(RegistryView.Registry64);
            
            //Read from the 32 bit registry
            if (string.IsNullOrEmpty(machineIdentifier))
            {
                machineIdentifier = GetUniqueMachineIdentifier(RegistryView.Registry32);
            }
            return machineIdentifier;
        }
        private static string GetUniqueMachineIdentifier(RegistryView registryView)
        {
            string machineIdentifier = string.Empty;
            try
            {                
                using (RegistryKey localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                {
                    using (var cryptoKey = localMachineRegistry.OpenSubKey(MachineGuidKeyPath))
                    {
                        if (cryptoKey != null)
                        {
                            // The type test accepts only a string value; a missing value returns
                            // the string.Empty default, and a value of any other type leaves the
                            // result empty.
                            if (cryptoKey.GetValue(MachineGuidKey, string.Empty) is string key)
                            {
                                machineIdentifier = key;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets an empty string and the
                // public overload goes on to the 32-bit view.
                Log.LogError(ex, "Error in getting machine identifier with registry view: {RegistryView}", registryView);
            }
            return machineIdentifier;
        }
    }
}
