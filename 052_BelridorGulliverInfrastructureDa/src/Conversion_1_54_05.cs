/*
 * Runs the embedded Synchronization.sql script with the given conversion information and reports
 * one finished step. The class is static with no state; an exception from the script helper ends
 * the method before the notification.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.04 to 1.54.05
    /// </summary>
    internal static class Conversion_1_54_05
    {

        #region Constants

        /// <summary>
        /// Prefix that Synchronization.sql is appended to, forming the resource name passed to the
        /// script helper.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_05.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the one completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.04 to Version 1.54.05

        internal static void PerformProjectConversion1_54_04To1_54_05(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_05}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
