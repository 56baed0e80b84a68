/*
 * Attaches a project file to the session, runs any needed conversion and reports the result. In
 * test mode, attach and conversion are skipped and the result counts as a success. After a
 * successful attach, the template database service is cleaned up and the domain object cache is
 * cleared. The same class also copies the logged-in user's details onto the primary installer
 * contact, and asks the templated system service whether live edit is possible.
 */
#nullable enable
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLogging]
    public static class TemplatedProjectUtilities
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
      
         /// <summary>
        /// Sets the current logged in user's information on the primary installer contact.
        /// </summary>
        internal static void SetCurrentUserInfoInPrimaryInstaller()
        {
            // Takes the first contact marked as primary installer, so if several are marked, only
            // that one is updated.
            ContactInformation? primaryInstaller = Project.Fetch().ObservableContactInformations.FirstOrDefault(contact => contact.IsPrimaryInstaller);
            if(primaryInstaller is not null)
            {
                primaryInstaller.SetContactInfoFromCurrentLoggedInUser();
            }
            else
            {
                // When no primary installer exists, the method only logs and does not create a
                // contact.
                Log.LogInformation("myRoomXC | Primary installer information doesn't exist.");
            }
        }

        /// <summary>
        /// Attaches the project database and converts it if needed.
        /// </summary>
        /// <returns>The result of the conversion.</returns>
        public static ProjectConversionResult AttachAndConvertProjectDatabase(string projectPath)
        {
            // If the attach fails outside test mode, this default-constructed result is returned
            // unchanged.
            ProjectConversionResult projectConversionResult = new();

            // In test mode this starts as true, so the attach and conversion below never run.
            bool success = CoreInfrastructureUtilities.IsInTestMode;
            // Short-circuit order matters: AttachProjectDatabase runs only when not in test mode.
            if(!success && AttachProjectDatabase(projectPath))
            {
                projectConversionResult = ProjectTypeConversionManager.ConvertProjectIfNeeded();
                // Any status other than Success counts as a failure and is logged with
                // its error message.
                success = projectConversionResult.status == ProjectConversionStatus.Successful;
                if(!success)
                {
                    Log.LogInformation("myRoomXC | Failed to convert the database: {ProjectPath} conversion status: {ConversionStatus} Error Message:{ErrorMessage}",
                             projectPath,  projectConversionResult.status, projectConversionResult.errorMessage);

                    if (projectConversionResult.exception != null)
                    {
                        Log.LogError(projectConversionResult.exception);
                    }
                }
            }
            else if(success)
            {
                // Reached only in test mode, where the result is marked successful without
                // touching the database.
                projectConversionResult.status = ProjectConversionStatus.Successful;
            }

            return projectConversionResult;
        }

        /// <summary>
        /// Attaches the project database file to session.
        /// </summary>
        /// <param name="projectPath">
        /// Path to the project file which has to be attached.
        /// </param>
        /// <returns>If the attach succeeds, returns true.</returns>
        public static bool AttachProjectDatabase(string projectPath)
        {
            // In test mode this reports success without importing anything.
            bool success = CoreInfrastructureUtilities.IsInTestMode;
            if (!success)
            {
                // CancellationToken.None means this import cannot be cancelled by the caller.
                if(ProjectFileManager.ImportProject(projectPath, CancellationToken.None))
                {
                    //In case the remembered services are out of sync.
                    TemplatedProjectServicesContainer.GetProjectTemplateDBService().Cleanup();

                    //Domain Object framework caches all retrieved domain object, so need to clear the cache.
                    Project.ClearDomainObjectCache();
                    // True is set only after the service cleanup and cache clearing, so callers
                    // never see stale services or cached objects from the previous project.
                    success = true;
                }
                else
                {
                    // A failed import is only logged, and the method returns false.
                    Log.LogInformation("myRoomXC | ImportProject failed to attach templated project file: {ProjectPath}", projectPath); 
                }
            }            

            return success;
        }

        /// <summary>
        /// Determines whether the templated system can be opened in live edit mode.
        /// </summary>
        public static bool CanOpenTemplatedSystemInLiveEdit()
        {
            TemplatedSystemDBService TemplatedSystemService = TemplatedProjectServicesContainer.GetTemplatedSystemDBService();
            // Live edit is allowed only when the templated system contains an activated processor.
            return TemplatedSystemService.ContainsActivatedProcessor();
        }
    }
}
