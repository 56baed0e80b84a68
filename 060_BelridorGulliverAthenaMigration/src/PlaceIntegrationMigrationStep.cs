/*
 * Gives the migrated project a new id and clears its artifact and design option details through
 * Project.SetGuidAndClearArtifactDetails. IsApplicable always returns true, so the step runs in
 * every migration unless cancellation was already requested.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// This Migration step,
    /// 1. Assign Id to Project
    /// 2. Clears Design option and artifact details if Project file was on Drafting or Design Mode, respectively.
    /// </summary>
    [CoreInfrastructure.Logging.BelridorLogging]
    internal class PlaceIntegrationMigrationStep : IMigrationStepHandler
    {
        /// <summary>
        /// The logger is resolved through BelridorLogging each time the property is read.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<PlaceIntegrationMigrationStep> Log => CoreInfrastructure.Logging.BelridorLogging<PlaceIntegrationMigrationStep>.Log;

        public void Execute(MigrationStepParameter migrationStepParameter,
            Action<Exception> ExceptionHandler,
            Action<IAthenaMigrationLogItem> MessageLogger,
            CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                Log.LogInformation("Athena Migration | Updating project id and clearing artifact and design option details in migrated file");
                migrationStepParameter.Project.SetGuidAndClearArtifactDetails();
            }
        }

        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        { 
            // No condition is checked, so every project is processed by this step.
            return true;
        }
    }
}
