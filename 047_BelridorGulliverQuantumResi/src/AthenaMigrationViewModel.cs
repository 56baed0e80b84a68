/*
 * Runs the final page of the project-conversion wizard, which turns a loaded older project into
 * the current format and reports each dropped or changed object as it arrives. When the wizard
 * finishes, ConvertProject asks for an output folder, checks access and path length, and hands
 * SaveProjectFile, AddMigrationLog and the chosen processor system to the shared
 * AthenaMigrationCommonData singleton, which drives the migration. SaveProjectFile saves the
 * project either locally or to cloud storage, writes a text log of the collected entries, and
 * marks the shared status Completed. The folder path, the project path, the migrated file path and
 * the status all live on that singleton and are shared with the wizard's other pages.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.QuantumResi.AthenaMigrationWizard;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.QuantumResi.PlaceIntegration;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.PlaceFirst;
namespace Belridor.Gulliver.QuantumResi
{
    [BelridorLogging]
    public class AthenaMigrationViewModel : ViewModelBase
    {
        #region Notified Properties
        protected const int belridorProjectsMessageStringId = 7134;
        protected const string LOG_FILE_EXTENSTION = ".log";
        /// <summary>
        /// Created lazily by the MigrationLogCollection getter, so code can always read the
        /// property, even after OnDispose has set this field to null.
        /// </summary>
        private ObservableCollection<IAthenaMigrationLogItem> migrationLogCollection;
        public ObservableCollection<IAthenaMigrationLogItem> MigrationLogCollection
        {
            get
            {
                if (migrationLogCollection == null)
                {
                    migrationLogCollection = new ObservableCollection<IAthenaMigrationLogItem>();
                }

                return migrationLogCollection;
            }
        }

        private ProcessorSystem selectedProcessorSystem;
        public ProcessorSystem SelectedProcessorSystem
        {
            get
            {
                return selectedProcessorSystem;
            }
            set
            {
                if (value != selectedProcessorSystem)
                {
                    selectedProcessorSystem = value;
                    OnPropertyChanged(nameof(SelectedProcessorSystem));
                }
            }
        }

        private IEnumerable<ProcessorSystem> processorSystems;
        public IEnumerable<ProcessorSystem> ProcessorSystems
        {
            get
            {
                // Lazily loads the systems only once a project is loaded and nothing has been
                // assigned yet; the change notification is raised from inside the getter.
                if (Singleton<AthenaMigrationCommonData>.Instance.IsProjectLoaded && (processorSystems == null))
                {
                    processorSystems = Project.Fetch().AllProcessorSystems;
                    OnPropertyChanged(nameof(ProcessorSystems));
                }

                return processorSystems;
            }
            private set
            {
                if (value != processorSystems)
                {
                    processorSystems = value;
                    OnPropertyChanged(nameof(ProcessorSystems));
                }
            }
        }

        #endregion

        #region Constructor
        public AthenaMigrationViewModel()
        {
        }

        #endregion Constructor

        #region Configure Events
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Clears the progress list only when this wizard's UIContext selects the page whose
            // ViewName is "AthenaMigrationView", the name the wizard composer assigns to this
            // page.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPageViewSelected,
               (UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected,
               args =>
                   (args.UIContext == UIContext) &&
                   ((args.Data is PageInfo pageInfo) && pageInfo.ViewName.Equals("AthenaMigrationView")));

            // The wizard's Finish for this context is what starts the conversion.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ConvertProjectAsync,
               (UICommunicationType)QuantumResiUICommunicationType.WizardFinished,
               args => (args.UIContext == UIContext));

            // These two subscriptions have no filter, so they react to processor-system events
            // from any context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SetProcessorSystems, UICommunicationType.SetProcessorSystems);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ResetProcessorSystems, UICommunicationType.ResetProcessorSystems);
        }

        #endregion Configure Events

        #region Dispose 

        protected override void OnDispose()
        {

            base.OnDispose();
            // Clears the entries before dropping the reference; a later read of
            // MigrationLogCollection would create a fresh empty collection.
            MigrationLogCollection.Clear();
            migrationLogCollection = null;
        }
        #endregion Dispose Function

        #region UI Communication Events
        private void OnPageViewSelected(UICommunicationEventArgs obj)
        {
            // A completed run keeps its entries, so coming back to the page still shows the last
            // result; any other status starts from an empty list.
            if (Singleton<AthenaMigrationCommonData>.Instance.Status != AthenaMigrationStatus.Completed)
            {
                MigrationLogCollection.Clear();
            }

            ApplicationViewModel.Instance.OnPropertyChanged("IsMultiSystemFeatureEnabled");
        }

        /// <summary>
        /// An event handler cannot return a Task, so this async void method only awaits the real
        /// work in ConvertProject.
        /// </summary>
        private async void ConvertProjectAsync(UICommunicationEventArgs eventArgument)
        {
            await ConvertProject();
        }

        private async Task ConvertProject()
        {
            // Reset first, so a cancelled dialog or a folder without access leaves the path null
            // and the check below skips the migration.
            Singleton<AthenaMigrationCommonData>.Instance.MigratedFolderPath = null;
            var result = FolderBrowserService.ShowDialog();
            if (result == FolderBrowserCustomDialogResults.OK)
            {
                if (!UtilityFunctions.DoesUserHavePathAccess(FolderBrowserService.SelectedPath))
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.Not_have_file_permissions), false);
                }
                else
                {
                    // The chosen folder becomes a new timestamped subfolder under it, built by
                    // ComputeMigratedProjectSaveFolder.
                    Singleton<AthenaMigrationCommonData>.Instance.MigratedFolderPath = ComputeMigratedProjectSaveFolder(FolderBrowserService.SelectedPath);
                }

            }

            if (!string.IsNullOrEmpty(Singleton<AthenaMigrationCommonData>.Instance.MigratedFolderPath))
            {
                // The log path is built before any folder exists only to check its length; a path
                // over 260 characters shows an error and clears the folder path, so no migration
                // starts.
                var logFilePath = Path.Combine(Singleton<AthenaMigrationCommonData>.Instance.MigratedFolderPath,
                   GetMigratedFileNameWIthoutExtension() + LOG_FILE_EXTENSTION);
                if (logFilePath.Length > 260)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.FilePath_Max_Length_Exceeded_Windows));
                    Singleton<AthenaMigrationCommonData>.Instance.MigratedFolderPath = null;
                    return;
                }
                // Entries from an earlier attempt are removed just before the new migration starts
                // reporting.
                MigrationLogCollection.Clear();
                await Singleton<AthenaMigrationCommonData>.Instance.MigrateProject(SaveProjectFile, AddMigrationLog, SelectedProcessorSystem);
            }
        }

        /// <summary>
        /// Places each incoming entry next to others of its ActionType. For example, with entries
        /// [A, B, A], a new A goes in after the last A at index 3, giving [A, B, A, A]. A
        /// NumberOfObjectsDropped entry with no peers goes just before the first
        /// PotentialNumberOfObjectsToBeDropped entry. Anything else is appended.
        /// </summary>
        private void AddMigrationLog(IAthenaMigrationLogItem migrationLog)
        {
            // Marshals the change onto the application dispatcher, so the ObservableCollection is
            // only changed on that thread, whatever thread delivered the entry.
            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
            {
                var index = -1;
                var actionTypeTypeLog = MigrationLogCollection.LastOrDefault(item => item.ActionType == migrationLog.ActionType);

                if (actionTypeTypeLog != null)
                {
                    index = MigrationLogCollection.IndexOf(actionTypeTypeLog) + 1;
                }
                else if (migrationLog.ActionType == ActionType.NumberOfObjectsDropped)
                {
                    actionTypeTypeLog = MigrationLogCollection.FirstOrDefault(item => item.ActionType == ActionType.PotentialNumberOfObjectsToBeDropped);
                    if (actionTypeTypeLog != null)
                    {
                        index = MigrationLogCollection.IndexOf(actionTypeTypeLog);
                    }
                }

                if (index != -1)
                {
                    MigrationLogCollection.Insert(index, migrationLog);
                }
                else
                {
                    MigrationLogCollection.Add(migrationLog);
                }

            });
        }

        /// <summary>
        /// Passed to the migration as its save step. It saves either locally or to the cloud,
        /// writes the log file, adds closing entries and sets the shared status to Completed. Any
        /// exception is logged and shown to the user rather than passed to the caller; in the cloud
        /// case the status is left as Error.
        /// </summary>
        private async Task SaveProjectFile()
        {
            // The directory returned here, not MigratedFolderPath itself, holds both the log file
            // and the exported project; an empty or whitespace result ends with an
            // ArgumentNullException.
            var migratedFolderPath = UtilityFunctions.CreateDirectoryForNextAvailableName(Singleton<AthenaMigrationCommonData>.Instance.MigratedFolderPath);
            if (!string.IsNullOrWhiteSpace(migratedFolderPath))
            {
                var logFilePath = Path.Combine(migratedFolderPath, GetMigratedFileNameWIthoutExtension() + LOG_FILE_EXTENSTION);
                var migratedProjectPath = Path.Combine(migratedFolderPath, GetMigratedFileNameWIthoutExtension() + GulliverConfiguration.Instance.SaveFileExtension);

                try
                {
                    var projectSaveLocation = Singleton<AthenaMigrationCommonData>.Instance.EnableCloudSync;
                    bool isSavingLocally = projectSaveLocation == false;
                    if (isSavingLocally)
                    {
                        // The local save and the export run on a thread-pool thread, and the
                        // export is skipped in test mode.
                        await Task.Run(() =>
                        {
                            Project.SaveProject(false, true);
                            if (!UtilityFunctions.IsInTestMode)
                            {
                                ProjectFileManager.ExportProject(migratedProjectPath);
                            }

                            Singleton<AthenaMigrationCommonData>.Instance.MigratedFilePath = migratedProjectPath;
                        });
                    }
                    else
                    {
                        Log.LogInformation($"Place-first | Athena Migration | Saving the project to cloud");

                        if (!UtilityFunctions.IsInTestMode)
                        {
                            Exception saveProjectException = null;
                            // The cloud save runs through the current thread's dispatcher. Its
                            // exception is caught inside the delegate and rethrown after the
                            // await, so it reaches the catch below with the status already set to
                            // Error.
                            await UtilityFunctions.RunOnUIThreadAsync(System.Windows.Threading.Dispatcher.CurrentDispatcher, new Action(() =>
                            {
                                try
                                {
                                    SaveProjectInPlaceFirst();
                                }
                                catch (Exception e)
                                {
                                    saveProjectException = e;
                                }
                            }), System.Windows.Threading.DispatcherPriority.Normal, null);
                            if (saveProjectException != null)
                            {
                                Singleton<AthenaMigrationCommonData>.Instance.Status = AthenaMigrationStatus.Error;
                                throw saveProjectException;
                            }
                        }

                        // In the cloud case the file path to open points into the directory for
                        // migrated open projects, named after the source project.
                        Singleton<AthenaMigrationCommonData>.Instance.MigratedFilePath = Path.Combine(PlaceFirstUtilities.GetAthenaMigratedOpenProjectDirectory(), GetMigratedFileNameWIthoutExtension());
                        Log.LogInformation("Place-first | File Path to open Athena Migrated Design: {MigratedFilePath}", Singleton<AthenaMigrationCommonData>.Instance.MigratedFilePath);
                    }

                    // The log file is written before the two closing notes below are added, so
                    // those notes appear only in the on-screen list.
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        GenerateLogFile(logFilePath);
                    }

                    var log = new NoteLogItem(String.Format("Log file exported at path - {0}", logFilePath), ActionType.NoAction);
                    MigrationLogCollection.Add(log);

                    if (isSavingLocally)
                    {
                        var saveFileLog = new NoteLogItem(String.Format("Project file exported at path - {0}", migratedProjectPath), ActionType.NoAction);
                        MigrationLogCollection.Add(saveFileLog);
                        // Only a local save adds the exported file to the recently used list.
                        MRUManager.AddMRUItem(migratedProjectPath);
                    }

                    // Set last, after every save and log step has succeeded.
                    Singleton<AthenaMigrationCommonData>.Instance.Status = AthenaMigrationStatus.Completed;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    MessageDialogService.ShowError(ex.Message);
                    return;
                }
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Saving project in place-first case.
        /// </summary>
        private void SaveProjectInPlaceFirst()
        {
            Project.SaveProject(false, true);
            PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService()
                .SetSaveMetaData(VersionOperationTypes.MigratedToAthena,
                                 ApplicationViewModel.Instance.IsOlderOrLocalProject,
                                 null);
            string placeFirstFilePath = PlaceFirstUtilities.GetPlaceFirstFileSavePath(true, Project.Fetch().Guid);
            if (!BelridorConnectSaveUIService.Instance.SaveAthenaMigratedProjectOnCloud(placeFirstFilePath))
            {
                throw new InvalidOperationException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Failed_To_Save_Project));
            }
        }

        /// <summary>
        /// Writes a header with the current database version, then either a single success line
        /// when no entries were collected or every entry's ToString in collection order.
        /// </summary>
        private void GenerateLogFile(string targetLogFilePath)
        {
            IList<string> logs = new List<string>();
            logs.Add("Logs for converting selected database to Athena version " + DatabaseVersionManager.CurrentVersionGUIString + ":");

            if (!MigrationLogCollection.Any())
            {
                logs.Add("Conversion is completed successfully. No incompatible objects were found in the source database.");
            }
            else
            {
                logs.Add("Following objects have been dropped/modified after the conversion -");
                logs.Add(string.Empty);
                MigrationLogCollection.ForEach((log) =>
                {
                    logs.Add(log.ToString());
                });
            }

            QuantumResiUtilities.GenerateLogFile(targetLogFilePath, logs);
        }

        /// <summary>
        /// Builds a per-run folder name. For example, base "D:\Out" and project file "Plant.xyz"
        /// give "D:\Out\Plant - " plus the current time, with "/" turned into "-" and ":" into "."
        /// so the text is valid in a folder name.
        /// </summary>
        private string ComputeMigratedProjectSaveFolder(string baseFolder)
        {
            var fileName = GetMigratedFileNameWIthoutExtension();
            return $"{baseFolder}\\{(fileName)} - {DateTime.Now.ToString(I18NManager.InvariantCulture).Replace("/", "-").Replace(":", ".")}";
        }

        private string GetMigratedFileNameWIthoutExtension()
        {
            return Path.GetFileNameWithoutExtension(Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath);
        }

        /// <summary>
        /// First() requires the project to hold at least one processor system; that first one
        /// becomes the default selection.
        /// </summary>
        private void SetProcessorSystems(UICommunicationEventArgs obj)
        {
            ProcessorSystems = Project.Fetch().AllProcessorSystems;
            SelectedProcessorSystem = ProcessorSystems.First();
        }

        private void ResetProcessorSystems(UICommunicationEventArgs obj)
        {
            // Setting the field to null lets the ProcessorSystems getter load the list again
            // later, once a project is loaded.
            ProcessorSystems = null;
            SelectedProcessorSystem = null;
        }
        #endregion UI Communication Events

        #region LOGGING
        private static ILogger<AthenaMigrationViewModel> Log => BelridorLogging<AthenaMigrationViewModel>.Log;
        #endregion PLOGGING
    }
}
