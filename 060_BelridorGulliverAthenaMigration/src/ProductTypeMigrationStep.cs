/*
 * Switches the running application and the project to the Athena product type. After
 * ResetApplication, the product type in GulliverConfiguration sets the project's processor auto
 * firmware upgrade default. Where Hyperion is supported, the same product type also leads to
 * default Hyperion window info being added to the first domain. Exceptions go to ExceptionHandler
 * unchanged, or are rethrown when no handler is given.
 */
using System;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using ProductType = Belridor.Gulliver.Infrastructure.Configuration.ProductType;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// Updates the Project's ProductType value to Athena from Gemini.
    /// This product type value is used in application to check whether the project is Athena or not.
    /// </summary>
    internal class ProductTypeMigrationStep : IMigrationStepHandler
    {
        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            return true;
        }

        public void Execute(MigrationStepParameter migrationStepParameter,
            Action<Exception> ExceptionHandler,
            Action<IAthenaMigrationLogItem> MessageLogger,
            CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    Project project = migrationStepParameter.Project;
                    // The reset must come first, because the two checks below read
                    // GulliverConfiguration.Instance.ProductType and must see the product type set
                    // here.
                    GulliverConfiguration.Instance.ResetApplication(ProductType.Quantum);
                    project.IsProcessorAutoFirmwareUpgradeEnabled = GulliverConfiguration.Instance.ProductType.IsProcessorAutoFirmwareUpgradeEnabledByDefault();
                    if (GulliverConfiguration.Instance.ProductType.IsHyperionSupported())
                    {
                        // The first domain returned by GetDomains holds the whole building
                        // area.
                        Domain wholeBuildingArea = project.GetDomains()[0];
                        wholeBuildingArea.HyperionInfo.AddHyperionDefaultWindowInfo();
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        // Unlike the processor steps, this passes the exception on as it is rather
                        // than wrapping it in CannotProceedWithMigration.
                        ExceptionHandler.Invoke(ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }      
    }
}
