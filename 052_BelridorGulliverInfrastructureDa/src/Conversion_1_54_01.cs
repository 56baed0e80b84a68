/*
 * Executes a single embedded Synchronization.sql script for the project database and reports one
 * completed step afterwards. The class holds no state; the script must finish before progress is
 * reported, because a throwing script call skips the notification.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.00 to 1.54.01
    /// </summary>
    internal static class Conversion_1_54_01
    {

        #region Constants

        /// <summary>
        /// Prefix that the script file name is appended to, giving the resource name passed to the
        /// script helper.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_01.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one completion notification the method raises.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.00 to Version 1.54.01

        internal static void PerformProjectConversion1_54_00To1_54_01(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_01}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
