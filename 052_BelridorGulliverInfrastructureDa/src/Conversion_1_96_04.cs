/*
 * Upgrades a project database from 1.96.03 to 1.96.04 for the Designer edition only. It runs the
 * embedded Synchronization.sql script and then reports one completed step. When the product type
 * is anything else, the method returns without running a script or reporting progress.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_96_04
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_96_04 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_96_04.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_96_03To1_96_04(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            // The product type is read from the GulliverConfiguration singleton each time this
            // runs. Only Designer reaches the script and the progress call.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_96_04 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }

        #endregion
    }
}
