/*
 * Holds the options chosen for the spec-sheets cover report and stores them in the preference
 * store. The document and the page breaker read the same preference keys when the report is built,
 * so these options reach them that way. Category selection lives in the shared
 * SpecSheetReportDataSyncManager singleton. Initialize subscribes to its PropertyChanged and
 * builds its area groups, and OnDispose must unsubscribe. Every real change ends in
 * PublishReportParamsChanged for the SpecSheetsCover report type, whether it is a cover-page flag,
 * a report option bit or a category change raised by the manager.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.ObjectModel;

    using Infrastructure.I18N;
    using CoreInfrastructure;
    using DomainObjects.Preferences;
    using ModelViews;
    using UIFramework.WpfCore;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows.Input;
    using System;

    public class SpecSheetsCoverReportParametersViewModel : ReportParametersViewModelBase
    {
        #region Fields
        private PreferenceEnumerations.SpecSheetsReportOptions selectedReportOption;
        #endregion

        #region Properties
        /// <summary>
        /// Returned straight from the singleton, so every instance of this view model binds to the
        /// same collection.
        /// </summary>
        public ObservableCollection<IBOMReportItemGroup> AvailableControlCategories
        {
            get { return Singleton<SpecSheetReportDataSyncManager>.Instance.AvailableControlCategories; }
        }


        /// <summary>
        /// Backed by one bit of the stored cover-page flags rather than by a field. The setter
        /// changes only that bit and leaves any other stored flags as they were. It does nothing
        /// when the value is unchanged.
        /// </summary>
        public bool PrintCoverPage
        {
            get { return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.SpecSheetsReport) ==
                    PreferenceEnumerations.PrintCoverPageUserOptions.SpecSheetsReport; }
            set
            {
                if (PrintCoverPage != value)
                {
                    if (value)
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.SpecSheetsReport;
                    else 
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.SpecSheetsReport;

                    OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.SpecSheetsCover);
                }
            }
        }

        /// <summary>
        /// The setter is private; views change this option through UpdateReportOptionsCommand. Each
        /// real change is written to the Reports/ShowSpecSheetsReportOptions preference. The page
        /// breaker reads that preference for the QR code flag, and the document reads it to decide
        /// whether to append individual sheets.
        /// </summary>
        public PreferenceEnumerations.SpecSheetsReportOptions SelectedReportOption
        {
            get { return this.selectedReportOption; }
            private set
            {
                if (this.selectedReportOption != value)
                {
                    this.selectedReportOption = value;
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue("Reports", "ShowSpecSheetsReportOptions",
                        (int)this.selectedReportOption, InfoObjects.ReferenceInfo.PreferenceTypes.IntType);

                    this.OnPropertyChanged("SelectedReportOption");
                    PublishReportParamsChanged(ReportType.SpecSheetsCover);
                }
            }
        }

        public ICommand SelectClearAllProductInclusionCommand { get; private set; }

        public ICommand UpdateReportOptionsCommand { get; private set; }

        #endregion

        #region Initialize

        public override void Initialize()
        {
            base.Initialize();
            this.ParametersReportType = ReportType.SpecSheetsCover;
            // Assigned to the field, not the property, so loading the stored value neither writes
            // it back nor publishes a change.
            this.selectedReportOption = (PreferenceEnumerations.SpecSheetsReportOptions)Singleton<PreferenceManager>.
                Instance.GetPreferenceValue("Reports", "ShowSpecSheetsReportOptions", InfoObjects.ReferenceInfo.PreferenceTypes.IntType);

            //Subscribe for dirty flag on areagroup
            Singleton<SpecSheetReportDataSyncManager>.Instance.PropertyChanged += SpecSheetReportDataSyncManager_PropertyChanged;

            //Create the  collections
            Singleton<SpecSheetReportDataSyncManager>.Instance.InitializeAreaGroups();
        }
        #endregion

        /// <summary>
        /// DelegateCommand&lt;bool&gt; and DelegateCommand&lt;string&gt; fix the parameter types
        /// the views must pass to these two commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.SelectClearAllProductInclusionCommand = new DelegateCommand<bool>(this.SelectClearAllProductInclusion);
            UpdateReportOptionsCommand = new DelegateCommand<string>(UpdateReportOptions);
        }

        #region Dispose

        /// <summary>
        /// Dispose unsubscribe events 
        /// </summary>
        protected override void OnDispose()
        {
            // The singleton outlives this view model; while the handler stays attached it keeps
            // this instance reachable and keeps it publishing changes.
            Singleton<SpecSheetReportDataSyncManager>.Instance.PropertyChanged -= SpecSheetReportDataSyncManager_PropertyChanged;
            base.OnDispose();
        }

        #endregion

        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Marks the cover report as needing a refresh before the base class publishes, so
            // toggling page numbers rebuilds the report.
            ReportOption.GetAllOptions(false)
                               .Where(report => report.ReportType == ReportType.SpecSheetsCover)
                               .FirstOrDefault().IsReportRefreshRequired = true;

            base.PublishReportPrintPageNumbersChanged();
        }

        private void SelectClearAllProductInclusion(bool selectAll)
        {
            if (selectAll)
                Singleton<SpecSheetReportDataSyncManager>.Instance.SelectAllCategories();
            else
                Singleton<SpecSheetReportDataSyncManager>.Instance.DeSelectAllCategories();
        }

        /// <summary>
        /// Subscribe for PropertyChanged event on modelview.
        /// On change of SelectedAreaGroup, 
        /// set reportrefreshrequired flag true.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpecSheetReportDataSyncManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two manager properties trigger a republish; other property changes on the
            // manager are ignored.
            if (e.PropertyName == "SelectedReportControlCategoryTypeOption" ||
                e.PropertyName == "IsDirty")
            {
                PublishReportParamsChanged(ReportType.SpecSheetsCover);
            }
        }

        /// <summary>
        /// Reads and writes the preference store on every access with no cached copy, so
        /// PrintCoverPage always reflects the stored value.
        /// </summary>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get {
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.
                        Instance.GetPreferenceValue("PrintCoverPageUserOptions", "PrintCoverPageOptions", InfoObjects.ReferenceInfo.PreferenceTypes.IntType);
            }
            set { Singleton<PreferenceManager>.
                        Instance.SetPreferenceValue("PrintCoverPageUserOptions", "PrintCoverPageOptions", (int)value, InfoObjects.ReferenceInfo.PreferenceTypes.IntType);
            }
        }

        private void UpdateReportOptions(string parameter)
        {
            // The command parameter is an enum member name; Enum.Parse throws on a name it does
            // not know.
            PreferenceEnumerations.SpecSheetsReportOptions specSheetsReportOption = (PreferenceEnumerations.SpecSheetsReportOptions)Enum.Parse(
            typeof(PreferenceEnumerations.SpecSheetsReportOptions), parameter);

            // Toggles the parsed bits: if none of them are set they are added, otherwise they are
            // removed. For example, with GenerateQRCode stored and the parameter
            // PrintIndividualSpecSheet, both bits end up set. Sending the same parameter again
            // clears only PrintIndividualSpecSheet.
            if((SelectedReportOption & specSheetsReportOption) == PreferenceEnumerations.SpecSheetsReportOptions.None)
            {                
                SelectedReportOption |= specSheetsReportOption;
            }
            else                
            {                
                SelectedReportOption &= ~specSheetsReportOption;
            }

            PublishReportParamsChanged(ReportType.SpecSheetsCover);
        }
    }
}
