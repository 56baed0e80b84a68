//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_56_32.cs
//
//---------------------------------------------------------------------------

using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Moves a project database from 1.56.31 to 1.56.32 without running any SQL, reporting a single
    /// completed step so that overall progress still advances by one.
    /// </summary>
    internal static class Conversion_1_56_32
    {
        internal const int projectStepCount = 1;               // 0 Sync (no data changes needed)
        internal const string projectResourcePathPrefix_ConvertTo1_56_32 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_32.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_56_31To1_56_32(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            // This report is the method's only action, so the database contents are left unchanged
            // by this step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
