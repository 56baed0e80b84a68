/*
 * Upgrades a project database one version in two steps fed by configuration. The configured link
 * type names for the Athena processor become enum integers plus an Ethernet flag, and both are
 * packed as named parameters for Synchronization.sql. Before that, one script runs only when
 * IsQuantumResiProduct holds for the configured product type. The first step is reported whether
 * or not its script ran.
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

    internal static class Conversion_1_72_06
    {

        internal const String projectResourcePathPrefix_ConvertTo1_72_06 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_06.ProjectUpdateScripts.";

        internal const Int32 projectStepCount = 2;

        internal static void PerformProjectConversion1_72_05To1_72_06(IDBConversionInformation sqlConversionInformation)
        {
            // Collects the integer values of the configured names that parse as LinkType.
            List<int> supportedLinkTypesIntValues = new List<Int32>();
            LinkType linkType = LinkType.Undefined;
            // Enum.TryParse here is case-sensitive and skips names it rejects; numeric strings
            // such as "5" also parse.
            GulliverConfiguration.Instance.SupportedLinkTypesForAthenaProcessor.ToList().ForEach((string supportedLinkType) => 
            {
                if (Enum.TryParse(supportedLinkType, out linkType))
                {
                    supportedLinkTypesIntValues.Add((int)linkType);
                }
            });

            // Falls back to AthenaIV and MLSIV, so the joined list is never empty.
            if (supportedLinkTypesIntValues.Count == 0)
            {
                supportedLinkTypesIntValues.Add((int)LinkType.AthenaIV);
                supportedLinkTypesIntValues.Add((int)LinkType.MLSIV);
            }

            byte isEthernetSupported = 0;

            // This match ignores case, unlike the parse above, so "ethernet" sets the flag without
            // entering the list.
            if (GulliverConfiguration.Instance.SupportedLinkTypesForAthenaProcessor.ToList().Any(link => string.Equals(LinkType.Ethernet.ToString(),link,StringComparison.InvariantCultureIgnoreCase)))
            {
                // Convert.ToByte(true) is 1, so the flag is 0 or 1.
                isEthernetSupported = Convert.ToByte(true); 
            }

            // If the parsed values were 3 and 7, @SupportedLinkTypeList is the string "3,7".
            KeyValuePair<String, Object>[] fileLines =
            [
                new KeyValuePair<string, object>("@SupportedLinkTypeList", String.Join(",", supportedLinkTypesIntValues)),
                new KeyValuePair<string, object>("@IsEthernetLinkSupported", isEthernetSupported),
            ];

            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
            {
                ConversionUtilities.ExecuteResourceAsScript(
                                sqlConversionInformation,
                                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_06.ProjectUpdateScripts.ReplaceCSOrSPICardWithQuakerParrot.sql");
            }
            // Sits outside the if, so the first step counts for every product type.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_06.ProjectUpdateScripts.Synchronization.sql", fileLines);
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
