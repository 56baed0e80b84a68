/*
 * Applies one upgrade step by executing the embedded Synchronization.sql with the given conversion
 * information, then signalling completion. No state is kept, and a failure thrown by the script
 * call skips the notification.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.14 to 1.54.15
    /// </summary>
    internal static class Conversion_1_54_15
    {

        #region Constants

        /// <summary>
        /// Prefix that the script file name is appended to, forming the resource name for the
        /// helper.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_15 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_15.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one completion call made below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.14 to Version 1.54.15

        internal static void PerformProjectConversion1_54_14To1_54_15(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_15}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
