/*
 * Brings a project database from 1.84.07 to 1.84.08 through one bundled SQL script and one
 * completed-step notification.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_84_08
    {
        #region Private Readonly Fields

        /// <summary>
        /// Prefix plus Synchronization.sql forms the resource name; changing either changes which
        /// script ExecuteResourceAsScript receives.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_84_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_08.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Checks no version or product itself: every call runs the script and then reports one
        /// step.
        /// </summary>
        internal static void PerformProjectConversion1_84_07To1_84_08(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_08 + "Synchronization.sql");
            // Issued once and only after the script call returns, matching projectStepCount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
