/*
 * Carries a project database forward by one version with a single step. The embedded
 * Synchronization.sql script for this version runs with the given conversion information, and then
 * one finished step is reported. Nothing else is read or changed here, so the whole effect of the
 * step lies in that script.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_66
    {

        /// <summary>
        /// Start of the resource names for this version's project scripts; the script named below
        /// sits under it.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_71_66 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_66.ProjectUpdateScripts.";

        /// <summary>
        /// Must stay equal to the one completion report the method makes.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_71_65To1_71_66(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_66.ProjectUpdateScripts.Synchronization.sql");
            // Reached only when the script call returns normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
