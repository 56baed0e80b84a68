/*
 * Holds the shared state for moving an older lighting project into the newer system type and
 * drives the whole process from one instance. LoadProjectFile resets the application, then opens
 * and converts the chosen file on a background thread under a static lock. ValidateDatabase then
 * decides whether the project can migrate, reports each finding through the caller's message
 * delegate and records the outcome in Status. Only a Valid result builds the pipeline that
 * MigrateProject later fills with filtered steps, runs, and follows with cloud-sync settings and
 * an optional save. A shared CancellationTokenSource lets CancelProcess stop either phase, and
 * OnCleanUp releases the pipeline, the recovery handle and the path.
 */
using Belridor.Gulliver.CoreInfrastructure;
using JetBrains.Annotations;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.AthenaMigration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The Common data model used for placefirst intigration to migrate from Athena to quantum
    /// </summary>
    [BelridorLogging]
    public class AthenaMigrationCommonData : Singleton<AthenaMigrationCommonData>, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ProjectFilePath; it starts empty and OnCleanUp sets it back to empty
        /// through the property.
        /// </summary>
        private string projectFilePath = string.Empty;
        /// <summary>
        /// Current phase of load, validation or migration; ValidateDatabase relies on it still
        /// being Validating after its checks to conclude that none of them failed.
        /// </summary>
        private AthenaMigrationStatus status;
        /// <summary>
        /// Holds the disable handle
        /// </summary>
        private DisposableHandle? projectRecoveryDisableHandle;
        /// <summary>
        /// Holds the cancellation token source
        /// </summary>
        private CancellationTokenSource? cancellationTokenSource;
        /// <summary>
        /// Holds the athena migration pipeline
        /// </summary>
        private AthenaMigrationPipeline? pipeline;
        /// <summary>
        /// The lock object for restore data job.
        /// </summary>
        private static readonly object lockObject = new();
        /// <summary>
        /// Holds the selected connect place
        /// </summary>
        private string selectedBelridorConnectPlace = string.Empty;
        /// <summary>
        /// Holds when user select CloudSync option
        /// </summary>
        private bool? enableCloudSync;
        /// <summary>
        /// To enable sending data from place API
        /// </summary>
        private bool? enableUsageTrackingFromPlaceAPI;    
        /// <summary>
        /// Flag to check if place-first screen has triggered the migration
        /// </summary>
        private bool isMigrationRequestFromPlaceFirstScreen;
        /// <summary>
        /// Holds whether we have to drop the Unassigned Athena Devices or not
        /// </summary>
        private bool dropUnassignedAthenaDevices = true;
        /// <summary>
        /// Holds whether we have to drop the Empty Areas or not
        /// </summary>
        private bool dropEmptyArea = true;
		/// <summary>
        /// Holds System append post for project name
        /// </summary>
        internal const string SystemNamePostFix = " System";

        /// <summary>
        /// Intializes a new instance of the <see cref="AthenaMigrationCommonData"/> class.
        /// </summary>
        private AthenaMigrationCommonData()
            => (EnableCloudSync, EnableUsageTrackingFromPlaceAPI) = (GetDefaultPreferenceValue(PreferenceInfoType.IsCloudSyncEnabled), GetDefaultPreferenceValue(PreferenceInfoType.IsUsageTrackingEnabled));

        #region Public Properties

        /// <summary>
        /// ProjectFilePath property for binding value.
        /// </summary>
        public string ProjectFilePath
        {
            get => projectFilePath;
            set
            {
                // Only a real change resets state, so assigning the same path again keeps the
                // loaded flag and the chosen drop options.
                if (projectFilePath != value)
                {
                    projectFilePath = value;

                    // The reset runs before the change notification, so listeners reacting to
                    // ProjectFilePath already see Status None, both drop options back on and the
                    // migrated paths cleared.
                    OnProjectFilePathChanged();

                    OnPropertyChanged(nameof(ProjectFilePath));
                }
            }
        }

        /// <summary>
        /// Status property for binding value.
        /// </summary>
        public AthenaMigrationStatus Status
        {
            get => status;
            set
            {
                // Equal values raise no PropertyChanged, so bound views are notified only on
                // actual transitions.
                if (status != value)
                {
                    status = value;

                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// DropUnassignedAthenaDevices property binding.
        /// </summary>
        public bool DropUnassignedAthenaDevices
        {
            // Read by IncludeInPipeline: while this is true, the step that handles unassigned
            // Athena products joins the migration pipeline.
            get => dropUnassignedAthenaDevices;
            set
            {
                if (dropUnassignedAthenaDevices != value)
                {
                    dropUnassignedAthenaDevices = value;

                    OnPropertyChanged(nameof(DropUnassignedAthenaDevices));
                }
            }
        }

        /// <summary>
        /// DropEmptyArea property binding.
        /// </summary>
        public bool DropEmptyArea
        {
            // Read by IncludeInPipeline: while this is true, the empty-area step joins the
            // migration pipeline.
            get => dropEmptyArea;
            set
            {
                if (dropEmptyArea != value)
                {
                    dropEmptyArea = value;

                    OnPropertyChanged(nameof(DropEmptyArea));
                }
            }
        }

        /// <summary>
        /// Property to determine if place-first has opened the project
        /// </summary>
        public bool IsProjectLoaded { get; set; }

        /// <summary>
        /// Holds the migrated folder path
        /// </summary>
        public string? MigratedFolderPath { get; set; }

        /// <summary>
        /// Holds the migrated file path
        /// </summary>
        public string? MigratedFilePath { get; set; }

        /// <summary>
        /// Property to determine when user select the CloudSync option.
        /// </summary>
        public bool? EnableCloudSync
        {
            get => enableCloudSync;
            set
            {
                if (enableCloudSync != value)
                {
                    enableCloudSync = value;
                    // Any change to the cloud-sync choice also overwrites the usage-tracking
                    // choice with the same value, so usage tracking must be set after cloud sync
                    // if it is to differ. The constructor assigns both through a tuple in that
                    // order, so usage tracking ends with its own preference default.
                    EnableUsageTrackingFromPlaceAPI = value;
                    OnPropertyChanged(nameof(EnableCloudSync));
                }
            }
        }

        /// <summary>
        /// Property to determine when user select the EnableUsageTrackingFromPlaceAPI option.
        /// </summary>
        public bool? EnableUsageTrackingFromPlaceAPI
        {
            get => enableUsageTrackingFromPlaceAPI;
            set
            {
                if (enableUsageTrackingFromPlaceAPI != value)
                {
                    // MigrateProject copies this value onto the project next to EnableCloudSync.
                    enableUsageTrackingFromPlaceAPI = value;
                    OnPropertyChanged(nameof(EnableUsageTrackingFromPlaceAPI));
                }
            }
        }

        /// <summary>
        /// Property to determine whether place-first has sent migration request
        /// </summary>
        public bool IsMigrationRequestFromPlaceFirstScreen
        {
            get => isMigrationRequestFromPlaceFirstScreen;
            set
            {
                if (isMigrationRequestFromPlaceFirstScreen != value)
                {
                    isMigrationRequestFromPlaceFirstScreen = value;

                    OnPropertyChanged(nameof(IsMigrationRequestFromPlaceFirstScreen));
                }
            }
        }     
        
        /// <summary>
        /// SelectedBelridorConnectPlace property binding.
        /// </summary>
        public string SelectedBelridorConnectPlace
        {
            get => selectedBelridorConnectPlace;
            set
            {
                if (selectedBelridorConnectPlace != value)
                {
                    selectedBelridorConnectPlace = value;

                    OnPropertyChanged(nameof(SelectedBelridorConnectPlace));
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// To Load the project file.
        /// </summary>
        /// <param name="messageLogging">The <see cref="Action{ValidationMessage}"/> delegate.</param>
        public void LoadProjectFile(Action<ValidationMessage> messageLogging)
        {
            // Status is set on the calling thread before any work starts, so the UI shows
            // Importing at once.
            Status = AthenaMigrationStatus.Importing;

            // A fresh source is made for each load; CancelProcess cancels this one until
            // MigrateProject replaces it.
            cancellationTokenSource = new CancellationTokenSource();

            // on process start should be page level
            ResetProcessorSystems();

            // Open the .dpw project in the open thread
            UtilityFunctions.RunOnBackgroundThread(() =>
            {
                // The static lock keeps two loads from resetting the application and opening files
                // at the same time; validation also runs inside it, so a second load waits until
                // the first has finished validating.
                lock (lockObject)
                {
                    try
                    {
                        // Reset GulliverConfiguration and open the project
                        GulliverConfiguration.Instance.ResetApplication(ProductType.Quantum);

                        // Set NameOnFeatureFlagServerAttribute for current product
                        var currentProductName = NameOnFeatureFlagServerAttribute.GetName(GulliverConfiguration.Instance.ProductType);
                        // The product name is taken from the product type current after the reset
                        // above, so the feature-flag service is updated before the file is opened.
                        FeatureFlagServiceFactory.GetService().SetProperty(SystemPropertyType.Product, currentProductName);
                        Log.LogInformation("FeatureFlag property update- Product: {ProductName}", currentProductName);

                        // Every failure from opening or converting reaches the catch below as an
                        // exception, because OpenProject turns failing results into throws.
                        OpenProject(cancellationTokenSource.Token);

                        // Recovery-file creation is switched off and blocked only when the open
                        // was not cancelled; the handle is kept so a later failure or OnCleanUp
                        // can dispose it and lift the block.
                        if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
                        {
                            // Set the RecoveryFileCreation to Not Required
                            ProjectStatusFlags.GetInstance.SetRecoveryNotNeeded();

                            // Holds Disable handle for EstimateData
                            projectRecoveryDisableHandle?.Dispose();
                            projectRecoveryDisableHandle = ProjectStatusFlags.GetInstance.DisableBlock();
                        }
                        else
                        {
                            // A cancelled open returns Status to None without posting any message.
                            Status = AthenaMigrationStatus.None;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Lifts any recovery block held through the stored handle; a null handle
                        // is skipped.
                        projectRecoveryDisableHandle?.Dispose();

                        Log.LogError(ex);

                        // CheckAndProceed sets InValid when the file's product type differs from
                        // the configured one; that case gets a fixed version-mismatch message and
                        // keeps Status InValid instead of Error.
                        if (Status == AthenaMigrationStatus.InValid)
                        {
                            messageLogging(new ValidationMessage(
                                VisualIdManager.GetManager().GetString(I18NStringKey.Project_OpenError),
                                VisualIdManager.GetManager().GetString(I18NStringKey.Project_NotAsperCodeVersion),
                                true));
                        }
                        else
                        {
                            var ExceptionString = ex.Message;
                            // The exception text is shown when it has any; blank or
                            // whitespace-only text falls back to a generic localized error.
                            if (string.IsNullOrWhiteSpace(ExceptionString))
                            {
                                ExceptionString = VisualIdManager.GetManager().GetString(I18NStringKey.Project_OtherError);
                            }

                            messageLogging(new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.Common_Error),
                            ExceptionString,
                            true));

                            // Every failure other than the product-type mismatch ends the load as
                            // Error.
                            Status = AthenaMigrationStatus.Error;
                        }
                    }

                    // Validation runs only after an uncancelled open whose status is not an error
                    // status, and still under the lock.
                    if (cancellationTokenSource != null &&
                        !cancellationTokenSource.IsCancellationRequested &&
                        !Status.IsErrorStatus())
                    {
                        ValidateDatabase(messageLogging);
                    }
                }
            });
        }

        /// <summary>
        /// Triggers the migration pipeline to migrate project.
        /// </summary>
        /// <param name="saveProjectFile">The <see cref="Func{Task{bool}}"/> delegate.</param>
        /// <param name="migrationLogger">The <see cref="Action{IAthenaMigrationLogItem}"/> delegate.</param>
        /// <param name="processorSystem">The <see cref="ProcessorSystem"/>.</param>
        /// <returns>Async task.</returns>
        public async Task MigrateProject(Func<Task>? saveProjectFile,
            Action<IAthenaMigrationLogItem>? migrationLogger,
            ProcessorSystem? processorSystem)
        {
            // Set on the caller's thread before any await, so the UI switches to Migrating
            // immediately.
            Status = AthenaMigrationStatus.Migrating;

            // The place-first system name depends on the system count: with several systems the
            // passed system's name is used, so processorSystem must be non-null then. With one
            // system, the project name plus " System" goes through Truncate with a limit of 50 and
            // is trimmed, so project "Lake House" gives "Lake House System".
            var project = Project.Fetch();

            // For all future System QId setup operations, setting place-first system name property
            project.PlaceFirstSystemName = project.AllProcessorSystems.Count > 1 ? processorSystem!.Name :
                                           StringUtilities.Truncate($"{project.Name}{SystemNamePostFix}", 50).Trim();

            // One parameter object, holding the project and the chosen system, serves both step
            // discovery and execution.
            MigrationStepParameter migrationStepParameter = new(project, processorSystem);

            // Add All the available steps to the pipeline.
            pipeline?.GetAvailableSteps(migrationStepParameter).ForEach(step =>
            {
                // Steps come from the pipeline that ValidateDatabase built and are filtered by the
                // drop options; with DropEmptyArea false, the empty-area step is left out and all
                // others are added. With no pipeline, nothing is added and nothing runs, but the
                // project settings below are still written.
                if (IncludeInPipeline(step))
                {
                    // Adds to the same pipeline the steps were read from; the null check before
                    // ForEach already ensures it is set here.
                    this.pipeline.Add(step);
                }
            });

            // A new source is made for this run, replacing the one from loading; ExceptionHandler
            // and CancelProcess both act on this one.
            cancellationTokenSource = new CancellationTokenSource();

            if (pipeline is not null)
            {
                // ExecuteAsync is started through Task.Run and awaited, so the settings below are
                // applied only after the pipeline finishes or stops; step failures are routed to
                // ExceptionHandler.
                await Task.Run(() => pipeline.ExecuteAsync(migrationStepParameter, ExceptionHandler, null, migrationLogger, cancellationTokenSource));
            }

            // Reset ccx network credentials after migration
            project.ResetCCXNetworkCredentials();
            // Network credentials are reset and both cloud choices are copied onto the project
            // even when the run was cancelled; only the save depends on cancellation.
            project.EnableCloudSync = EnableCloudSync;
            // For Athena, this usage tracking feature is in addition to cloud sync option.
            project.EnableUsageTrackingFromPlaceAPI = EnableUsageTrackingFromPlaceAPI;
            // Save project only if the migration is not cancelled and migration saving is required
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested && saveProjectFile != null)
            {
                // Saving needs an uncancelled run and a save delegate, so passing null runs the
                // migration without saving; Status is not changed again after the save.
                Status = AthenaMigrationStatus.Saving;
                await saveProjectFile();
            }
        }

        /// <summary>
        /// Cancels the validation or migration process.
        /// </summary>
        public void CancelProcess()
        {
            // Does nothing before the first load; otherwise it cancels whichever source the latest
            // load or migration created.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// The property changed event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property changed event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        [NotifyPropertyChangedInvocator]
        internal void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Clean the data
        /// </summary>
        protected override void OnCleanUp()
        {
            // cancellationTokenSource
            cancellationTokenSource = null;

            // project disable handle
            projectRecoveryDisableHandle?.Dispose();

            // The pipeline is disposed and cleared, so the next validation builds a new one.
            CleanPipeline();

            // Clean the common data..
            ProjectFilePath = string.Empty;

            // Clearing the path above runs OnProjectFilePathChanged only if a path was set; Status
            // is set to None here as well, so it is reset in both cases.
            Status = AthenaMigrationStatus.None;

            // Base cleanup runs last, after this instance's own state is cleared.
            base.OnCleanUp();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clears all the values being set on ProjectFilePath
        /// </summary>
        private void OnProjectFilePathChanged()
        {
            // Resets everything tied to the previous file: the loaded flag, the status, both drop
            // options back to true, and the migrated output paths.
            IsProjectLoaded = false;
            Status = AthenaMigrationStatus.None;
            DropUnassignedAthenaDevices = true;
            DropEmptyArea = true;
            MigratedFilePath = null;
            MigratedFolderPath = null;
        }

        /// <summary>
        /// Opens the project 
        /// </summary>
        private void OpenProject(CancellationToken cancellationToken)
        {
            // The file name is passed alongside the full path; CheckAndProceed is the callback
            // that does the actual open, and openAsNew is always true here.
            var fileName = Path.GetFileName(ProjectFilePath);

            var projectConversionResult = ProjectTypeConversionManager.OpenFile(projectFilePath,
                                                                                fileName,
                                                                                openAsNew: true,
                                                                                CheckAndProceed,
                                                                                CloseProject: null,
                                                                                loadToken: cancellationToken);

            // Copy paste feature flow has changed. Getting exception handled in open thread instead of async.
            // Exception should come into catch block to show error.
            if (projectConversionResult.exception != null)
            {
                // Each failing outcome becomes an exception so LoadProjectFile's catch can show
                // it; an exception carried in the result is rethrown as it is.
                throw projectConversionResult.exception;
            }

            // Copy paste feature flow has changed. Getting exception handled in open thread instead of async.
            // Exception should come into method to show error.
            if (projectConversionResult.status == ProjectConversionStatus.Error)
            {
                // An Error status becomes an exception with the result's message; a product-type
                // mismatch from CheckAndProceed sets no message, and the catch relies on Status
                // InValid instead.
                throw new Exception(projectConversionResult.errorMessage);
            }

            if (projectConversionResult.status == ProjectConversionStatus.CannotConvert)
            {
                // A database newer than the application is reported with its own localized
                // message.
                throw new Exception(VisualIdManager.GetManager().GetString(I18NStringKey.Common_DBSchemaVersionNewerThanApplicationVersion));
            }
        }

        /// <summary>
        /// Checks the project type and triggers open
        /// </summary>
        /// <returns>Result of project conversion.</returns>
        private ProjectConversionResult CheckAndProceed(string filePath, string fileName, bool openAsNew, CancellationToken cancellationToken)
        {
            // Starts from the default result, which is returned unchanged when cancellation was
            // requested.
            ProjectConversionResult projectConversionResult = default;

            var projectFileProductType = Project.GetCurrentDBproductType();
            // The product type stored in the file must match the configured product type as it
            // stands after LoadProjectFile's reset; a mismatch marks the result Error and Status
            // InValid without opening the file.
            if (GulliverConfiguration.Instance.ProductType != projectFileProductType)
            {
                projectConversionResult.status = ProjectConversionStatus.Error;
                Status = AthenaMigrationStatus.InValid;
            }
            else if (cancellationTokenSource != null && !cancellationToken.IsCancellationRequested)
            {
                // Opens the file, and OnStartConversion reports Converting to the UI if a
                // conversion begins.
                projectConversionResult = ProjectTypeConversionManager.ProceedWithOpen(filePath, null, OnStartConversion, null, null, cancellationToken, null);
            }

            return projectConversionResult;
        }

        /// <summary>
        /// To update the status on UI when conversion starts.
        /// </summary>
        /// <param name="oldVersion">The old version string.</param>
        /// <param name="newVersion">The new version string.</param>
        private void OnStartConversion(string? oldVersion = null, string? newVersion = null) => UpdateStatusOnUI(AthenaMigrationStatus.Converting);

        /// <summary>
        /// To get the preference default value.
        /// </summary>
        /// <param name="preferenceInfoType">The The <see cref="PreferenceInfoType"/> enum.</param>
        /// <returns>Boolean value.</returns>
        private bool? GetDefaultPreferenceValue(PreferenceInfoType preferenceInfoType)
        {
            var value = Singleton<PreferenceManager>.Instance.GetPreferenceDefaultValue(preferenceInfoType);
            // Null or empty default text gives null, meaning no choice; any other text goes to
            // Convert.ToBoolean, so "True" or "false" parse and any other text throws
            // FormatException.
            return !string.IsNullOrEmpty(value) ? Convert.ToBoolean(value) : null;
        }

        /// <summary>
        /// To validate the database.
        /// </summary>
        /// <param name="messageLogging">The <see cref="Action{ValidationMessage}"/> delegate.</param>
        private void ValidateDatabase(Action<ValidationMessage> messageLogging)
        {
            // This runs on the background thread inside the lock, so the status shown to the UI
            // goes through the dispatcher.
            UpdateStatusOnUI(AthenaMigrationStatus.Validating);

            var project = Project.Instance;
            var processorSystems = project.AllProcessorSystems;
            var rootArea = project.GetRootArea();
            // Where is deferred, so these queries walk the area tree again each time Any or Count
            // is called on them.
            var athenaProcessors = rootArea.GetAllProcessors().Where(proc => proc.EnclosureType.IsAthenaProcessor());
            var athenaTouchScreenDevices = rootArea.GetAllControlStationDevices().Where(device => device.IsTouchScreenDevice);

            // With the multi-system feature on and any Athena processor or touch-screen device
            // present, the assignment and cross-system checks apply; otherwise the single-system
            // checks run, including for projects with no Athena hardware at all.
            if (ApplicationViewModel.Instance.IsMultiSystemFeatureEnabled &&
                (athenaProcessors.Any() || athenaTouchScreenDevices.Any()))
            {
                // Checking if any processor is unassigned
                if (athenaProcessors.Any(proc => proc.ProcessorSystemAssignedTo == null))
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaUnassignedProcessors),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaUnassignedResolutionMsg),
                            true));

                    // The checks in this branch do not stop each other: several can fail, each
                    // logs its own message, and Status keeps the last failure set. For example, an
                    // unassigned processor plus a cross connection ends as CrossConnection.
                    Status = AthenaMigrationStatus.UnAssignedProcessor;
                }

                // Checking if any athena device is not assigned to a system
                if (athenaTouchScreenDevices.Any(device => device.ProcessorSystemAssignedTo is null))
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.CantMigrate_Unassigned_TouchScreenDevice_Header),
                            VisualIdManager.GetManager().GetString(I18NStringKey.CantMigrate_Unassigned_TouchScreenDevice_Description),
                            true));

                    Status = AthenaMigrationStatus.UnAssignedTouchScreenDevice;
                }

                // Evaluate cross system for all projects
                var crossConnectionEvaluator = Singleton<ServiceLocator>.Instance.Get<ICrossConnectionEvaluator>();
                // Device-level evaluation fills DomainObjectsWithAuditErrors, which is read right
                // after.
                crossConnectionEvaluator.Evaluate(CrossSystemEvaluationType.Device);

                if (crossConnectionEvaluator.DomainObjectsWithAuditErrors.Any())
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaMigration_CrossConnection_Title),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaMigration_CrossConnection_Description),
                            true));

                    Status = AthenaMigrationStatus.CrossConnection;
                }
            }
            else
            {
                // Read before the checks; First throws InvalidOperationException when the project
                // has no processor systems.
                var maximumProcessorsAllowed = processorSystems.First().MaximumProcessorsAllowed;

                // Unlike the other branch, these checks are exclusive: only the first failing one
                // reports and sets Status.
                if (!athenaProcessors.Any())
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaNoActiveProcessor),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaMigrationNonAthenaProject),
                            true));

                    Status = AthenaMigrationStatus.NonAthenaSystem;
                }
                else if (processorSystems.Count > 1)
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenMigration_MultipleProcSystem_Title),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenMigration_MultipleProcSystem_Description),
                            true));

                    Status = AthenaMigrationStatus.MultipleProcessorSystem;
                }
                else if (athenaProcessors.Count() > maximumProcessorsAllowed)
                {
                    // Too many processors is also reported as NonAthenaSystem, with the allowed
                    // maximum inserted into the message; for example, a limit of 10 with 12 Athena
                    // processors fails here.
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaLightYears),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaProcessorCountError, maximumProcessorsAllowed),
                            true));

                    Status = AthenaMigrationStatus.NonAthenaSystem;
                }
            }

            // Any failed check above has replaced Validating, so only a project that passed every
            // check reaches the pipeline setup.
            if (Status == AthenaMigrationStatus.Validating)
            {
                messageLogging(
                    new ValidationMessage(
                        VisualIdManager.GetManager().GetString(I18NStringKey.AthenaProjectIsValid),
                        VisualIdManager.GetManager().GetString(I18NStringKey.AthenaTxProject),
                        false));

                // Disposes a pipeline left by an earlier validation before creating the one
                // MigrateProject will use.
                CleanPipeline();

                pipeline = new AthenaMigrationPipeline();

                // get available steps for each processors
                List<MigrationStep> availableMigrationSteps = new List<MigrationStep>();
                // Steps are gathered for every processor system only to decide which informational
                // notes to show; MigrateProject asks again for just the chosen system.
                foreach (ProcessorSystem processorSystem in processorSystems)
                {
                    availableMigrationSteps.AddRange(pipeline.GetAvailableSteps(new MigrationStepParameter(Project.Fetch(), processorSystem)));
                }
                
                if (availableMigrationSteps.Any(step => step.IsAthenaLinearStep()))
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaLinearSystem),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaTxLinearSystem),
                            false));
                }

                if (availableMigrationSteps.Any(step => step.IsNonAthenaSystemStep()))
                {
                    messageLogging(
                        new ValidationMessage(
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaNonSpecificationGradeSystems),
                            VisualIdManager.GetManager().GetString(I18NStringKey.AthenaWillNotBeMigrated),
                            false));
                }

                // The annotation note appears only if a legacy KNet step is offered and the
                // project already has stamped KNet annotations.
                if (availableMigrationSteps.Any(step => step.IsLegacyKNetMigrationStep()) && Project.Fetch().HaveAnyKNetAnnotationsBeenStamped())
                {
                    messageLogging(
                       new ValidationMessage(
                           VisualIdManager.GetManager().GetString(I18NStringKey.AthenaMigration_ContainsKNetAnotations),
                           VisualIdManager.GetManager().GetString(I18NStringKey.AthenaMigration_ForAccurateKNetConfiguration),
                           false)
                       );
                }

                // Valid and IsProjectLoaded are set only here, after the notes, and then the UI is
                // told to set up processor systems.
                Status = AthenaMigrationStatus.Valid;
                IsProjectLoaded = true;
                // Set processor systems
                SetProcessorSystems();
            }
        }

        /// <summary>
        /// Exception handler for migrateion error.
        /// </summary>
        /// <param name="exception">The <see cref="Exception"/>.</param>
        private void ExceptionHandler(Exception exception)
        {
            // Only CannotProceedWithMigration stops the run, and only once: if cancellation was
            // already requested, later ones are ignored. Other exception types are not acted on
            // here.
            if (exception is CannotProceedWithMigration &&
                cancellationTokenSource != null &&
                !cancellationTokenSource.IsCancellationRequested)
            {
                // Cancellation, the status change and the error dialog are marshalled to the UI
                // thread, since the pipeline runs inside Task.Run.
                RunOnUIThread(() =>
                {
                    cancellationTokenSource.Cancel();
                    Status = AthenaMigrationStatus.Error;
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(exception.Message);
                });
            }
        }

        /// <summary>
        /// Used to update the status on the UI Thread.
        /// </summary>
        /// <param name="status">The <see cref="AthenaMigrationStatus"/>.</param>
        private void UpdateStatusOnUI(AthenaMigrationStatus status) => RunOnUIThread(() => Status = status);

        /// <summary>
        /// Runs the action on UI thread.
        /// </summary>
        /// <param name="action">The <see cref="Action"/> delegate.</param>
        private void RunOnUIThread(Action action) => UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, action);

        /// <summary>
        /// Cleans the migration pipeline.
        /// </summary>
        private void CleanPipeline()
        {
            // Disposes and clears the pipeline; with no pipeline set, this does nothing, so
            // repeated calls do nothing more.
            if (pipeline != null)
            {
                pipeline.Dispose();

                pipeline = null;
            }
        }

        /// <summary>
        /// Triggers the UI communication event for setting processor systems.
        /// </summary>
        private void SetProcessorSystems()
            => Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(
                new UICommunicationEventArgs(UICommunicationType.SetProcessorSystems));

        /// <summary>
        /// Triggers the UI communication event for resetting processor systems.
        /// </summary>
        private void ResetProcessorSystems()
            => Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(
                new UICommunicationEventArgs(UICommunicationType.ResetProcessorSystems));

        /// <summary>
        /// Checks the steps to be included in pipeline or not.
        /// </summary>
        /// <param name="step">The <see cref="MigrationStep"/>.</param>
        /// <returns>True or False</returns>
        private bool IncludeInPipeline(MigrationStep step)
        {
            bool include = false;

            // Steps are matched by equality against the two provider instances; every other step
            // is always included.
            switch (step)
            {
                case var _ when step == MigrationStepProvider.UnassignedAthenaProductsMigrationStep:
                    // With DropUnassignedAthenaDevices false, this step stays excluded because
                    // include keeps its false start value.
                    if (DropUnassignedAthenaDevices) { include = true; }
                    break;
                case var _ when step == MigrationStepProvider.EmptyAreaMigrationStep:
                    if (DropEmptyArea) { include = true; }
                    break;
                default:
                    include = true;
                    break;
            }

            return include;
        }
        #endregion

        #region logging

        /// <summary>
        /// Accessor for an ILogger instance targeted at this class.
        /// </summary>
        private static ILogger<AthenaMigrationCommonData> Log => BelridorLogging<AthenaMigrationCommonData>.Log;

        #endregion

    }
}
