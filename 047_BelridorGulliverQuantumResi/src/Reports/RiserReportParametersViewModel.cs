/*
 * Backs the riser report settings panel. Each setting reads from and writes to the current user's
 * preferences through the PreferenceManager singleton, and each change that takes effect raises a
 * property change and publishes a parameters-changed notice for the riser report. Initialize must
 * run first: it fills the page size list, replaces an unsupported stored page size, and loads the
 * device detail flags into a field that CurrentBooleanOptions then serves. Flag toggles arrive
 * through UpdateSingleBooleanOptionCommand, and choosing room type grouping clears two flags. A
 * refresh-status message from the report center re-raises CreatePlaceholderLinks.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    [BelridorLogging]
    public class RiserReportParametersViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// Group and name pairs for the preferences that are stored by string rather than by
        /// PreferenceInfoType; reads and writes use the same pair.
        /// </summary>
        private const string reportsPreferenceGroup = "Reports";
        private const string riserReportGroupBy = "RiserReportGroupBy";
        private const string showRiserSectionsRiserReport = "ShowRiserSectionsRiserReport";
        private const string riserReportOptionsPreference = "RiserReportOptions";
        private const string riserReportConnectionState = "RiserReportConnectionState";

        /// <summary>
        /// Copy of the stored option flags, loaded once in Initialize; later reads return this
        /// field and do not go back to the preference store.
        /// </summary>
        private PreferenceEnumerations.RiserReportOptions currentBooleanOptions;
        /// <summary>
        /// Built on the first read of DeviceDetailOptions and reused after that.
        /// </summary>
        private List<PreferenceEnumerations.RiserReportOptions> deviceDetailOptions;

        public ICommand UpdateSingleBooleanOptionCommand { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            // PopulatePageSizes has to run before InitialisePageType, which checks the stored
            // value against PageSizes and would fail on a null list.
            PopulatePageSizes();
            InitialisePageType();
            ParametersReportType = ReportType.Riser;
            // The stored value is cast straight to the flags enum, so whatever bits it holds are
            // kept as they are.
            currentBooleanOptions = (PreferenceEnumerations.RiserReportOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(reportsPreferenceGroup, riserReportOptionsPreference, PreferenceTypes.PREFERENCE_CURRENT_USER);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            UpdateSingleBooleanOptionCommand = new DelegateCommand<PreferenceEnumerations.RiserReportOptions>(UpdateSingleBooleanOption);
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only refresh-status messages whose UIContext is the report center reach the handler.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnReportRefreshStatusUpdate, UICommunicationType.UpdateReportRefreshStatus, (args) => args.UIContext == QuantumResiUIContext.ReportCenter, false);
        }

        protected override void OnDispose()
        {
            // Releases the shared riser DXF page model cache before base disposal runs.
            Singleton<RiserDataDxfPageModelsCache>.Cleanup();
            base.OnDispose();
        }

        private void PopulatePageSizes()
        {
            PageSizes = new List<FloorPlanReportPageType>() { FloorPlanReportPageType.A1, FloorPlanReportPageType.ELevenInchByTwentyFourInch, FloorPlanReportPageType.ArchD, FloorPlanReportPageType.ISOA0 };
        }

        private void InitialisePageType()
        {
            FloorPlanReportPageType currentPageSize = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RiserReportPageType, PreferenceTypes.PREFERENCE_CURRENT_USER);
            // A stored size that is not one of the offered sizes is replaced: 11 x 24 by default,
            // or ISO A0 when the project's country is metric.
            if (!PageSizes.Contains(currentPageSize))
            {
                //Restore default which is 11 x 24
                currentPageSize = FloorPlanReportPageType.ELevenInchByTwentyFourInch;
                try
                {
                    // RegionInfo throws for a country name it does not recognise; the exception is
                    // logged and the 11 x 24 default stays.
                    RegionInfo projectRegionInfo = new(Project.Fetch().CountryISOName);
                    if (projectRegionInfo.IsMetric)
                    {
                        //Restore default which is A0
                        currentPageSize = FloorPlanReportPageType.ISOA0;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
                // The replacement is saved, so SelectedPageSize afterwards returns a size that
                // appears in PageSizes.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.RiserReportPageType, PreferenceTypes.PREFERENCE_CURRENT_USER, currentPageSize);
            }
        }

        public bool ShowConnections
        {
            get
            {
                // The getter copies the preference into the field on every call, so the setter
                // compares against the value last read, not one held since construction.
                showConnections = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RiserReportConnectionState, PreferenceTypes.PREFERENCE_CURRENT_USER);
                return showConnections;
            }
            set
            {
                if (value != showConnections)
                {
                    showConnections = value;
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.RiserReportConnectionState, PreferenceTypes.PREFERENCE_CURRENT_USER, showConnections);
                    OnPropertyChanged(nameof(ShowConnections));
                    PublishReportParamsChanged(ReportType.Riser);
                }
            }
        }

        private bool showConnections;

        public RiserGroupBy SelectedGroupBy
        {
            get
            {
                return (RiserGroupBy)Singleton<PreferenceManager>.Instance.GetPreferenceValue(reportsPreferenceGroup, riserReportGroupBy, PreferenceTypes.PREFERENCE_CURRENT_USER);
            }
            set
            {
                // There is no equality check here: every assignment writes the preference, raises
                // the change and publishes, even when the value is the same.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(reportsPreferenceGroup, riserReportGroupBy, (int)value, PreferenceTypes.PREFERENCE_CURRENT_USER);
                RaisePropertyChangedEvent(nameof(SelectedGroupBy));
                PublishReportParamsChanged(ReportType.Riser);

                // Grouping by room type clears the room type notation and edge ID flags. Going
                // through CurrentBooleanOptions saves and publishes that change separately, after
                // the group-by notice.
                if (value == RiserGroupBy.RoomType)
                {
                    CurrentBooleanOptions &= ~(PreferenceEnumerations.RiserReportOptions.DisplayRoomTypeNotation | PreferenceEnumerations.RiserReportOptions.DisplayEdgeIDForEdgeDevice);
                }
            }
        }

        public bool ShowRiserSections
        {
            get
            {
                // Convert.ToBoolean turns whatever the store returns into a bool, so a stored
                // numeric 0 reads as false.
                return System.Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(reportsPreferenceGroup, showRiserSectionsRiserReport, PreferenceTypes.PREFERENCE_CURRENT_USER));
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(reportsPreferenceGroup, showRiserSectionsRiserReport, value, PreferenceTypes.PREFERENCE_CURRENT_USER);
                RaisePropertyChangedEvent(nameof(ShowRiserSections));
                PublishReportParamsChanged(ReportType.Riser);
            }
        }

        public ReadOnlyCollection<RiserGroupBy> RiserGroups
        {
            get
            {
                // A new read-only list of every defined RiserGroupBy value is built on each read.
                return Enumerable.OfType<RiserGroupBy>(System.Enum.GetValues(typeof(RiserGroupBy))).ToList().AsReadOnly();
            }
        }

        public ReadOnlyCollection<RiserIODetails> IODetails
        {
            get
            {
                // Same approach as RiserGroups, for every defined RiserIODetails value.
                return Enumerable.OfType<RiserIODetails>(System.Enum.GetValues(typeof(RiserIODetails))).ToList().AsReadOnly();
            }
        }

        public RiserIODetails SelectedIODetail
        {
            get
            {
                return (RiserIODetails)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RiserReportIODetail, PreferenceTypes.PREFERENCE_CURRENT_USER);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.RiserReportIODetail, PreferenceTypes.PREFERENCE_CURRENT_USER, value);
                RaisePropertyChangedEvent(nameof(SelectedIODetail));
                PublishReportParamsChanged(ReportType.Riser);
            }
        }

        public ReadOnlyCollection<PreferenceEnumerations.RiserReportOptions> DeviceDetailOptions
        {
            get
            {
                // Only these five flags are offered as toggles, in this order. The list is built
                // once and each read wraps that same list.
                if (this.deviceDetailOptions is null)
                {
                    this.deviceDetailOptions = new List<PreferenceEnumerations.RiserReportOptions>();

                    this.deviceDetailOptions.Add(PreferenceEnumerations.RiserReportOptions.DisplayParentButton);
                    this.deviceDetailOptions.Add(PreferenceEnumerations.RiserReportOptions.DisplayAreaStandardNotation);
                    this.deviceDetailOptions.Add(PreferenceEnumerations.RiserReportOptions.DisplayRoomTypeNotation);
                    this.deviceDetailOptions.Add(PreferenceEnumerations.RiserReportOptions.DisplayEdgeIDForEdgeDevice);
                    this.deviceDetailOptions.Add(PreferenceEnumerations.RiserReportOptions.DisplayKeypadExcluded);
                }
                return this.deviceDetailOptions.AsReadOnly();
            }
        }

        public PreferenceEnumerations.RiserReportOptions CurrentBooleanOptions
        {
            get
            {
                return currentBooleanOptions;
            }
            private set
            {
                // An unchanged value is ignored, so clearing flags that are already clear writes
                // nothing and publishes nothing.
                if (currentBooleanOptions != value)
                {
                    currentBooleanOptions = value;
                    // Saved as an int under the Reports group, the same key that Initialize reads.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(reportsPreferenceGroup, riserReportOptionsPreference, (int)currentBooleanOptions, PreferenceTypes.PREFERENCE_CURRENT_USER);
                    OnPropertyChanged(nameof(CurrentBooleanOptions));
                    PublishReportParamsChanged(ReportType.Riser);
                }
            }
        }

        public List<FloorPlanReportPageType> PageSizes { get; private set; }
        public FloorPlanReportPageType SelectedPageSize
        {
            get
            {
                return (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RiserReportPageType, PreferenceTypes.PREFERENCE_CURRENT_USER);
            }
            set
            {
                // The comparison reads the stored preference, so choosing the current size again
                // does nothing.
                if (SelectedPageSize != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.RiserReportPageType, PreferenceTypes.PREFERENCE_CURRENT_USER, value);
                    RaisePropertyChangedEvent(nameof(SelectedPageSize));
                    PublishReportParamsChanged(ReportType.Riser);
                }
            }
        }

        public bool CreatePlaceholderLinks
        {
            get
            {
                // Read from RiserPlaceHolderLinkHelper on every access; this view model raises its
                // change only from OnReportRefreshStatusUpdate.
                return RiserPlaceHolderLinkHelper.CreatePlaceHolderLinks;
            }
        }

        private void OnReportRefreshStatusUpdate(UICommunicationEventArgs obj)
        {
            RaisePropertyChangedEvent(nameof(CreatePlaceholderLinks));
        }

        private void UpdateSingleBooleanOption(PreferenceEnumerations.RiserReportOptions option)
        {
            // Toggles one flag: a clear bit is set, a set bit is cleared. Example: with only
            // DisplayParentButton set, toggling DisplayRoomTypeNotation leaves both set; toggling
            // DisplayParentButton next clears just that bit.
            if ((CurrentBooleanOptions & option) == PreferenceEnumerations.RiserReportOptions.None)
            {
                CurrentBooleanOptions |= option;
            }
            else
            {
                CurrentBooleanOptions &= ~option;
            }
            // Publishes again after the setter has run, so each toggle sends this notice even when
            // the setter skipped an unchanged value.
            PublishReportParamsChanged(ReportType.Riser);
        }
        private static ILogger<RiserReportParametersViewModel> Log { get; } = BelridorLogging<RiserReportParametersViewModel>.Log;
    }
}
