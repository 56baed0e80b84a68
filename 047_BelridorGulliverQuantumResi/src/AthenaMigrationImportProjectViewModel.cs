/*
 * Lets the user choose one project file through the open-file service, filtered to *.lutd and
 * *.lutx, and records it as the migration's project path. OnOpenFile builds the filter, shows the
 * dialog and passes the first chosen name to SetProjectFilePath. That method checks the extension
 * against the QuantumResi open extensions from the configuration. A valid path goes into the
 * shared AthenaMigrationCommonData singleton, where the validation step reads it; any other input
 * clears that path and sets a localized message listing the accepted formats.
 */
using System.IO;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// ViewModel class used in control that imports Athena project.<para/>
    /// </summary>
    public class AthenaMigrationImportProjectViewModel : PrivacyNoticeAwareViewModelBase
    {
        #region ConstantVariables
        
        /// <summary>
        /// StringId of the project files label used in the open file filter.
        /// </summary>
        protected const int belridorProjectsMessageStringId = 7134;

        #endregion // ConstantVariables

        #region Properties

        /// <summary>
        /// Error message displayed in the view.
        /// </summary>
        public string ErrorMessage { get; set; }

        #region Commands

        /// <summary>
        /// Indicates the command invoked on the event of selecting the project file.
        /// </summary>
        public ICommand OpenFileCommand { get; private set; }

        /// <summary>
        /// Configures the command bindings
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Each run of the command ignores its parameter and goes through the whole
            // pick-and-check sequence.
            this.OpenFileCommand = new DelegateCommand<object>(this.OnOpenFile);
        }

        /// <summary>
        /// Event raised on selecting project file.
        /// </summary>
        /// <param name="obj">parameter</param>
        private void OnOpenFile(object obj)
        {
            this.OpenFileService.Filter = GetFilterForOpenFileService();
            // With single selection, FileNames holds at most one name, so taking the first one
            // loses nothing.
            this.OpenFileService.MultiSelect = false;
            // A cancelled or closed dialog returns false or null and leaves the stored path and
            // the message unchanged.
            if (this.OpenFileService.ShowDialog() == true)
            {
                string projectFilePath = this.OpenFileService.FileNames.FirstOrDefault();
                this.SetProjectFilePath(projectFilePath);
            }
        }

        /// <summary>
        /// Gets the filter for opening file service
        /// </summary>
        /// <returns>Filter for opening file</returns>
        private string GetFilterForOpenFileService()
        {
            // With the looked-up label as L, this gives "L (*.lutd;*.lutx)|*.lutd;*.lutx": display
            // text, a bar, then the patterns the dialog matches.
            return string.Format(I18NManager.CurrentCulture, "{0} ({1})|{1}", 
                languageManager.GetString((I18NStringKey)belridorProjectsMessageStringId),
                "*.lutd;*.lutx");
        }

        /// <summary>
        /// Checks whether the file extension is valid.
        /// </summary>
        /// <param name="fileName">specifies the filename</param>
        /// <returns>true if its valiid else false.</returns>
        private bool IsValidFileExtension(string fileName)
        {
            // GetExtension keeps the leading dot, so "C:\p\home.LUTX" yields ".LUTX"; case has no
            // effect because the comparison below ignores it.
            string fileExtension = Path.GetExtension(fileName).ToUpper(); ;

            return GulliverConfiguration.Instance.GetOpenFileExtensions(ProductType.QuantumResi)
                .Any(ext => ext.Equals(fileExtension, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets the project file path and validation error message.
        /// </summary>
        /// <param name="projectFilePath">specifies the selected project file path.</param>
        private void SetProjectFilePath(string projectFilePath)
        {
            // A null name from an empty file list fails this test and takes the error branch.
            if (!string.IsNullOrEmpty(projectFilePath) && this.IsValidFileExtension(projectFilePath))
            {
                this.ErrorMessage = null;
                Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath = projectFilePath;
            }
            else
            {
                // Clearing the shared path makes the validation step's load handler skip loading.
                Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath = string.Empty;
                this.ErrorMessage = languageManager.GetString((I18NStringKey)29994,
                    new object[1]
                    {
                        (object) string.Join(", ", GulliverConfiguration.Instance.GetOpenFileExtensions(ProductType.QuantumResi))
                    }); // 29994 Acceptable file format(s) : _FileFormats_.
            }
            // ErrorMessage raises no change notification of its own, so it is raised here after
            // either branch and the view shows or hides the message.
            this.OnPropertyChanged(nameof(this.ErrorMessage));
        }

        #endregion // Commands

        #endregion // Properties
    }
}
