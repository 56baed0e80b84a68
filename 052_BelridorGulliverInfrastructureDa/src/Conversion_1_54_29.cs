/*
 * Executes a single embedded Synchronization.sql for the project database and then signals that
 * the step is done. No state is kept, and an exception from the script skips the notification.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.28 to 1.54.29
    /// </summary>
    internal static class Conversion_1_54_29
    {

        #region Constants

        /// <summary>
        /// The script file name is appended to this prefix to form its resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_29 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_29.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.28 to Version 1.54.29

        internal static void PerformProjectConversion1_54_28To1_54_29(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_29}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
