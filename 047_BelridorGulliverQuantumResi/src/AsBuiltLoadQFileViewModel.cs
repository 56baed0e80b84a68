/*
 * Q-file step of the as-built wizard: it accepts exactly one .q file into the shared
 * QFileDisplayInfos list and loads it as a Q-file-only project. Opening a file, or a delete that
 * went ahead, resets IsMergeInitiated on the shared wizard data. Reload and close both clear the
 * AsBuiltCacheManager cache, and a reload also clears MatchedFloorInfos before its result is
 * applied. A successful load collapses the step.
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
    /// View model for: Load Q Design file step
    /// </summary>
    public class AsBuiltLoadQFileViewModel : AsBuiltLoadFileViewModelBase
    {
        List<string> supportedExtensions = new List<string> { ".q" };
        
        #region Overridden Properties
        /// <summary>
        /// With one file allowed, a second file is refused with the limit message until the current
        /// one is deleted and its close completes.
        /// </summary>
        protected override int MaxAllowedFiles => 1;

        /// <summary>
        /// Deleting a loaded Q file asks for confirmation only when some design file has loaded.
        /// </summary>
        protected override bool CanShowDeleteWarning => Singleton<AsBuiltWizardViewCommonData>.Instance.BelridorDesignerFileInfos.Any(fileInfo => fileInfo.FileLoadActionStatus == ActionStatus.Successful);

        public override IndexedItemObservableCollection<ProjectFileDisplayInfo> ProjectFiles => Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos;

        public override AsBuiltWizardStep AsBuiltWizardStep
        {
            get
            {
                if (asBuiltWizardStep == null)
                {
                    asBuiltWizardStep = Singleton<AsBuiltWizardViewCommonData>.Instance.GetAsBuiltStep(AsBuiltStepType.LoadQFile);
                }
                return asBuiltWizardStep;
            }
        }

        protected override ProjectLoaderType ProjectLoaderType => ProjectLoaderType.QFileOnlyProject;

        protected override string CannotOpenMoreFilesErrorMessage => languageManager.GetString(I18NStringKey._9992, MaxAllowedFiles);

        protected override List<string> SupportedExtensions => supportedExtensions;
        #endregion Overridden Properties

        #region Overridden Methods

        protected override string GetFilterForOpenFileService()
        {
            return string.Format(I18NManager.CurrentCulture, "{0} ({1})|{1}", languageManager.GetString((I18NStringKey)belridorProjectsMessage), "*.q");
        }

        protected override void OpenProjectFile(string[] files)
        {
            base.OpenProjectFile(files);
            //Set this false so that the select project page load happen after Q file loading irrespective
            //of previous load pages load status
            Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergeInitiated = false;
        }

        protected override bool DeleteProjectFile(object obj)
        {
            bool fileDeleted = base.DeleteProjectFile(obj);
            if (fileDeleted)
            {
                // Reset only when the delete went ahead; a cancelled prompt leaves the flag as it
                // was.
                Singleton<AsBuiltWizardViewCommonData>.Instance.IsMergeInitiated = false;
            }

            return fileDeleted;
        }

        protected override void OnProjectFileReLoadCompleted(ProjectFileActionResult result)
        {
            // Cached data and floor matches are cleared before the base applies the reloaded
            // status.
            Singleton<AsBuiltCacheManager>.Instance.RemoveAllCache();
            Singleton<AsBuiltWizardViewCommonData>.Instance.MatchedFloorInfos.Clear();
            base.OnProjectFileReLoadCompleted(result);
        }

        protected override void OnProjectFileLoadCompleted(ProjectFileActionResult result)
        {
            base.OnProjectFileLoadCompleted(result);
            // Checked after the base recomputes the step status; Valid needs every file Valid,
            // which here means the single Q file loaded.
            if (AsBuiltWizardStep.AsBuiltStepStatus == ActionStatus.Successful)
            {
                AsBuiltWizardStep.IsExpanded = false;
            }
        }

        protected override void OnProjectFileCloseCompleted(ProjectFileActionResult result)
        {
            // The cache is cleared before the entry is removed from the list.
            Singleton<AsBuiltCacheManager>.Instance.RemoveAllCache();
            base.OnProjectFileCloseCompleted(result);
        }


        #endregion Overridden Methods

    }
}
