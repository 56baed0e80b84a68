/*
 * Static setup, teardown and cleanup helpers for an MSTest test assembly. OnAssemblyInitialize
 * turns on test mode, can create the project folder and a new project, then deletes the user's
 * preference database file and has the preference manager copy it in again. OnAssemblyCleanup
 * drops the database named in the common project connection string.
 * DeleteApplicationDynamicToolbox opens its own connection to the global data file.
 */
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Belridor.PCDesigner.TestInfrastructure
{
    public static class DomainObjectTestHelper
    {
        public static void OnAssemblyInitialize(TestContext context, bool createProjectDB = true)
        {
            // The flag is set first, so every call below already runs in test mode.
            CoreInfrastructureUtilities.IsInTestMode = true;
            // When false, the project steps are skipped but the preference refresh below still
            // runs.
            if (createProjectDB)
            {
                var projectDatabasePath = GulliverCoreConfiguration.Instance.ProjectDatabasePathWRTCurrentUserName;
                if (!Directory.Exists(projectDatabasePath))
                {
                    Directory.CreateDirectory(projectDatabasePath);
                }

                ProjectFileManager.CreateNewProject();
            }
            // Any error while finding or deleting the old file is swallowed, so the copy below
            // always runs.
            try
            {
                var dBPath = Path.Combine(GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), "GlobalPreferenceInfo.sqlite");
                if (File.Exists(dBPath))
                {
                    File.Delete(dBPath);
                }
            }
            catch { }
            Singleton<Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.CopyGlobalPreferenceDBAtUserPath();
        }


        public static void OnAssemblyCleanup()
        {
            // This runs whether or not initialize created a project.
            ProjectFileManager.DropProjectDatabase(CoreInfrastructureUtilities.GetDatabaseFromConnectionString(GulliverConfiguration.Instance.CommonProjectConnectionString));
        }

        public static void DeleteApplicationDynamicToolbox()
        {
            var myUpdateQuery = "";
            myUpdateQuery = "Delete from TBLDEVICETOOLBOX";

            var gddataFile = new Gulliver.DomainObjects.GlobalData.SQLiteGlobalDBDataFile();
            var provider = new Gulliver.SQLiteDataWriterService.SQLiteDatabaseConnectionProvider(gddataFile);
            using (var dbConn = provider.GetConnection())
            {
                dbConn.Open();
                // The delete runs inside this transaction; if the command throws, Commit is never
                // reached.
                using var trans = dbConn.BeginTransaction();
                // Fetch a command object
                using (var command = dbConn.CreateCommand())
                {
                    command.CommandText = myUpdateQuery;
                    command.ExecuteNonQuery();
                }

                // Commit the changes as a single unit.
                trans.Commit();
            }
        }
    }
}
