/*
 * Executes one embedded Synchronization.sql against the project database, then signals one
 * completed conversion step. Nothing is stored between calls, and a failure thrown by the script
 * call stops the method before progress is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.03 to 1.54.04
    /// </summary>
    internal static class Conversion_1_54_04
    {

        #region Constants

        /// <summary>
        /// Resource names for this step are built by appending the script file name to this prefix.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_04.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single completion notification the method raises.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.03 to Version 1.54.04

        internal static void PerformProjectConversion1_54_03To1_54_04(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_04}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
