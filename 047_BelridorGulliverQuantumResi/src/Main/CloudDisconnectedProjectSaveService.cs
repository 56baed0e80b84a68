/*
 * Saves a project only to a local file, without any cloud step. A new project goes through the
 * save dialog seeded with the parameter's path, and the chosen file name is written back into the
 * parameter before SaveProject runs, so the export uses it. After a successful save, the project's
 * save path is added to the most-recently-used list on the UI thread, provided a project is loaded
 * and its path is not empty.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class CloudDisconnectedProjectSaveService : ProjectSaveServiceBase
    {
        public CloudDisconnectedProjectSaveService(SaveProjectParameter saveParameter) : base(saveParameter)
        {
        }

        public override bool SaveNewProject()
        {
            return SaveFileService.ShowSaveDialogAndExecuteAction(saveParameter.FilePath, () =>
            {
                saveParameter.FilePath = SaveFileService.FileName;
                return SaveProject();
            });
        }

        protected override bool SaveProjectToFile()
        {
            return ProjectFileManager.ExportProject(saveParameter.FilePath);
        }

        protected override void AfterProjectSaveComplete(bool projectSaved)
        {
            if (projectSaved)
            {
                // Update the MRU File list...
                UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
                {
                    if (!ProjectModelView.IsProjectNull &&
                        !string.IsNullOrEmpty(ProjectModelView.GetInstance.ProjectSavePath))
                        MRUManager.AddMRUItem(ProjectModelView.GetInstance.ProjectSavePath);
                });
            }
        }
    }
}
