/*
 * Holds the single project-file manager, which is created on first access as a SQL Server
 * implementation. That manager is given a cleanup callback to run before a project is created or
 * another one is loaded. The static constructor runs conversion setup once, before any member of
 * the class is used.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.Database
{
    public static class ProjectFileManagerDAO
    {
        private static IProjectFileManager projectFileManager;

        static ProjectFileManagerDAO()
        {
            ConversionManager.Initialize();
        }

        public static IProjectFileManager ProjectFileManager
        {
            get
            {
                if (projectFileManager == null)
                {
                    projectFileManager = new SQLServerProjectFileManager(CleanUpWhenCreateNewProjectOrLoadAnotherProject);
                }

                return projectFileManager;
            }
        }

        /// <summary>
        /// Disposes the runtime server proxy only when the monitor client is initialized. The two
        /// resets always run, in this order.
        /// </summary>
        private static void CleanUpWhenCreateNewProjectOrLoadAnotherProject()
        {
            if (RuntimeDomainObjects.MonitorClient.IsInitialized())
            {
                Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy.GetInstance(RuntimeDomainObjects.MonitorClient.GetInstance).Dispose();
            }

            Project.ResetApplicationStateBeforeLoadingOrCreatingProject();

            ObjectToProcessorMap.Reset();
        }
    }
}
