/*
 * Converts supported devices whose model info maps to a different Athena model. A model needs
 * conversion when GetAthenaModelInfoForConversion returns an id other than its own. Execute
 * handles device templates first, migrating every enclosure that uses a qualifying template, then
 * migrates qualifying enclosure devices directly.
 */
using Belridor.Gulliver.DomainObjects;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal class MigrateSupportedDevices : IMigrationStepHandler
    {
        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            Project project = migrationStepParameter.Project;
            return GetApplicableDeviceTemplates(project).Any() || GetApplicableEnclosureDevices(project).Any();
        }
        public void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            var project = migrationStepParameter .Project ;
            if (!cancellationToken.IsCancellationRequested)

            {
                //For supported device templates, enclosures are victims of  migration
                GetApplicableDeviceTemplates(project).ToList().ForEach(template => template.GetAssociatedTemplateUsers().OfType<Enclosure>().ToList().
                    ForEach(enc =>ModelInfoMigrationHelper.MigrateEnclosure(project , enc, 
                                        ModelInfoMigrationHelper.GetAthenaModelInfoForConversion(enc.ModelInfo.Id),ExceptionHandler, 
                                        MessageLogger,cancellationToken)));
            }

            // A second cancellation check lets a cancel during the template pass skip the
            // enclosure-device pass.
            if (!cancellationToken.IsCancellationRequested)
            {
                GetApplicableEnclosureDevices(project).ToList().
                    ForEach(ed => ModelInfoMigrationHelper.MigrateEnclosure(project, ed, ModelInfoMigrationHelper.GetAthenaModelInfoForConversion(ed.ModelInfo.Id),ExceptionHandler, MessageLogger,cancellationToken));
            }
        }

        private bool IsModelInfoConversionRequired(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // When the lookup returns the same id, the model is already its own target and nothing
            // is converted.
            return !(ModelInfoMigrationHelper.GetAthenaModelInfoForConversion(modelInfo.Id) == modelInfo.Id);
        }
        private IEnumerable<DeviceTemplateReadOnly> GetApplicableDeviceTemplates(Project project)
        {
            // Deleted templates are skipped before the model check.
            return project.ObservableDeviceTemplates.Where(t => !t.IsDeleted && IsModelInfoConversionRequired((t.ModelInfo)));
        }
        private IEnumerable<EnclosureDevice> GetApplicableEnclosureDevices(Project project)
        {
            // Deleted enclosure devices are skipped the same way.
            return project.GetRootArea().GetAllEnclosureDevices().Where(ed => !ed.IsDeleted  && IsModelInfoConversionRequired(ed.ModelInfo));
        }
    }
}
