/*
 * Upgrades the export cache schema to 1.0.1. It loads an SQL script embedded in the assembly,
 * splits it on a delimiter comment, and runs each piece as its own command on the conversion's
 * open connection. It then notifies the version manager that the step has finished.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion
{
    internal static class Conversion101
    {
        /// <summary>
        /// The resource name is assembled from nameof segments and has to match the embedded
        /// script's full manifest name exactly, otherwise the lookup fails.
        /// </summary>
        const string ResourcePath = $"{nameof(Belridor)}.{nameof(Gulliver)}.{nameof(ConnectSyncService)}.{nameof(MyRoomLocalExport)}.{nameof(Conversion)}.UpgradeTo_PlaceCache_1_0_1.Script.sql";
        internal static void PerformConversion(IDBConversionInformation conversionInformation)
        {
            var script = ResourceUtilities.GetSqlScriptFromResourceName(ResourcePath, System.Reflection.Assembly.GetExecutingAssembly());
            var scriptlets = GetScriptletsFromScript(script);

            foreach (var scriptlet in scriptlets)
            {
                using (var cmd = conversionInformation.CurrentConnection.CreateCommand())
                {
                    cmd.CommandText = scriptlet;
                    //BeginTransaction is done prior to calling PerformConversion
                    //therefore don't need to create a transaction for each command
                    cmd.ExecuteNonQuery();
                }
            }

            // Reached only after every scriptlet has run; an exception in any command skips this
            // call and propagates to the converter.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        /// <summary>
        /// Splits the script read from the .sql file into separate scriptlets which  can then be executed one at a time
        /// </summary>
        private static string[] GetScriptletsFromScript(string script)
        {
            return script.Split(new string[] { scriptDelimiter }, StringSplitOptions.RemoveEmptyEntries);
        }

        const string scriptDelimiter = "/** Script Delimiter **/";
    }
}
