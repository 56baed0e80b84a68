/*
 * Executes the embedded Synchronization.sql script for this upgrade and signals one completed step
 * afterwards. Nothing is kept between calls, and the notification runs only if the script call
 * returns without throwing.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.12 to 1.54.13
    /// </summary>
    internal static class Conversion_1_54_13
    {

        #region Constants

        /// <summary>
        /// Synchronization.sql is appended to this prefix to give the resource name of the script.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_13.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one completion notification the method raises.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.12 to Version 1.54.13

        internal static void PerformProjectConversion1_54_12To1_54_13(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_13}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
