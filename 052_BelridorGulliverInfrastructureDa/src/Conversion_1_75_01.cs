/*
 * Upgrades a project database from 1_75_00 to 1_75_01 as a single step. Outside a migration, it
 * first runs a synchronization script whose boolean result decides whether the database is
 * refused. A refused database raises an exception before the step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_00 NWK, CD, PROJECT into 1_75_01
    /// </summary>
    internal static class Conversion_1_75_01
    {
        #region PROJECT

        /// <summary>
        /// The script name passed below is this prefix followed by the script file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_01.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the single completion report at the end of the method.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_00 ==&gt; 1_75_01.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_00To1_75_01(IDBConversionInformation sqlConversionInformation)
        {
            // The && short-circuits, so during a migration the script is never run and the method
            // goes straight to reporting the step.
            if (ConversionUtilities.ProjectConversionContext != ProjectConversionContext.Migration &&
                ConversionUtilities.ExecuteResourceAsScriptWithReturn(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_01.ProjectUpdateScripts.Synchronization.sql"
                ))
            {
                // Thrown only when the script returns true. The message is read from the
                // localization reader under the unsupported-system-version key.
                throw new BelridorUnsupportedDatabaseException(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ERR_UNSUPPORTED_SYSTEM_VERSION),
                        ExceptionSeverity.Unknown);
            }
            // Reached only when no exception was thrown above.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
