/*
 * A one-step project upgrade. The Synchronization.sql script embedded for this version runs, and
 * one finished step is reported once it returns. All of the data change lives in that script; this
 * code only picks the resource and keeps the step count in line with the reports.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_05
    {

        /// <summary>
        /// Shared prefix of this version's script resource names, matching the start of the string
        /// below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_05 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_05.ProjectUpdateScripts.";

        /// <summary>
        /// Raise this together with any added completion report.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_04To1_72_05(IDBConversionInformation sqlConversionInformation)
        {
            // Resource names are plain strings, so a misspelling is not caught when compiling.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_05.ProjectUpdateScripts.Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
