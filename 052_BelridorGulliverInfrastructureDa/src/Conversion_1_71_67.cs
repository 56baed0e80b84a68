/*
 * Applies one upgrade step to a project database. This version's Synchronization.sql, embedded in
 * the assembly, is executed through ConversionUtilities, and DatabaseVersionManager is then told
 * the step is complete. The method takes no input besides the conversion information and has no
 * return value.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_67
    {

        /// <summary>
        /// Names the folder of embedded scripts for this upgrade, in dotted resource form.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_71_67 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_67.ProjectUpdateScripts.";

        /// <summary>
        /// One script and one completion call, so change both together.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        internal static void PerformProjectConversion1_71_66To1_71_67(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name repeats the prefix above in full, followed by the file name.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_67.ProjectUpdateScripts.Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
