/*
 * Provides report helpers for ReportControlCategoryTypeOptions. SortOrder gives each category a
 * fixed rank from a dictionary built the first time it is needed. IsAvailableInSystemLayoutReport
 * checks membership in a fixed static list. GetDescription returns the localized display text for
 * the requested culture. None of these methods touch the database; the only outside dependencies
 * are the product-type configuration used by SortOrder and the localized string reader used by
 * GetDescription.
 */
using System.Collections.Generic;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ReportControlCategoryTypeOptionsExtensions
    {
        /// <summary>
        /// Stays null until the first SortOrder call and is then reused for the rest of the
        /// process.
        /// </summary>
        static Dictionary<ReportControlCategoryTypeOptions, int> sortOrderMap = null;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "I18NReader class is dispose.")]
        public static int SortOrder(this ReportControlCategoryTypeOptions type)
        {
            if (sortOrderMap == null)
            {
                sortOrderMap = new Dictionary<ReportControlCategoryTypeOptions, int>()
                {
                    {ReportControlCategoryTypeOptions.QuantumFrontEnd,1 },
                    {ReportControlCategoryTypeOptions.ProcessorPanels,2 },
                    {ReportControlCategoryTypeOptions.AthenaProc,3 },
                    {ReportControlCategoryTypeOptions.QuantumLicenses,4 },
                    {ReportControlCategoryTypeOptions.QSDINRailPanels,5 },
                    {ReportControlCategoryTypeOptions.DINRailModules,6 },
                    {ReportControlCategoryTypeOptions.Panels,7 },
                    {ReportControlCategoryTypeOptions.ESNPanels,8 },
                    {ReportControlCategoryTypeOptions.QSM,9 },
                    {ReportControlCategoryTypeOptions.Controls,10 },
                    {ReportControlCategoryTypeOptions.HVAC,11 },
                    {ReportControlCategoryTypeOptions.Sensors,12 },
                    {ReportControlCategoryTypeOptions.Interfaces,13 },
                    {ReportControlCategoryTypeOptions.EnergyTriPak,14 },
                    {ReportControlCategoryTypeOptions.Vive,15 },
                    {ReportControlCategoryTypeOptions.PowerSupplies,16 },
                    {ReportControlCategoryTypeOptions.Accessories,17 },
                    {ReportControlCategoryTypeOptions.FixtureComponents,18 },
                    {ReportControlCategoryTypeOptions.RemoteBallastDrivers,19 },
                    {ReportControlCategoryTypeOptions.Shades,20 },                    
                    {ReportControlCategoryTypeOptions.DigitalLuminaires,21 },
                    {ReportControlCategoryTypeOptions.IvaloFixtures,22 },
                    {ReportControlCategoryTypeOptions.EcosystemEnabledFixtures,23 },
                    {ReportControlCategoryTypeOptions.OblaniaAccessories,24 },
                    {ReportControlCategoryTypeOptions.OblaniaFixtures,25 },
                    {ReportControlCategoryTypeOptions.OblaniaControls,26 },
                    {ReportControlCategoryTypeOptions.LimelightByBelridor,27 },
                    {ReportControlCategoryTypeOptions.LSIFixtures,28 },                                      
                    {ReportControlCategoryTypeOptions.LineItems,29 },
                    {ReportControlCategoryTypeOptions.WarrantyAndServices,30 },
                    {ReportControlCategoryTypeOptions.ThirdParty,31 },
                    {ReportControlCategoryTypeOptions.AthenaDashboardLicense,32 },
                    {ReportControlCategoryTypeOptions.BelridorLightControls,33 },
                    {ReportControlCategoryTypeOptions.BelridorLightAccessories,34 }
                };
            }

            // A category missing from the map ranks 1 only when the configured product type does
            // not support the advanced canvas features. In that case it ties with the first mapped
            // category. Otherwise the dictionary indexer runs, and for a missing key it throws
            // KeyNotFoundException.
            if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && !sortOrderMap.ContainsKey(type))
            {
                return 1;
            }
            else
            {
                // Reached for every mapped category, whatever the product type.
                return sortOrderMap[type];
            }
        }

        /// <summary>
        /// Fixed list of categories that may appear in the system layout report. Any category not
        /// listed, such as Shades or LineItems, is left out.
        /// </summary>
        static List<ReportControlCategoryTypeOptions> typesAvailableInSystemLayoutReport = new List<ReportControlCategoryTypeOptions>
        {
            ReportControlCategoryTypeOptions.Accessories,
            ReportControlCategoryTypeOptions.Controls,
            ReportControlCategoryTypeOptions.DINRailModules,
            ReportControlCategoryTypeOptions.EnergyTriPak,
            ReportControlCategoryTypeOptions.ESNPanels,
            ReportControlCategoryTypeOptions.HVAC,
            ReportControlCategoryTypeOptions.Interfaces,
            ReportControlCategoryTypeOptions.Panels,
            ReportControlCategoryTypeOptions.PowerSupplies,
            ReportControlCategoryTypeOptions.ProcessorPanels,
            ReportControlCategoryTypeOptions.QSDINRailPanels,
            ReportControlCategoryTypeOptions.QSM,
            ReportControlCategoryTypeOptions.QuantumFrontEnd,
            ReportControlCategoryTypeOptions.Sensors,
            ReportControlCategoryTypeOptions.ThirdParty,
            ReportControlCategoryTypeOptions.Vive,
            ReportControlCategoryTypeOptions.RemoteBallastDrivers,
            ReportControlCategoryTypeOptions.LimelightByBelridor,
            ReportControlCategoryTypeOptions.OblaniaControls,
            ReportControlCategoryTypeOptions.AthenaProc,
        };
        /// <summary>
        /// A plain membership test, with no dependency on the product type or culture.
        /// </summary>
        public static bool IsAvailableInSystemLayoutReport(this ReportControlCategoryTypeOptions type)
        {
            return typesAvailableInSystemLayoutReport.Contains(type);
        }

        /// <summary>
        /// One category gets its text from a fixed string key. Every other category uses its enum
        /// value string, and both are read for the given culture.
        /// </summary>
        public static string GetDescription(this ReportControlCategoryTypeOptions reportControlCategoryType, CultureInfo cultureInfo)
        {
            if (reportControlCategoryType == ReportControlCategoryTypeOptions.OblaniaFixtures)
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.kIVA_ReceptacleDisplayCategory_s, cultureInfo);
            }
            return reportControlCategoryType.GetValueString(cultureInfo);
        }
    }
}
