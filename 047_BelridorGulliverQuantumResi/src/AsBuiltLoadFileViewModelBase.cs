/*
 * Shared logic for a wizard step that loads project files: files come from the Open dialog or a
 * drag-and-drop, are filtered by extension, by paths already listed and by the subclass's file
 * limit, then added to ProjectFiles and handed to the AsBuiltMergeManager singleton to load. The
 * manager reports each load, reload or close back through an event, which updates the per-file
 * status and error text, and the step's overall status is recomputed from all files after each
 * change. Initialize must run first so the event and collection handlers are attached, and
 * OnDispose detaches the manager event. A delete asks the manager to close the file, and the entry
 * leaves the list only when that close is reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Subclasses supply the extension list, file limit, loader type, messages and the collection
    /// behind ProjectFiles; handlers are attached to that collection once, in Initialize.
    /// </summary>
    public abstract class AsBuiltLoadFileViewModelBase : AsBuiltWizardStepViewModelBase
    {
        /// <summary>
        /// Numeric string key that subclasses cast to I18NStringKey for the file-type description
        /// in the Open dialog filter.
        /// </summary>
        protected const int belridorProjectsMessage = 7134;
        /*Indicates if a file is being dragged over the load files UI*/
        private bool isFileDraggingOver;

        #region Abstract Properties
        protected abstract ProjectLoaderType ProjectLoaderType { get; }

        protected abstract int MaxAllowedFiles { get; }

        protected abstract bool CanShowDeleteWarning { get; }

        protected abstract string CannotOpenMoreFilesErrorMessage { get; }

        protected abstract List<string> SupportedExtensions { get; }
        /// <summary>
        /// Duplicate checks, the file limit and the step status are all computed from this
        /// collection.
        /// </summary>
        public abstract IndexedItemObservableCollection<ProjectFileDisplayInfo> ProjectFiles { get; }
        #endregion Abstract Properties

        #region Public Properties

        public System.Windows.Input.ICommand OpenFileCommand { get; private set; }
        public System.Windows.Input.ICommand DragOverFileCommand { get; private set; }
        public System.Windows.Input.ICommand DropFileCommand { get; private set; }
        public System.Windows.Input.ICommand DeleteFileCommand { get; private set; }
        public System.Windows.Input.ICommand DraggedOutCommand { get; private set; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// This is called on Next button is clicked.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Every step built on this class subscribes to the same manager event, so results for
            // other steps' files arrive here too and are filtered in OnProjectFileActionCompleted.
            Singleton<AsBuiltMergeManager>.Instance.OnProjectFileActionCompleted += new ProjectFileActionCompletedEventHandler(OnProjectFileActionCompleted);
            // Keeps bindings to CanAddMoreFiles current whenever files are added or removed.
            ProjectFiles.CollectionChanged += ProjectFiles_CollectionChanged;
        }
        #endregion Public Methods

        #region Protected/Private Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            OpenFileCommand = new DelegateCommand<object>(OnOpenFile);
            DragOverFileCommand = new DelegateCommand<object>(OnDragOverFile);
            DropFileCommand = new DelegateCommand<object>(OnDropFile);
            DeleteFileCommand = new DelegateCommand<object>(OnDeleteFile);
            DraggedOutCommand = new DelegateCommand<object>(OnDraggedOutFile);
        }

        protected override void OnDispose()
        {
            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in Initialize.
            Singleton<AsBuiltMergeManager>.Instance.OnProjectFileActionCompleted -= new ProjectFileActionCompletedEventHandler(OnProjectFileActionCompleted);
            base.OnDispose();
        }

        /// <summary>
        /// With MaxAllowedFiles 1 this turns false once one file is listed; an entry marked deleted
        /// still counts until its close completes and removes it.
        /// </summary>
        public bool CanAddMoreFiles => ProjectFiles.Count < MaxAllowedFiles;

        /// <summary>
        /// Indicates whether a file is being dragged over the Load files UI
        /// </summary>
        public bool IsFileDraggingOver
        {
            get
            {
                return isFileDraggingOver;
            }
            set
            {
                isFileDraggingOver = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Get filter for settings the OpenFileService filter
        /// </summary>
        /// <returns>Filter in the format {Description (*.ext1, *.ext2);*.ext1;*.ext2}</returns>
        protected abstract string GetFilterForOpenFileService();

        /// <summary>
        /// Checks the file extention
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>Boolean value if supported value is found</returns>
        public bool IsValidFileExtention(string fileName)
        {
            // The comparison ignores case, so "plan.LUTD" matches ".lutd".
            string upperFileExtension = Path.GetExtension(fileName).ToUpper();
            return SupportedExtensions.Any(ext => ext.Equals(upperFileExtension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// This is called when a file is being dragged over the common load file UI.
        /// The cursor is shown accordingly based on the file dragged/hovered.
        /// On valid file extension, shows move cursor else shows No cursor.
        /// </summary>
        /// <param name="obj">[0]- Sender object.
        /// [1]-Event Args</param>
        private void OnDragOverFile(object obj)
        {
            DragEventArgs eventArgs = GetDragEventArgs(obj);

            string[] files = GetFiles(eventArgs);

            DragDropEffects dragEffect = DragDropEffects.None;

            // One supported file in a mixed drag is enough to allow the drop; unsupported ones are
            // reported later by OpenProjectFile. files is null when the drag carries no file list.
            if (files != null && files.Any(f => IsValidFileExtention(f)))
            {
                dragEffect = DragDropEffects.Move;
                // The flag is only set here; a drop or a drag-out clears it.
                IsFileDraggingOver = true;
            }

            // Effects tells the drag source which cursor to show; None refuses the drop.
            eventArgs.Effects = dragEffect;
        }

        private void OnDropFile(object obj)
        {
            DragEventArgs eventArgs = GetDragEventArgs(obj);

            string[] files = GetFiles(eventArgs);

            // Dropped files go through the same checks as files picked in the dialog.
            OpenProjectFile(files);
            IsFileDraggingOver = false;
        }

        private void OnDraggedOutFile(object obj)
        {
            IsFileDraggingOver = false;
        }

        /// <summary>
        /// This is called on clicking Load File.
        /// </summary>
        /// <param name="obj">Not used</param>
        private void OnOpenFile(object obj)
        {
            OpenFileService.Filter = GetFilterForOpenFileService();
            // The previous MultiSelect value is put back after the dialog, so this step's setting
            // does not carry over to later dialogs.
            bool original = OpenFileService.MultiSelect;//True for PLX wireless and False for other
            // Single-file steps leave MultiSelect as it was instead of forcing it off.
            if (MaxAllowedFiles > 1)
            {
                OpenFileService.MultiSelect = true;
            }
            // ShowDialog returns a nullable bool, so only an explicit true counts as a confirmed
            // selection.
            if (OpenFileService.ShowDialog() == true)
            {
                OpenProjectFile(OpenFileService.FileNames);
            }
            OpenFileService.MultiSelect = original;
        }

        /// <summary>
        /// This is called on clicking Delete File.
        /// </summary>
        /// <param name="obj">A ProjectFileDisplayInfo</param>
        private void OnDeleteFile(object obj)
        {
            DeleteProjectFile(obj);
        }

        protected virtual bool DeleteProjectFile(object obj)
        {
            var deleteHappened = false;
            ProjectFileDisplayInfo projectFile = obj as ProjectFileDisplayInfo;
            // Reference comparison: only an entry actually held in ProjectFiles can be deleted.
            if (projectFile != null && ProjectFiles.Any(f => f == projectFile))
            {
                CustomDialogResults result = CustomDialogResults.None;
                // Confirmation is asked only for a file that loaded successfully and when
                // CanShowDeleteWarning allows it; otherwise result stays None and the delete goes
                // ahead without asking.
                if (projectFile.FileLoadActionStatus == ActionStatus.Successful && CanShowDeleteWarning)
                {
                    // The prompt text is formatted with the file's SortOrder, and Cancel is the
                    // prominent button.
                    result = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDeleteCancel(ViewModelBase.languageManager.GetString(I18NStringKey._9954, projectFile.SortOrder), CustomDialogProminentButton.Cancel);
                }
                if (result == CustomDialogResults.Delete || result == CustomDialogResults.None)
                {
                    // The entry stays in ProjectFiles, marked deleted with status InProgress,
                    // which holds the step at InProgress until the manager reports the close and
                    // OnProjectFileCloseCompleted removes it.
                    Singleton<AsBuiltMergeManager>.Instance.CloseProjectFile(projectFile.FilePath);
                    deleteHappened = true;
                    projectFile.IsDeleted = true;
                    projectFile.FileLoadActionStatus = ActionStatus.InProgress;
                    UpdateWizardStepActionStatus();
                }
            }
            return deleteHappened;
        }

        /// <summary>
        /// Open project file(s).
        /// </summary>
        /// <param name="files">File names to open</param>
        protected virtual void OpenProjectFile(string[] files)
        {
            // Deferred query: ProjectFiles is checked again as each element is pulled in the loop,
            // so a path repeated within files is added once. Example: files {a.q, a.q} with an
            // empty list yields a.q, then after it is added the second a.q is skipped.
            IEnumerable<string> validFilesToBeLoaded = files.Where(file => IsValidFileExtention(file) && ProjectFiles.All(f => f.FilePath != file));

            // These flags are taken from the whole input before anything is added, so they
            // describe what the user picked, not what ended up loaded.
            bool showFileAlreadyOpenMessage = files.Any(file => ProjectFiles.Any(project => file == project.FilePath));
            bool showInvalidFileMessage = files.Any(file => !IsValidFileExtention(file));
            int totalFileCount = validFilesToBeLoaded.Count() + ProjectFiles.Count;

            // Example: MaxAllowedFiles 1, one file already listed and one new valid file dropped
            // give 1 + 1 = 2 > 1, so the limit message is shown and the loop adds nothing because
            // CanAddMoreFiles is false.
            bool showMaxAllowedFilesError = totalFileCount > MaxAllowedFiles;
            
            foreach (var filePath in validFilesToBeLoaded)
            {
                // When the total goes over the limit, files are still added in order until
                // CanAddMoreFiles turns false, and the rest are skipped.
                if (CanAddMoreFiles && ProjectFiles.All(f => f.FilePath != filePath))
                {
                    ProjectFileDisplayInfo fileDisplayInfo = new ProjectFileDisplayInfo(filePath);
                    // The entry must be listed before loading starts so
                    // OnProjectFileActionCompleted can match the manager's result to it by path.
                    ProjectFiles.Add(fileDisplayInfo);
                    fileDisplayInfo.FileLoadActionStatus = ActionStatus.InProgress;
                    // Any new load puts the whole step back to InProgress until results come in.
                    AsBuiltWizardStep.AsBuiltStepStatus = ActionStatus.InProgress;
                    Singleton<AsBuiltMergeManager>.Instance.LoadProjectFile(filePath, ProjectLoaderType);
                }
            }

            ShowErrorMessageIfRequired(showFileAlreadyOpenMessage, showInvalidFileMessage, showMaxAllowedFilesError);
        }

        private void ShowErrorMessageIfRequired(bool showFileAlreadyOpenMessage, bool showInvalidFileMessage, bool showMaxAllowedFilesError)
        {
            string fileLoadErrorMessage = null;

            // Any two problems together give one combined message; a single problem gets its own
            // text. Example: one unsupported file plus one already listed gives the combined text.
            if ((showInvalidFileMessage && showFileAlreadyOpenMessage)
                || (showFileAlreadyOpenMessage && showMaxAllowedFilesError)
                || (showMaxAllowedFilesError && showInvalidFileMessage))
            {
                fileLoadErrorMessage = languageManager.GetString(I18NStringKey._9990);
            }
            else if (showInvalidFileMessage)
            {
                // The supported extensions are listed in the message, for example ".lutd, .lutx".
                string SupportedQExtValues = String.Join(", ", SupportedExtensions);
                fileLoadErrorMessage = languageManager.GetString(I18NStringKey._9994, SupportedQExtValues);
            }
            else if (showFileAlreadyOpenMessage)
            {
                fileLoadErrorMessage = languageManager.GetString(I18NStringKey._9993);
            }
            else if (showMaxAllowedFilesError)
            {
                fileLoadErrorMessage = CannotOpenMoreFilesErrorMessage;
            }

            // Nothing is shown when all three flags are false.
            if (fileLoadErrorMessage != null)
            {
                MessageDialogService.ShowDialogBoxOnActiveWindow(fileLoadErrorMessage, VisualIdManager.GetManager().GetString(I18NStringKey._3984), CustomDialogButtons.OK, CustomDialogIcons.Warning);
            }
        }

        private void OnProjectFileActionCompleted(ProjectFileActionResult result)
        {
            // Results for paths not in this step's list are ignored, so the handlers below can
            // look the entry up again and expect to find it.
            var projectFile = ProjectFiles.FirstOrDefault(file => file.FilePath == result.ProjectFileName);
            if (projectFile != null)
            {
                switch (result.ProjectFileActionType)
                {
                    case ProjectFileActionType.LoadFile:
                        OnProjectFileLoadCompleted(result);
                        break;
                    case ProjectFileActionType.ReloadFile:
                        OnProjectFileReLoadCompleted(result);
                        break;
                    case ProjectFileActionType.CloseFile:
                        OnProjectFileCloseCompleted(result);
                        break;
                }
            }
        }

        protected virtual void OnProjectFileLoadCompleted(ProjectFileActionResult result)
        {
            ProjectFileDisplayInfo projectFile = ProjectFiles.FirstOrDefault(file => file.FilePath == result.ProjectFileName);
            // The manager's status is copied as is; the step status is recomputed after the error
            // text is set.
            projectFile.FileLoadActionStatus = result.Status;
            if (result.Status == ActionStatus.Failed)
            {
                // I/O failures get a fixed localized text instead of the exception's message;
                // other errors show the manager's message.
                if (result.Exception is IOException)
                {
                    projectFile.Error = languageManager.GetString(I18NStringKey._10036);
                }
                else
                {
                    projectFile.Error = result.Message;
                }
            }
            UpdateWizardStepActionStatus();
        }

        protected virtual void OnProjectFileCloseCompleted(ProjectFileActionResult result)
        {
            ProjectFileDisplayInfo projectFile = ProjectFiles.FirstOrDefault(file => file.FilePath == result.ProjectFileName);
            // Only here does a deleted entry actually leave the list, which also raises
            // CollectionChanged and refreshes CanAddMoreFiles.
            ProjectFiles.Remove(projectFile);
            UpdateWizardStepActionStatus();
        }

        protected virtual void OnProjectFileReLoadCompleted(ProjectFileActionResult result)
        {
            // By default a reload is reported like a load; the Q-file step clears caches first.
            OnProjectFileLoadCompleted(result);
        }

        private void ProjectFiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChangedEvent(nameof(CanAddMoreFiles));
        }

        protected virtual ActionStatus UpdateWizardStepActionStatus()
        {
            // Priority is InProgress, then Failed, then Successful, and an empty list gives None.
            // Example: statuses {Successful, Failed} give Failed, while {Successful, InProgress, Failed} give
            // InProgress.
            ActionStatus qStepStatus = ActionStatus.None;
            if (ProjectFiles.Any(file => file.FileLoadActionStatus == ActionStatus.InProgress))
            {
                qStepStatus = ActionStatus.InProgress;
            }
            else if (ProjectFiles.Any(file => file.FileLoadActionStatus == ActionStatus.Failed))
            {
                qStepStatus = ActionStatus.Failed;
            }
            else if (ProjectFiles.Any(file => file.FileLoadActionStatus == ActionStatus.Successful))
            {
                qStepStatus = ActionStatus.Successful;
            }

            AsBuiltWizardStep.AsBuiltStepStatus = qStepStatus;

            return qStepStatus;
        }

        protected DragEventArgs GetDragEventArgs(object obj)
        {
            // The command parameter is an array of sender and event args; only the args at index 1
            // are used.
            return ((obj as object[])[1] as DragEventArgs);
        }

        protected string[] GetFiles(DragEventArgs dragArgs)
        {
            // FileDrop data is an array of full file paths.
            return ((string[])dragArgs.Data.GetData(DataFormats.FileDrop));
        }
        #endregion Protected/Private Methods
    }
}
