/*
 * Moves a project database from 1.71.18 to 1.71.19 in three reported steps. Step one adds the
 * composite emitter controller and then the composite emitter. Step two updates the smart lamp,
 * the emitter controller and the emitter. Step three updates DeleteObjectByObject. Scripts within
 * a step run in the order written, and each step is reported only after its last script returns.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_19
    {
        #region Resource paths and step info

        /// <summary>
        /// Every script name below is appended after this prefix's trailing dot, for example
        /// "...UpgradeTo_1_71_19.ProjectUpdateScripts.AddCompositeEmitter.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_19 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_19.ProjectUpdateScripts.";

        /// <summary>
        /// Three, one for each OnConversionStepCompletedInternal call in the method below. Adding
        /// or removing a report there means changing this value too.
        /// </summary>
        internal const int projectStepCount = 3;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// Steps are reported as they finish, not all at the end. If UpdateEmitter.sql throws, one
        /// step has been reported and the later scripts never run. Moving a script across a report
        /// call changes which step it counts toward.
        /// </summary>
        internal static void PerformProjectConversion1_71_18To1_71_19(IDBConversionInformation sqlConversionInformation)
        {
            // AddCompositeEmitterController.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_19.projectResourcePathPrefix_ConvertTo1_71_19 + "AddCompositeEmitterController.sql");

            // AddCompositeEmitter.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_19.projectResourcePathPrefix_ConvertTo1_71_19 + "AddCompositeEmitter.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // UpdateSmartLamp.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_19.projectResourcePathPrefix_ConvertTo1_71_19 + "UpdateSmartLamp.sql");

            // UpdateEmitterController.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_19.projectResourcePathPrefix_ConvertTo1_71_19 + "UpdateEmitterController.sql");

            // UpdateEmitter.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_19.projectResourcePathPrefix_ConvertTo1_71_19 + "UpdateEmitter.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // UpdateDeleteObjectByObject.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_19.projectResourcePathPrefix_ConvertTo1_71_19 + "UpdateDeleteObjectByObject.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
