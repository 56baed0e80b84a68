using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_06 package.
    /// </summary>
    internal static class Conversion_1_78_06
    {
        /// <summary>
        /// Project resource path prefix for 1_78_06 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_06.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_06 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_05 to 1_78_06 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_05To1_78_06(IDBConversionInformation sqlConversionInformation)
        {
        }
    }
}
