/*
 * Runs one embedded SQL script against a project database to move it up one version, then reports
 * the step as complete. The script is this version's Synchronization.sql and gets no parameters.
 * The code does no other work, so changes in behaviour belong in the script.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_18
    {
        /// <summary>
        /// Start of this upgrade's embedded script names.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_18 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_18.ProjectUpdateScripts.";

        /// <summary>
        /// Paired with the single completion report below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_17To1_72_18(IDBConversionInformation sqlConversionInformation)
        {
            // The conversion information is the only input handed to the script.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_18.ProjectUpdateScripts.Synchronization.sql");
            // Comes after the script, so an exception skips it.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
