/*
 * Design-file step of the as-built wizard: it accepts any number of .lutd and .lutx files into the
 * shared BelridorDesignerFileInfos list and loads them as multi-file projects. Before opening files
 * and after a delete that went ahead, it calls ReloadQFileIfRequired on the shared wizard data.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// View model for: Load Design file step
    /// </summary>
    public class AsBuiltLoadLDFileViewModel : AsBuiltLoadFileViewModelBase
    {
        List<string> supportedExtensions = new List<string> { ".lutd", ".lutx" };
        #region Overridden Methods

        /// <summary>
        /// int.MaxValue leaves no practical limit, so in practice the limit message does not come
        /// up for this step.
        /// </summary>
        protected override int MaxAllowedFiles => int.MaxValue;

        /// <summary>
        /// Deleting a loaded design file asks for confirmation only when the Q-file step has a
        /// valid file.
        /// </summary>
        protected override bool CanShowDeleteWarning => Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos.Any(fileInfo => fileInfo.FileLoadActionStatus == ActionStatus.Successful);

        public override IndexedItemObservableCollection<ProjectFileDisplayInfo> ProjectFiles => Singleton<AsBuiltWizardViewCommonData>.Instance.BelridorDesignerFileInfos;

        public override AsBuiltWizardStep AsBuiltWizardStep
        {
            get
            {
                // Looked up once from the shared wizard data and kept in the field.
                if (asBuiltWizardStep == null)
                {
                    asBuiltWizardStep = Singleton<AsBuiltWizardViewCommonData>.Instance.GetAsBuiltStep(AsBuiltStepType.LoadLDFile);
                }
                return asBuiltWizardStep;
            }
        }

        protected override ProjectLoaderType ProjectLoaderType => ProjectLoaderType.MultiFileProject;

        protected override string CannotOpenMoreFilesErrorMessage => languageManager.GetString(I18NStringKey._9991, MaxAllowedFiles);

        protected override List<string> SupportedExtensions => supportedExtensions;

        protected override string GetFilterForOpenFileService()
        {
            // Produces "<description> (*.lutd;*.lutx)|*.lutd;*.lutx", the pair of display text and
            // pattern that the Open dialog filter takes.
            return string.Format(I18NManager.CurrentCulture, "{0} ({1})|{1}", languageManager.GetString((I18NStringKey)belridorProjectsMessage), "*.lutd;*.lutx");
        }

        protected override void OpenProjectFile(string[] files)
        {
            Singleton<AsBuiltWizardViewCommonData>.Instance.ReloadQFileIfRequired();
            base.OpenProjectFile(files);
        }

        protected override bool DeleteProjectFile(object obj)
        {
            bool fileDeleted = base.DeleteProjectFile(obj);
            if (fileDeleted)
            {
                Singleton<AsBuiltWizardViewCommonData>.Instance.ReloadQFileIfRequired();
            }

            return fileDeleted;
        }
        #endregion Overridden Methods

    }
}
