/*
 * Applies one upgrade step by running the embedded Synchronization.sql script, then reports
 * completion. The static class holds no state; a throwing script call ends the method first.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.27 to 1.54.28
    /// </summary>
    internal static class Conversion_1_54_28
    {

        #region Constants

        /// <summary>
        /// Resource name prefix; the script file name is appended to it.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_28 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_28.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion notification.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.27 to Version 1.54.28

        internal static void PerformProjectConversion1_54_27To1_54_28(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_28}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
