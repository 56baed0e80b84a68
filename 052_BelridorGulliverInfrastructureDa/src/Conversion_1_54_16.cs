/*
 * Executes one embedded Synchronization.sql script and then reports a single completed conversion
 * step. The static class holds no state; the notification runs only after the script call returns
 * normally.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.15 to 1.54.16
    /// </summary>
    internal static class Conversion_1_54_16
    {

        #region Constants

        /// <summary>
        /// The script name is appended to this prefix to build its resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_16.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion notification.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.15 to Version 1.54.16

        internal static void PerformProjectConversion1_54_15To1_54_16(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_16}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
