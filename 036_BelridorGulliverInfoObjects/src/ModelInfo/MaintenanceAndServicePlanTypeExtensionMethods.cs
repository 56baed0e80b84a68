/*
 * Extension methods that turn a MaintenanceAndServicePlanType into the facts the rest of the code
 * needs about a plan. These are its service response time, its duration figure, whether prorated
 * years apply, whether it counts as a standard package, and which plan choices to offer. Each
 * method is a plain switch or if-chain on the enum value with no shared state, so they can be
 * called in any order and independently of one another.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class MaintenanceAndServicePlanTypeExtensionMethods
    {
        /// <summary>
        /// StandardSilver and PartsAndLabor both map to WhenAvailable. The three Enhanced tiers get
        /// shorter limits in turn: 72, 48 and 24 hours. Any other value, Unknown included, yields
        /// Unknown.
        /// </summary>
        public static ServiceResponseTimeType GetServiceResponseTimeType(this MaintenanceAndServicePlanType maintenanceAndServicePlanType)
        {
            ServiceResponseTimeType serviceResponseTimeType;
            switch (maintenanceAndServicePlanType)
            {
                case MaintenanceAndServicePlanType.StandardSilver:
                case MaintenanceAndServicePlanType.PartsAndLabor:
                    serviceResponseTimeType = ServiceResponseTimeType.WhenAvailable;
                    break;
                case MaintenanceAndServicePlanType.EnhancedSilver:
                    serviceResponseTimeType = ServiceResponseTimeType.SeventyTwoHoursOrLess;
                    break;
                case MaintenanceAndServicePlanType.EnhancedGold:
                    serviceResponseTimeType = ServiceResponseTimeType.FourtyEightHoursOrLess;
                    break;
                case MaintenanceAndServicePlanType.EnhancedPlatinum:
                    serviceResponseTimeType = ServiceResponseTimeType.TwentyFourHoursOrLess;
                    break;
                default:
                    serviceResponseTimeType = ServiceResponseTimeType.Unknown;
                    break;
            }
            return serviceResponseTimeType;
        }

        /// <summary>
        /// Returns 1 only for StandardSilver. Every other value, including Unknown and
        /// PartsAndLabor, returns 2.
        /// </summary>
        public static uint GetMaintenanceAndServiceDuration(this MaintenanceAndServicePlanType maintenanceAndServicePlanType)
        {
            switch (maintenanceAndServicePlanType)
            {
                case MaintenanceAndServicePlanType.StandardSilver:
                    return 1;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// True exactly for the three Enhanced tiers. StandardSilver, PartsAndLabor and Unknown
        /// give false.
        /// </summary>
        public static bool GetIsProratedYearsSelected(this MaintenanceAndServicePlanType maintenanceAndServicePlanType)
        {
            switch (maintenanceAndServicePlanType)
            {
                case MaintenanceAndServicePlanType.EnhancedSilver:
                case MaintenanceAndServicePlanType.EnhancedGold:
                case MaintenanceAndServicePlanType.EnhancedPlatinum:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives false only for StandardSilver, and true for every other value, Unknown included.
        /// </summary>
        public static bool IsStandardPackage(this MaintenanceAndServicePlanType maintenanceAndServicePlanType)
        {
            switch(maintenanceAndServicePlanType)
            {
                case MaintenanceAndServicePlanType.StandardSilver:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns a list that always begins with Unknown. An Enhanced plan adds only itself, while
        /// any other plan adds all three Enhanced tiers.
        /// </summary>
        public static ReadOnlyCollection<MaintenanceAndServicePlanType> GetAvailableTSPOptionsForSelectedWarranty(this MaintenanceAndServicePlanType maintenanceAndServicePlanType)
        {
            List<MaintenanceAndServicePlanType> selectedTSPOptions = new List<MaintenanceAndServicePlanType>();
            selectedTSPOptions.Add(MaintenanceAndServicePlanType.Unknown);
            if (maintenanceAndServicePlanType == MaintenanceAndServicePlanType.EnhancedSilver)
            {
                selectedTSPOptions.Add(MaintenanceAndServicePlanType.EnhancedSilver);
            }
            else if (maintenanceAndServicePlanType == MaintenanceAndServicePlanType.EnhancedGold)
            {
                selectedTSPOptions.Add(MaintenanceAndServicePlanType.EnhancedGold);
            }
            else if (maintenanceAndServicePlanType == MaintenanceAndServicePlanType.EnhancedPlatinum)
            {
                selectedTSPOptions.Add(MaintenanceAndServicePlanType.EnhancedPlatinum);
            }
            else
            {
                // For example, StandardSilver or Unknown yields Unknown, EnhancedSilver,
                // EnhancedGold and EnhancedPlatinum, while EnhancedGold yields just Unknown and
                // EnhancedGold.
                selectedTSPOptions.Add(MaintenanceAndServicePlanType.EnhancedSilver);
                selectedTSPOptions.Add(MaintenanceAndServicePlanType.EnhancedGold);
                selectedTSPOptions.Add(MaintenanceAndServicePlanType.EnhancedPlatinum);
            }

            // AsReadOnly wraps the local list, so callers cannot add or remove options.
            return selectedTSPOptions.AsReadOnly();
        }
    }
}
