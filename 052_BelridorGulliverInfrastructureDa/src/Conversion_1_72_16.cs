/*
 * Upgrades a project database one version with four ordered scripts that run only when the
 * conversion context is not InteractiveLoad. Configured link type names for the Athena processor
 * become enum integers, falling back to QsLinkV2, and are passed as @SupportedLinkTypeList to the
 * first script; the other three get no parameters. Each script is followed by a completion report,
 * and the last report sits after the if block.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_16
    {
        internal const String projectResourcePathPrefix_ConvertTo1_72_16 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_16.ProjectUpdateScripts.";

        /// <summary>
        /// Four, one per script on the non-interactive path.
        /// </summary>
        internal const Int32 projectStepCount = 4; 
        internal static void PerformProjectConversion1_72_15To1_72_16(IDBConversionInformation sqlConversionInformation)
        {
            // The context is read from a static member of ConversionUtilities, so whatever set it
            // there decides whether any script here runs.
            if(ConversionUtilities.ProjectConversionContext != ProjectConversionContext.InteractiveLoad)
            {
                List<int> supportedLinkTypesIntValues = new();
                LinkType linkType = LinkType.Undefined;
                // Names rejected by the case-sensitive Enum.TryParse are dropped; numeric strings
                // parse too.
                GulliverConfiguration.Instance.SupportedLinkTypesForAthenaProcessor.ToList().ForEach((string supportedLinkType) =>
                {
                    if (Enum.TryParse(supportedLinkType, out linkType))
                    {
                        supportedLinkTypesIntValues.Add((int)linkType);
                    }
                });

                // QsLinkV2 alone is the fallback, so the joined list is never empty; one parsed
                // value such as 4 gives the string "4".
                if (supportedLinkTypesIntValues.Count == 0)
                {
                    supportedLinkTypesIntValues.Add((int)LinkType.QsLinkV2);
                }

                // Only the processor conversion script receives this parameter.
                KeyValuePair<String, Object>[] fileLines =
                    [
                        new KeyValuePair<string, object>("@SupportedLinkTypeList", String.Join(",", supportedLinkTypesIntValues)),
                    ];

                ConversionUtilities.ExecuteResourceAsScript(
                        sqlConversionInformation,
                        "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_16.ProjectUpdateScripts.GulliverProcToAthenaProcConversionScript.sql", fileLines);
                DatabaseVersionManager.OnConversionStepCompletedInternal();

                // Starts after the processor conversion has finished and been reported.
                ConversionUtilities.ExecuteResourceAsScript(
                        sqlConversionInformation,
                        "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_16.ProjectUpdateScripts.DeleteQp2PanelHavingZeroProcessor.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();

                ConversionUtilities.ExecuteResourceAsScript(
                        sqlConversionInformation,
                        "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_16.ProjectUpdateScripts.AddQp4ShadePowerSupplyEnclosureScript.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();

                // Its completion is reported by the call after the if block.
                ConversionUtilities.ExecuteResourceAsScript(
                        sqlConversionInformation,
                        "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_16.ProjectUpdateScripts.AddDeleteCrossFloorAssignmentsForProcessor.sql");
            }
            // Sits outside the if, so it runs on every path; on the non-interactive path it is the
            // fourth report.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
