/*
 * Validates a user-entered BACnet base address and applies it to the project in basic or advanced
 * mode. IsBaseAddressValidForBacnet first widens a short entry to a full address through
 * GetBaseAddress and GetNDigitsNumber, and writes the widened value back through ref. It then
 * checks that the base plus each device-type item count stays within the maximum ID. Both Update
 * methods record the chosen mode as project preference 746, set the first domain's base address
 * and let the ID manager renumber. Only after that does UpdateBacnetIdForProcessorSystem give each
 * processor system its ID.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects
{
    public static class BacnetUtility
    {
        private const int MaximumAllowableBacnetId = 4194302;
        private const int NoOfDigitsForBasicBacnetMode = 3;
        private const int NoOfDigitsForBacnetId = 7;
        private const int BasicSettingsPreferenceId = 746;
        public const int MaximumAllowedBasicModeBacnetId = 4170000;

        public static bool IsBaseAddressValidForBacnet(ref long baseAddress, out int noOfDigits)
        {
            noOfDigits = 0;
            long numItemsRequiringBacnetId;
            bool isBasicModeBaseaddressValid = true;

            // noOfDigits counts digits with trailing zeros dropped and is taken before any
            // widening: 1230000 gives 3 and 100 gives 1.
            noOfDigits = baseAddress.ToString().TrimEnd('0').Length;
            if (noOfDigits < NoOfDigitsForBacnetId)
            {
                // A seven-digit value such as 1230000 still enters here, but GetNDigitsNumber
                // multiplies it by 10^0, so it stays the same.
                baseAddress = GetBaseAddress(baseAddress);
            }
            if (baseAddress > MaximumAllowableBacnetId)
            {
                isBasicModeBaseaddressValid = false;
            }
            else
            {
                // Only entries whose value is DeviceType count; their key is read as a number of
                // items. The first such count that would push baseAddress past 4194302 marks the
                // address invalid and ends the loop.
                foreach (var item in BACNetIdManager.GetManager().GetDomainObjectList())
                {
                    if (item.Value == ObjectType.DeviceType)
                    { numItemsRequiringBacnetId = Convert.ToInt64(item.Key); }
                    else
                    { continue; }
                    if (baseAddress + numItemsRequiringBacnetId > MaximumAllowableBacnetId)
                    {
                        isBasicModeBaseaddressValid = false;
                        break;
                    }
                }
            }
            return isBasicModeBaseaddressValid;
        }

        /// <summary>
        /// Entries of up to three digits gain four digits, and longer ones are padded to seven: 5
        /// becomes 50000, 123 becomes 1230000 and 4567 becomes 4567000.
        /// </summary>
        private static long GetBaseAddress(long baseAddress)
        {
            int numberOfDigitsInBaseAddress = baseAddress.ToString().Length;
            if (numberOfDigitsInBaseAddress <= NoOfDigitsForBasicBacnetMode)
            {
                baseAddress = GetNDigitsNumber(baseAddress, numberOfDigitsInBaseAddress + 4);
            }
            else
            {
                baseAddress = GetNDigitsNumber(baseAddress, NoOfDigitsForBacnetId);
            }
            return baseAddress;
        }

        private static long GetNDigitsNumber(long baseAddress, int numberOfDigits)
        {
            // Multiplies by 10 raised to the number of missing digits, so a value already at the
            // target length is multiplied by 1.
            return (baseAddress *= Convert.ToInt64(Math.Pow(10, Math.Max(0, numberOfDigits - baseAddress.ToString().Length))));
        }

        public static void UpdateBacnetId(int baseAddress)
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue((PreferenceInfoType)BasicSettingsPreferenceId, PreferenceTypes.Project, PreferenceEnumerations.BACnetIDSettingMode.Basic);
            // The following updation is for the old databases which are not having a BacnetId for each domain
            Project.Fetch().ObservableDomains[0].BaseAddress = baseAddress / 10000;
            BACNetIdManager.GetManager().UpdateBACnetIDForOldDatabases((uint)baseAddress);
            UpdateBacnetIdForProcessorSystem(baseAddress);
        }

        public static void UpdateBacnetIdForAdvancedMode(int baseAddress)
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue((PreferenceInfoType)BasicSettingsPreferenceId, PreferenceTypes.Project, PreferenceEnumerations.BACnetIDSettingMode.Advance);
            // Advanced mode sets the domain base address to 0 instead of deriving it from the
            // entry.
            Project.Fetch().ObservableDomains[0].BaseAddress = 0;
            BACNetIdManager.GetManager().UpdateBACnetIDForOldDatabases((uint)baseAddress);
            UpdateBacnetIdForProcessorSystem(baseAddress);
        }

        /// <summary>
        /// Both conditions must hold, so a project without preference 746 needs no conversion
        /// unless the configured product type is a Quantum product.
        /// </summary>
        public static bool RequireFlexibleBacnetConversion()
        {
            //If there's no preference with this id, it means project was created/used with previous gulliver version
            // Not Advance & Not Basic BacnetConversion. So requires Conversion in FlexibleBacnetConversion method.
            bool requiredflexibleBacnetConversion = !(ProjectPreference.GetAllProjectPreferenceIds().Any(preferenceId => preferenceId == BasicSettingsPreferenceId))
                                                         && GulliverConfiguration.Instance.ProductType.IsQuantumProduct();
            return requiredflexibleBacnetConversion;
        }
        private static void UpdateBacnetIdForProcessorSystem(int baseAddress)
        {
            BACNetIdManager.GetManager().BeginEdit();
            foreach (ProcessorSystem processorSystem in Project.Fetch().GetDomains()[0].GetChildProcessorSystems())
            {
                // Between BeginEdit and EndEdit, each system gets its one-based position plus the
                // base plus one. With base 1230000, the first system gets 1230002.
                BACNetIdManager.GetManager().AssignBACNetId(processorSystem, (uint)(processorSystem.AddressOfSystemInDomainOneBased + baseAddress + 1));
            }
            BACNetIdManager.GetManager().EndEdit();
        }
    }
}
