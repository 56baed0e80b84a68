/*
 * Runs one embedded Synchronization.sql script against the project database and then reports the
 * step as completed. The class is static and keeps no state; if the script call throws, the
 * progress notification is never raised.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.53.21 to 1.53.22
    /// </summary>
    internal static class Conversion_1_53_22
    {

        #region Constants

        /// <summary>
        /// A script file name is appended to this prefix to form the resource name handed to
        /// ExecuteResourceAsScript.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_53_22 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_22.ProjectUpdateScripts.";

        /// <summary>
        /// One step, matching the single progress notification raised below.
        /// </summary>
        internal const int projectStepCount = 1;

        #endregion

        #region Upgrade Project from Version 1.53.21 to Version 1.53.22

        internal static void PerformProjectConversion1_53_21To1_53_22(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_53_22}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
