/*
 * Upgrades a project database one version in one step, but the script it runs sits under the
 * ReferenceInfoUpdateScripts folder rather than ProjectUpdateScripts. That embedded
 * Synchronization.sql runs with the given conversion information, and the step is reported once
 * the call returns.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_72_21
    {
        /// <summary>
        /// Points at ReferenceInfoUpdateScripts, matching the folder in the script name below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_72_21 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_21.ReferenceInfoUpdateScripts.";

        /// <summary>
        /// One, matching the one completion report.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_72_20To1_72_21(IDBConversionInformation sqlConversionInformation)
        {
            // Runs through the same conversion information as the project scripts of the other
            // versions.
            ConversionUtilities.ExecuteResourceAsScript(
                 sqlConversionInformation,
                 "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_72_21.ReferenceInfoUpdateScripts.Synchronization.sql");
            // Reported only after the script returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
