/*
 * Applies embedded SQL update scripts to the common project database, opening one provider from
 * the configured connection string and choosing the script list by the configured storage type.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public static class ProjectDatabaseUpdateManager
    {
        /// <summary>
        /// Embedded resource names, run in array order; each is passed to ExecuteResourceScript
        /// unchanged.
        /// </summary>
        private static readonly string[] sqlserverDBUpdateScriptsPath
            = new string[]
            {
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.ProjectDatabaseUpdate.Scripts."
              + "SQLServer.ProgrammingModelIssuesUpdateScript.sql"
            };

        private static string[] GetEmbeddedScripsPath()
        {
            string[] sqlScriptPath;
            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                sqlScriptPath = sqlserverDBUpdateScriptsPath;
            }
            else
            {
                // Storage types other than SQLServer get an empty list, so UpdateProjectDatabase
                // opens a provider and runs nothing.
                sqlScriptPath = Array.Empty<string>();
            }
            return sqlScriptPath;
        }

        public static void UpdateProjectDatabase()
        {
            using (var dbProvider = DataAccessManager.NewProvider(null, GulliverConfiguration.Instance.CommonProjectConnectionString,
                GulliverConfiguration.Instance.ProjectDatabaseStorageType))
            {
                foreach (var sqlScriptPath in GetEmbeddedScripsPath())
                {
                    dbProvider.ExecuteResourceScript(sqlScriptPath);
                }
            }
        }
    }
}
