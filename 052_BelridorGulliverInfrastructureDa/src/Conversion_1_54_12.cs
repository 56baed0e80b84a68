/*
 * Applies one upgrade step by running the embedded Synchronization.sql script, then reports the
 * step as done. The static class holds no state; a throwing script call ends the method before
 * progress is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.11 to 1.54.12
    /// </summary>
    internal static class Conversion_1_54_12
    {

        #region Constants

        /// <summary>
        /// Prefix to which the script file name is appended to form the resource name given to the
        /// helper.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_12.ProjectUpdateScripts.";

        /// <summary>
        /// One step, the same as the single completion call.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.11 to Version 1.54.12

        internal static void PerformProjectConversion1_54_11To1_54_12(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_12}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
