/*
 * Runs a single embedded Synchronization.sql script against the project database, then reports the
 * step as finished. The class is static and stateless; if the script helper throws, the completion
 * call is never reached.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.13 to 1.54.14
    /// </summary>
    internal static class Conversion_1_54_14
    {

        #region Constants

        /// <summary>
        /// Resource names are formed by appending the script file name to this prefix.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_14.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single progress notification below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.54.13 to Version 1.54.14

        internal static void PerformProjectConversion1_54_13To1_54_14(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_14}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
