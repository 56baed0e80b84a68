/*
 * Runs the embedded Synchronization.sql script for this upgrade and then reports the step as
 * finished. The static class keeps no state; if running the script throws, the completion call
 * after it does not run.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.01 to 1.54.02
    /// </summary>
    internal static class Conversion_1_54_02
    {

        #region Constants

        /// <summary>
        /// The script name is appended to this prefix to produce the resource name given to
        /// ExecuteResourceAsScript.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_02.ProjectUpdateScripts.";

        /// <summary>
        /// One step, the same as the number of completion calls below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.01 to Version 1.54.02

        internal static void PerformProjectConversion1_54_01To1_54_02(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_02}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
