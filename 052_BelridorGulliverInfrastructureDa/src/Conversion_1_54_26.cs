/*
 * Executes one embedded Synchronization.sql script against the project database and then signals
 * one completed step. The class keeps no state; if the script call throws, the notification is
 * skipped.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.25 to 1.54.26
    /// </summary>
    internal static class Conversion_1_54_26
    {

        #region Constants

        /// <summary>
        /// The script file name is appended to this prefix to produce the resource name for the
        /// helper.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_26 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_26.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion notification.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.25 to Version 1.54.26

        internal static void PerformProjectConversion1_54_25To1_54_26(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_26}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
