/*
 * Upgrades a project database from 1.53.19 to 1.53.20 by running a single embedded
 * Synchronization.sql script and then reporting one completed step to DatabaseVersionManager.
 */
#pragma warning disable SYSLIB1054

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_20
    {
        #region Fields



        /// <summary>
        /// Joined with "Synchronization.sql" below, this prefix names the embedded script resource.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_20 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_20.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        internal static void PerformProjectConversion1_53_19To1_53_20(IDBConversionInformation sqlConversionInformation)
        {
            // With no exception handling, a failing script ends the method before the step is
            // reported complete.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_20.projectResourcePathPrefix_ConvertTo1_53_20 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    }
}
