/*
 * Runs a single embedded Synchronization.sql through the flag-returning script helper and then
 * reports one completed step. The class is static and holds no state.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.23 to 1.54.24
    /// </summary>
    internal static class Conversion_1_54_24
    {

        #region Constants

        /// <summary>
        /// Prefix to which the script file name is appended to form its resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_24 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_24.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single completion call.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.23 to Version 1.54.24

        internal static void PerformProjectConversion1_54_23To1_54_24(IDBConversionInformation sqlConversionInformation)
        {
            // A true flag from the helper means the script failed, and the step is then not
            // reported as complete.
            bool failed = ExecuteResourceAsScriptWithReturn(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_24}Synchronization.sql"
                                   );
            if (failed)
            {
                throw new DatabaseConversionFailedException("Synchronization.sql failed during conversion to version 1.54.24.");
            }
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
