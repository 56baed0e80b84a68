/*
 * Backs the report-package settings panel: Initialize loads the report options and marks each one
 * visible by testing its user-option bits against a saved preference mask. Commands and event
 * handlers then act on that list. Select or clear all acts on every entry except the package
 * itself. Drag and drop reorders entries but refuses spec-sheet reports, and Report Center
 * selections are copied onto the matching entry. The cover-page choice lives as one bit of a user
 * preference rather than in a field, so every read and write goes through the preference manager.
 * Spec-sheet download events set DoAllModelsHaveSpecSheets, and a refresh resets it and makes
 * bindings re-read the project-derived visibility flags.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Reports
{    
    /// <summary>
    /// The reports field is assigned only in Initialize, so Reports, the select-all command and the
    /// drop and selection handlers all walk a null list until Initialize has run.
    /// </summary>
    [BelridorLogging]
    public class ReportPackageParametersViewModel : ReportParametersViewModelBase
    {  
        #region Public Methods

        /// <summary>
        /// Initializes the basic member variables
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Assigns the field directly, so no change notification is raised for Reports; the
            // list is replaced rather than cleared and refilled.
            this.reports = ReportOption.GetAllOptions(refreshAllReports: false);

            foreach (ReportOption reportOption in this.Reports)
            {
                // An option counts as visible only when all of its UserOptions bits are set in the
                // saved mask. For example, mask 0b0101 with option bits 0b0100 gives 0b0100, so it
                // is visible; option bits 0b0110 give 0b0100, which does not match, so it is
                // hidden. An option with no bits set always passes, and the preference is read
                // again for each option.
                reportOption.IsReportVisible = ((PreferenceEnumerations.TC_ReportCenterUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    "ReportCenterUserOptions", 
                    "ShowReportOptions",
                    PreferenceTypes.UserPreference) & reportOption.ReportType.UserOptions) == reportOption.ReportType.UserOptions;
            }

            this.ParametersReportType = ReportType.ReportPackage;
        }

        #endregion

        #region Command Config/Event Subscription Methods

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The Boolean command parameter chooses the action: true selects every applicable
            // report and the cover page, false clears them all.
            this.SelectUnselectAllReportsCommand = new DelegateCommand<Boolean>(this.SelectUnselectAllReports);
            // The view's drag-drop support calls this delegate to veto a drag before any drop
            // event is published.
            this.CanDrop = this.CanExecuteDrop;
        }

      
        /// <summary>
        /// Configures the EventSubscription.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only Report Center events that carry a ReportOption reach the handler, which is what
            // keeps its 'as' cast from yielding null.
            this.SubscribeToEvent<ReportSelectionChangedEvent,UIEventArgs>(this.OnReportSelectedInReportCenter,
                (args) => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.ReportCenter && args.Data is ReportOption);

            // Only drag-drop messages for moves inside the report list view are routed here, so
            // the handler can cast both items to ReportOption.
            this.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(this.OnReportDropped,
                                                                                               DragDropCommunicationType.MoveReportsInsideReportListView);

            this.SubscribeToUICommunicationEvent(this.OnBACnetReportEnabled, QuantumResiUICommunicationType.BACnetReportEnabled);
            this.SubscribeToUICommunicationEvent(this.OnSpecSheetDownloadRequest, UICommunicationType.SpecSheetsDownloadState);
            this.SubscribeToUICommunicationEvent(this.OnReportPreRefresh, UICommunicationType.UpdateAvailableReportList);
            // The refresh handler runs only for the package report and only while the spec-sheet
            // hiding feature flag is enabled.
            this.SubscribeToUICommunicationEvent(this.OnReportRefreshed,
                QuantumResiUICommunicationType.RefreshReport,
                (args) => args.Data is ReportOption report && 
                report.ReportType == ReportType.ReportPackage &&
                FeatureFlagType.HideReportIfAllModelsHaveSpecsheets.IsFeatureFlagEnabled());
        }

        #endregion

        #region Other events
        protected override void PublishReportPrintPageNumbersChanged()
        {
            // We want to inform page count has been updated so, we need to regenerate the report package report in Report center on Print click.
            ReportOption reportOption = ReportOption.GetAllOptions(refreshAllReports: false).Where(report => report.ReportType == ReportType.ReportPackage).FirstOrDefault();
            // Sets the refresh flag before the base publishes the page-number change, so it is
            // already in place when listeners react.
            reportOption.IsReportRefreshRequired = true;
            base.PublishReportPrintPageNumbersChanged();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Called when a report is selected/de-selected in the Report Center UI
        /// </summary>
        /// <param name="args"></param>
        private void OnReportSelectedInReportCenter(UIEventArgs args)
        {
            ReportOption selectedReport = args.Data as ReportOption;

            //need to make sure the selection in Report Package UI to be data bound with the
            //same type of report in Report Center UI
            foreach (ReportOption reportOption in this.reports)
            {
                // Matching is by report type, and the break stops at the first entry of that type.
                if (reportOption.ReportType == selectedReport.ReportType)
                {
                    reportOption.IsReportVisibleInReportPackage = selectedReport.IsReportVisibleInReportPackage;
                    break;
                }
            }
        }

        private void OnSpecSheetDownloadRequest(UICommunicationEventArgs args)
        {
            // The payload is an object array: element 0 is the download state, and for the
            // devices-added and devices-removed states element 1 holds the names of models without
            // spec sheets.
            object[] data = (object[])args.Data;

            SpecSheetDownloadState specSheetDownloadState = (SpecSheetDownloadState)data[0];

            if (specSheetDownloadState == SpecSheetDownloadState.DevicesAdded ||
                specSheetDownloadState == SpecSheetDownloadState.DevicesRemoved)
            {
                string[] modelsWithoutSpecSheets = (string[])data[1];
                // An empty array gives true. For example, ["A","B"] gives false and logs "A, B".
                DoAllModelsHaveSpecSheets = !modelsWithoutSpecSheets.Any();
                if (!this.DoAllModelsHaveSpecSheets)
                {
                    string failedModels = string.Join(", ", modelsWithoutSpecSheets);
                    Log.LogInformation("Invalid models for spec sheet: {FailedModels}", failedModels);
                }
            }
        }

        /// <summary>
        /// Resets the spec-sheet flag and raises change notifications for the visibility getters.
        /// Those getters query the project on every read, so these notifications are what make
        /// bound controls re-evaluate them.
        /// </summary>
        private void OnReportPreRefresh(UICommunicationEventArgs args)
        {
            DoAllModelsHaveSpecSheets = true;

            OnPropertyChanged("IsShadeScheduleReportVisible");
            OnPropertyChanged("IsGraphicalShadeLayoutReportVisible");
            OnPropertyChanged("IsRFIReportVisible");
            OnPropertyChanged("IsLoopScheduleReportVisible");
            OnPropertyChanged("IsPanelScheduleReportVisible");
            OnPropertyChanged("IsDMXReportVisible");
        }
        private bool CanExecuteDrop(object draggedObject)
        {
            // Objects that are not a ReportOption are never vetoed.
            bool canDrop = true;

            //can't drag/drop the spec sheet report type
            if (draggedObject is ReportOption report)
            {
                canDrop = !report.ReportType.IsSpecSheetReport();
            }

            return canDrop;
        }

        /// <summary>
        /// Selects or Unselects all the reports in the report list
        /// </summary>
        /// <param name="selectAll"></param>
        private void SelectUnselectAllReports(Boolean selectAll)
        {
            // The package entry is left out so that select or clear all never changes it.
            IEnumerable<ReportOption> reportOptionsToSelect = this.Reports.Where(report => report.ReportType != ReportType.ReportPackage);
            foreach (ReportOption reportOption in reportOptionsToSelect)
            {
                if (reportOption.ReportType == ReportType.BACnet)
                {
                    // BACnet and pre-startup checklist reports are selected only when they apply
                    // to the project, but clearing always clears them.
                    reportOption.IsReportVisibleInReportPackage = this.IsBACnetReportVisible && selectAll;
                }
                else if (reportOption.ReportType == ReportType.PreStartupChecklist)
                {
                    reportOption.IsReportVisibleInReportPackage = this.IsPreStartupChecklistReportVisible && selectAll;
                }
                else
                {
                    reportOption.IsReportVisibleInReportPackage = selectAll;
                }
            }

            // The cover-page setter writes the preference and publishes only when the value
            // actually changes.
            this.PrintCoverPage = selectAll;
        }

        private void OnBACnetReportEnabled(object parameter)
        {
            // IsBACnetReportVisible reads ProjectModelView on every get, so raising the
            // notification is enough for bindings to pick up the new state.
            RaisePropertyChangedEvent("IsBACnetReportVisible");
        }

        /// <summary>
        /// Move removes the item and then inserts it at the new index, so a forward move lands one
        /// slot earlier than the target's original index. For [A,B,C,D], dropping A before D gives
        /// Move(0,2) and [B,C,A,D]. Dropping D after A gives Move(3,1) and [A,D,B,C].
        /// </summary>
        private void OnReportDropped(DragDropEventArgs dragDropEventArgs)
        {
            ReportOption draggedItem = (ReportOption)dragDropEventArgs.DragDropData.DraggedItem;
            ReportOption droppedOnItem = (ReportOption)dragDropEventArgs.DragDropData.DropPosition;
            bool isBefore = dragDropEventArgs.DragDropData.IsBeforeTargetPosition;

            int targetIndex = this.Reports.IndexOf(droppedOnItem);
            int sourceIndex = this.Reports.IndexOf(draggedItem);

            // A drop onto a spec-sheet report is ignored entirely and nothing is published, which
            // keeps items from being inserted among the fixed spec sheets.
            if (!droppedOnItem.ReportType.IsSpecSheetReport())
            {
                if (isBefore)
                {
                    if (sourceIndex > targetIndex)
                    {
                        this.Reports.Move(sourceIndex, targetIndex);
                    }
                    else if (sourceIndex < targetIndex)
                    {
                        this.Reports.Move(sourceIndex, targetIndex - 1);
                    }
                }
                else
                {
                    if (sourceIndex > targetIndex)
                    {
                        this.Reports.Move(sourceIndex, targetIndex + 1);
                    }
                    else if (sourceIndex < targetIndex)
                    {
                        this.Reports.Move(sourceIndex, targetIndex);
                    }
                }

                // This is published even when the source and target indexes are equal and nothing
                // moved.
                this.PublishReportParamsChanged(ReportType.ReportPackage);
            }
        }

        private void OnReportRefreshed(UICommunicationEventArgs args)
        {
            RefreshUnpoweredShadesOnLink();
        }
        #endregion

        #region Properties
        private static ILogger<ReportPackageParametersViewModel> Log => BelridorLogging<ReportPackageParametersViewModel>.Log;
        public ICommand SelectUnselectAllReportsCommand { get; private set; }
        public CanDropDelegate CanDrop { get; private set; }


        /// <summary>
        /// Gets the collection of reports
        /// to be displayed in Report Options tab
        /// </summary>
        public ObservableCollection<ReportOption> Reports
        {
            get
            {
                return this.reports;
            }
        }

        /// <summary>
        /// Gets or Sets the PrintCoverPage
        /// </summary>
        public Boolean PrintCoverPage
        {
            get
            {
                // The flag is read from the preference on every get and is never cached.
                return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.ReportPackage) == PreferenceEnumerations.PrintCoverPageUserOptions.ReportPackage;
            }

            set
            {
                // The comparison skips the preference write and the publish when the value is
                // unchanged. Using |= and &= ~ leaves the other option bits in the preference as
                // they were.
                if (this.PrintCoverPage != value)
                {
                    if ( value )
			        {
				        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.ReportPackage;
			        }
			        else
			        {
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.ReportPackage;
			        }     
                    OnPropertyChanged("PrintCoverPage");

                    this.PublishReportParamsChanged(ReportType.ReportPackage);
                }
            }
        }

		/// <summary>
		/// Stays true until a spec-sheet download state reports models without spec sheets, and
		/// report pre-refresh sets it back to true.
		/// </summary>
		private bool doAllModelsHaveSpecSheets = true;

        public bool DoAllModelsHaveSpecSheets
        {
            get
            {
                return this.doAllModelsHaveSpecSheets;
            }
            set
            {
                if (this.doAllModelsHaveSpecSheets != value)
                {
                    this.doAllModelsHaveSpecSheets = value;
                    this.OnPropertyChanged("DoAllModelsHaveSpecSheets");
                }
            }
        }

        /// <summary>
        /// The user preference is the only store for this value; it is cast from the stored value
        /// on read and written back as an int.
        /// </summary>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                return (PreferenceEnumerations.PrintCoverPageUserOptions) Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    printCoverPagePreferenceGroup, 
                    printCoverPagePreferenceName, 
                    PreferenceTypes.UserPreference);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                    printCoverPagePreferenceGroup, 
                    printCoverPagePreferenceName, 
                    (int) value, 
                    PreferenceTypes.UserPreference);
            }
        }

        public bool IsBACnetReportVisible
        {
            get
            {
                return ProjectModelView.IsBACnetVisible;
            }
        }

        public bool IsPreStartupChecklistReportVisible
        {
            get
            {
                // Visible only once the project has left the design and bid phases.
                return !ProjectModelView.IsProjectInDesignOrBidPhase;
            }
        }

        /// <summary>
        /// Determines whether or not to show the Shade Schedule Report.
        /// Hide report if there aren't any shades
        /// </summary>
        public bool IsShadeScheduleReportVisible
        {
            get
            {
                // Each visibility getter fetches the project and scans it on every binding read,
                // so these values are never stale but cost a query each time.
                Project project = Project.Fetch();

                return project.GetAllShadeSwitchlegs().Any();
            }
        }

        /// <summary>
        /// Determines whether or not to show the Graphical Shade Layout
        /// Hide report if there aren't any shades
        /// </summary>
        public bool IsGraphicalShadeLayoutReportVisible
        {
            get
            {
                Project project = Project.Fetch();

                return project.GetAllDrawnShades().Any();
            }
        }

        /// <summary>
        /// Determines whether or not to show RFI
        /// </summary>
        public Boolean IsRFIReportVisible
        {
            get
            {
                return Project.Fetch().GetRFIs().Any();
            }
        }

        /// <summary>
        /// Determines whether or not to show the Loop Schedule Report.
        /// Hide report if there aren't any loops in project.
        /// </summary>
        public bool IsLoopScheduleReportVisible
        {
            get
            {
                return Project.Fetch().IsThereAnyLoopInProject();
            }
        }

        /// <summary>
        /// Determines whether or not to show the Panel Schedule Report.
        /// Hide report if there aren't any panels in project.
        /// </summary>
        public bool IsPanelScheduleReportVisible
        {
            get
            {
                return Project.Fetch().IsThereAnyPanelInProject();
            }
        }

        /// <summary>
        /// Gets IsDMXReportVisible
        /// Hide report if there aren't any DMX devices
        /// </summary>
        public Boolean IsDMXReportVisible
        {
            get
            {
                return Project.Fetch().IsThereAnyDMXDeviceInProject();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Group and name keys for the preference that holds the cover-page option bits.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        private ObservableCollection<ReportOption> reports;
        #endregion
    }
}
