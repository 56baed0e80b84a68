/*
 * Runs one embedded Synchronization.sql script with the supplied conversion information, then
 * signals that the step has completed. No state is shared between calls, and an exception from the
 * script helper prevents the progress report.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.10 to 1.54.11
    /// </summary>
    internal static class Conversion_1_54_11
    {

        #region Constants

        /// <summary>
        /// The script file name is appended to this prefix to build the resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_11.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one completion notification raised below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.10 to Version 1.54.11

        internal static void PerformProjectConversion1_54_10To1_54_11(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_11}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
