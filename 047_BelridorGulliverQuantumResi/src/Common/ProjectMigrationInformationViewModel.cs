/*
 * Shows and confirms one project-format upgrade. The view fills itself only when a
 * RefreshProjectMigrationInformationView UI event arrives with a tuple of from/to version strings,
 * the current database version and an import-wizard flag. From that tuple it loads the stored
 * consent preferences and builds SettingsToShow, the list of sections and notices the view
 * displays. Confirming saves consent only if the privacy section was shown, deletes on-prem
 * integration details, and publishes a confirmation event. It then publishes the firmware schedule
 * if that section was shown. Cancelling publishes the same event type with the cancelled flag set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// ViewModel for the ProjectMigrationInformationWindow
    /// </summary>
    public class ProjectMigrationInformationViewModel : PrivacyNoticeAwareViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Backing field for CurrentDatabaseVersion. Its setter compares by reference, so a
        /// notification is raised only when a different instance is assigned.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion currentDatabaseVersion;
        private string fromDatabaseVersion = string.Empty;
        private string toDatabaseVersion = string.Empty;
        /// <summary>
        /// Null means the user has not yet answered the consent question. Either consent field
        /// being null keeps the convert command disabled.
        /// </summary>
        private bool? enableCloudSync;
        private bool? enableUsageTrackingFromPlaceAPI;
        private bool isCCXDeviceAutoFirmwareUpgradeEnabled;
        /// <summary>
        /// Written only by the callback given to DeviceAutoUpgradeFixedTime. It is sent with the
        /// schedule event and is never read back from the FixedTime itself.
        /// </summary>
        private int deviceAutoFirmwareUpgradeOffset;

        #endregion

        #region Public Nested Types

        /// <summary>
        /// RefreshProjectMigrationView fills SettingsToShow with these values, and the view shows
        /// one section per value. ConvertDatabaseToHydra checks for PrivacySettings and
        /// DeviceAutoUpdateSettings to decide which choices to save or send.
        /// </summary>
        public enum SettingsVisibility
        {
            PrivacySettings = 1,
            DeviceAutoUpdateSettings = 2,
            EsnReplacementMessage = 3,
            DaliSchedulesRemovedMessage = 4,
            TimeZoneConfigurationSettings = 5
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the convert database to Hydra command.
        /// </summary>
        /// <value>
        /// The convert database to Hydra command.
        /// </value>
        public ICommand ConvertDatabaseToHydraCommand { get; private set; }

        /// <summary>
        /// Gets the cancel database conversion command.
        /// </summary>
        /// <value>
        /// The cancel database conversion command.
        /// </value>
        public ICommand CancelDatabaseConversionCommand { get; private set; }

        /// <summary>
        /// The command parameter is the URL. OpenUrl ignores anything that is not a non-blank
        /// string.
        /// </summary>
        public ICommand OpenUrlCommand { get; private set; }

        /// <summary>
        /// Gets the current database version.
        /// </summary>
        /// <value>
        /// The current database version.
        /// </value>
        public DatabaseVersion CurrentDatabaseVersion
        {
            get
            {
                return currentDatabaseVersion;
            }

            private set
            {
                // The casts to object bypass any == overload on DatabaseVersion, so this is a pure
                // reference check.
                if ((object)value != (object)currentDatabaseVersion)
                {
                    currentDatabaseVersion = value;
                    RaisePropertyChangedEvent(nameof(CurrentDatabaseVersion));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Enable Cloud Sync].
        /// </summary>
        /// <value><c>true</c> if [Enable Cloud Sync]; otherwise, <c>false</c>.</value>
        public bool? EnableCloudSync
        {
            get
            {
                return enableCloudSync;
            }

            set
            {
                if (enableCloudSync != value)
                {
                    enableCloudSync = value;
                    // Every change here is copied into usage tracking, so one checkbox drives both
                    // values. For example, ticking true makes both true. Setting
                    // EnableUsageTrackingFromPlaceAPI directly never changes EnableCloudSync.
                    EnableUsageTrackingFromPlaceAPI = value; // The "Allow Belridor to collect anonymous data" checkbox should control the state of "Enable DLM Cloud Sync" checkbox in the Global Options
                    // The convert button must re-query CanConvertDatabase, because a null value
                    // turning into true or false can enable it.
                    RaiseCanExecuteChanged(ConvertDatabaseToHydraCommand);
                    OnPropertyChanged(nameof(EnableCloudSync));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Enable Usage Tracking from Place API].
        /// </summary>
        /// <value><c>true</c> if [Enable Usage Tracking from Place API]; otherwise, <c>false</c>.</value>
        public bool? EnableUsageTrackingFromPlaceAPI
        {
            get
            {
                return enableUsageTrackingFromPlaceAPI;
            }

            set
            {
                if (enableUsageTrackingFromPlaceAPI != value)
                {
                    enableUsageTrackingFromPlaceAPI = value;
                    RaiseCanExecuteChanged(ConvertDatabaseToHydraCommand);
                    OnPropertyChanged(nameof(EnableUsageTrackingFromPlaceAPI));
                }
            }
        }

        /// <summary>
        /// Null until the first refresh. ConvertDatabaseToHydra calls Contains on it, so confirming
        /// before any refresh would throw. Each refresh replaces it with a new list.
        /// </summary>
        public List<SettingsVisibility> SettingsToShow { get; set; }

        public bool IsCCXDeviceAutoFirmwareUpgradeEnabled
        {
            get
            {
                return isCCXDeviceAutoFirmwareUpgradeEnabled;
            }

            set
            {
                if (isCCXDeviceAutoFirmwareUpgradeEnabled != value)
                {
                    isCCXDeviceAutoFirmwareUpgradeEnabled = value;
                    OnPropertyChanged(nameof(IsCCXDeviceAutoFirmwareUpgradeEnabled));
                }
            }
        }

        /// <summary>
        /// Rebuilt on each refresh with the default offset. Its callback records the chosen offset
        /// in deviceAutoFirmwareUpgradeOffset.
        /// </summary>
        public FixedTime DeviceAutoUpgradeFixedTime { get; set; }

        /// <summary>
        /// Gets the project version information text for UI binding.
        /// </summary>
        /// <value>The project version information text.</value>
        public string DatabaseVersionInformationText
        {
            get
            {
                // If either version string is null, a fixed unavailable message is shown instead
                // of the from/to text.
                if (fromDatabaseVersion == null || toDatabaseVersion == null)
                {
                    return string.Format(languageManager.GetString(I18NStringKey.MigrationInfo_DatabaseFormatUnavailable));
                }

                return string.Format(languageManager.GetString(I18NStringKey.MigrationInfo_DatabaseVersionInformation, fromDatabaseVersion, toDatabaseVersion));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the project contains an RPM module inside an airgapped panel.
        /// </summary>
        /// <value>
        /// <c>true</c> if the project likely contains a panel with RPM module; otherwise, <c>false</c>.
        /// </value>
        public bool HasPanelWithRpmModuleInHWQS { get; private set; }

        #endregion

        #region Protected Methods

        #region ViewModelBase overrides

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The dialog gets its data through this event rather than its constructor, so it stays
            // empty until the event is published.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshProjectMigrationView, UICommunicationType.RefreshProjectMigrationInformationView);
        }

        #endregion

        #endregion

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanConvertDatabase gates the convert command on both consent values being answered.
            ConvertDatabaseToHydraCommand = new DelegateCommand<object>(ConvertDatabaseToHydra, CanConvertDatabase);
            CancelDatabaseConversionCommand = new DelegateCommand<object>(CancelDatabaseConversion);
            OpenUrlCommand = new DelegateCommand<object>(OpenUrl);
        }

        #region Private Methods

        private bool CanConvertDatabase(object arg)
        {
            // Both checkboxes are tri-state. The command is enabled only when neither is null, for
            // example true/false passes and null/true does not.
            return EnableCloudSync != null && EnableUsageTrackingFromPlaceAPI != null;
        }

        /// <summary>
        /// Closes the Project Migration Information window.
        /// </summary>
        /// <param name="obj">Command param.</param>
        private void CancelDatabaseConversion(object obj)
        {
            var confirmationParams = new ConvertDatabaseToHydraEventArgs
            {
                ConversionCancelledByUser = true
            };

            // Cancellation goes out on the same confirmation event type as a confirmed conversion.
            // Listeners tell the two apart only by ConversionCancelledByUser.
            UICommunicationEventArgs e = new UICommunicationEventArgs(UICommunicationType.ConvertDatabaseToHydraUserConfirmation, confirmationParams);
            EventMessenger.PublishUICommunicationEvent(e);
        }

        /// <summary>
        /// Converts the database to Hydra.
        /// </summary>
        /// <param name="obj">Command param.</param>
        private void ConvertDatabaseToHydra(object obj)
        {
            // Consent is saved only when the privacy section was shown. Otherwise the stored
            // values are left as they were. Whenever it is saved, EnableCloudEndpointApi is forced
            // to false.
            if (SettingsToShow.Contains(SettingsVisibility.PrivacySettings))
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsCloudSyncEnabled, PreferenceTypes.Global, enableCloudSync);
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsUsageTrackingEnabled, PreferenceTypes.Global, EnableUsageTrackingFromPlaceAPI);
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.EnableCloudEndpointApi, PreferenceTypes.Global, false);
            }

            // Runs on every confirmed conversion, whatever sections were shown, and before the
            // confirmation event is published.
            OnPremIntegrationDetails.Delete();

            var confirmationParams = new ConvertDatabaseToHydraEventArgs
            {
                ConversionCancelledByUser = false
            };

            UICommunicationEventArgs e = new UICommunicationEventArgs(UICommunicationType.ConvertDatabaseToHydraUserConfirmation, confirmationParams);
            EventMessenger.PublishUICommunicationEvent(e);

            // Published after the confirmation event. The object array carries the enabled flag
            // and the last offset reported through the FixedTime callback.
            if (SettingsToShow.Contains(SettingsVisibility.DeviceAutoUpdateSettings))
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext,  UICommunicationType.SetDeviceAutoFirmwareUpgradeSchedule, new Object[] { IsCCXDeviceAutoFirmwareUpgradeEnabled, deviceAutoFirmwareUpgradeOffset }));
            }
        }

        /// <summary>
        /// Refreshes the Project Migration View.
        /// </summary>
        /// <param name="args">Event Args.</param>
        private void RefreshProjectMigrationView(UICommunicationEventArgs args)
        {
            // All property updates go through RunOnUIThread so the bound properties change on the
            // UI thread.
            RunOnUIThread(() =>
            {
                // Any other payload type is ignored, and the whole refresh is skipped.
                if (args.Data is ValueTuple<string, string, Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersion, bool> data)
                {
                    fromDatabaseVersion = data.Item1;
                    toDatabaseVersion = data.Item2;
                    CurrentDatabaseVersion = data.Item3 ?? null;

                    bool isCallFromProjectImportWizard = data.Item4;

                    // DatabaseVersionInformationText reads the plain fields, so it needs an
                    // explicit notification after they change.
                    RaisePropertyChangedEvent(nameof(DatabaseVersionInformationText));

                    SettingsToShow = new List<SettingsVisibility>();

                    // Order matters here. Setting cloud sync also overwrites usage tracking, and
                    // the next line then restores usage tracking from its own stored preference.
                    EnableCloudSync = (bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.IsCloudSyncEnabled, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global);
                    EnableUsageTrackingFromPlaceAPI = (bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.IsUsageTrackingEnabled, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global);
                    // The privacy section is shown when either preference was never stored, or
                    // always when called from the import wizard. For example, stored true/true
                    // outside the wizard hides it and keeps the stored values.
                    if ((!EnableCloudSync.HasValue || !EnableUsageTrackingFromPlaceAPI.HasValue) || isCallFromProjectImportWizard)
                    {
                        SettingsToShow.Add(SettingsVisibility.PrivacySettings);
                    }

                    // Auto-update choices reset to the schedule defaults on every refresh,
                    // discarding earlier edits.
                    IsCCXDeviceAutoFirmwareUpgradeEnabled = DeviceFirmwareUpdateSchedule.DefaultIsCCXDeviceAutoFirmwareUpgradeEnabled;
                    DeviceAutoUpgradeFixedTime = new FixedTime(DeviceFirmwareUpdateSchedule.DefaultCCXDeviceAutoFirmwareUpgradeTimeOffset, new Action<int>(x => deviceAutoFirmwareUpgradeOffset = x));
                    OnPropertyChanged(nameof(DeviceAutoUpgradeFixedTime));

                    // Shown only for projects older than the minimum auto-upgrade version, on
                    // products that support auto firmware upgrade, and never from the import
                    // wizard.
                    if (CurrentDatabaseVersion < ProjectTypeConversionManager.DeviceAutoUpgradeMinumumVersion
                        && GulliverConfiguration.Instance.ProductType.SupportsAutoFirmwareUpgrade() &&
                        !isCallFromProjectImportWizard)
                    {
                        SettingsToShow.Add(SettingsVisibility.DeviceAutoUpdateSettings);
                    }

                    if (DomainUtilityFunctions.CanShowEsnReplacementMessage)
                    {
                        SettingsToShow.Add(SettingsVisibility.EsnReplacementMessage);
                    }

                    if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct() && ProjectDatabaseHelper.IsDaliSchedulesPresent)
                    {
                        SettingsToShow.Add(SettingsVisibility.DaliSchedulesRemovedMessage);
                    }

                    // Time zone settings appear for every upgrade except those from the import
                    // wizard.
                    if (!isCallFromProjectImportWizard)
                    {
                        SettingsToShow.Add(SettingsVisibility.TimeZoneConfigurationSettings);
                    }

                    // The list is changed after it is assigned, so one notification is raised
                    // after all additions.
                    OnPropertyChanged(nameof(SettingsToShow));

                    // Recomputed on each refresh. It is true only for Quantum residential products
                    // whose project has a panel with an RPM module.
                    HasPanelWithRpmModuleInHWQS = (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct() && ProjectDatabaseHelper.IsPanelWithRpmModulePresent);
                    OnPropertyChanged(nameof(HasPanelWithRpmModuleInHWQS));
                }
            });
        }

        private void OpenUrl(object obj)
        {
            // Null, non-string or whitespace-only parameters do nothing.
            if (obj is String url && !String.IsNullOrWhiteSpace(url))
            {
                QuantumResiUtilities.StartProcessWithURL(url);
            }
        }
        #endregion
    }
}
