/*
 * Deletes assembly line items whose model info belongs to a non-Athena platform, and reports the
 * step as applicable only while at least one such item exists.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal class LineItemsMigrationStep : IMigrationStepHandler
    {
        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            return GetLineItems(migrationStepParameter.Project).Any();
        }
        public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                // ToList takes the matches up front, so deleting items does not disturb the lazy
                // query over the root area's children.
                GetLineItems(migrationStepParameter.Project).ToList().ForEach(lineItem => LineItemHelper.Delete(lineItem , ExceptionHandler, MessageLogger,cancellationToken));
            }
        }

          private IEnumerable<LineItem> GetLineItems(Project project)
          {
              // Both conditions must hold, so an assembly on an Athena platform is kept.
              return project.GetRootArea().GetChildLineItems().
                  Where(lineItem => lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && ModelInfoMigrationHelper .IsNonAthenaPlatform (lineItem .ModelInfo ));
          }
    }
}
