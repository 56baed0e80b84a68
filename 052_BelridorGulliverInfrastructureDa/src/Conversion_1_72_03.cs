/*
 * Moves a project database forward one version in a single step. The embedded Synchronization.sql
 * for this version is executed through ConversionUtilities with the caller's conversion
 * information. DatabaseVersionManager is then told that one step has completed. No configuration
 * is read and no parameters are passed.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_03
    {

        /// <summary>
        /// Dotted resource prefix of this upgrade's project scripts; the name used below begins
        /// with it.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_03 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_03.ProjectUpdateScripts.";

        /// <summary>
        /// Equal to the number of completion reports the method makes: one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_02To1_72_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_03.ProjectUpdateScripts.Synchronization.sql");
            // Skipped if the script call throws, since nothing catches the exception here.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
