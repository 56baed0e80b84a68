/*
 * Executes a single embedded Synchronization.sql script for the project database and then reports
 * one completed step. The class keeps no state; if the script call throws, the completion
 * notification is skipped.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.09 to 1.54.10
    /// </summary>
    internal static class Conversion_1_54_10
    {

        #region Constants

        /// <summary>
        /// Appending Synchronization.sql to this prefix gives the resource name of the script run
        /// below.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_10.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion call.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.09 to Version 1.54.10

        internal static void PerformProjectConversion1_54_09To1_54_10(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_10}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
