/*
 * Holds the user's choices for the ballast link schedule report: visible columns, cover page
 * printing and page size. Every choice lives in user preferences, so changing a property writes
 * the preference and publishes a report parameter change for the ballast link schedule, which
 * refreshes the report. Column choices are a flags value, toggled by a command that carries a
 * column option name. The report's image accessor reads the same preference while rendering.
 * Initialize must run to load the saved column choice and fill the page size list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// View Model for User Options in BallastLinkSchedule Report.
    /// </summary>
    public class BallastLinkScheduleReportParameterViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// Group name of the report columns options preference. 
        /// </summary>
        private const string ballastLinkScheduleReportColumnOptionPreferenceGroup = "ShowColumnsOptionsInBallastLinkScheduleReport";

        /// <summary>
        /// Name of report columns options preference.
        /// </summary>
        private const string ballastLinkScheduleReportColumnOptionPreferenceName = "ShowBallastLinkScheduleReportColumnsOptions";

        /// <summary>
        /// group name of report cover page printing user preference.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

        /// <summary>
        /// name of report cover page printing user preference.
        /// </summary>
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        /// <summary>
        /// Selected column option
        /// </summary>
        private BallastLinkScheduleReportColumnOptions selectedColumnOption;

        /// <summary>
        /// Gets the update report column command.
        /// </summary>
        public ICommand UpdateReportColumnCommand { get; private set; }

        /// <summary>
        /// update the report for the selection of the column.
        /// </summary>
        /// <param name="parameter">Column Name</param>
        private void UpdateReportColumn(string parameter)
        {
            // The command parameter must be the name of a BallastLinkScheduleReportColumnOptions
            // member; Enum.Parse throws on any other name.
            BallastLinkScheduleReportColumnOptions deviceReportColumnOptions = (BallastLinkScheduleReportColumnOptions)Enum.Parse(typeof(BallastLinkScheduleReportColumnOptions), parameter);
            // Toggles the named flag: if none of its bits are set it is added, otherwise it is
            // removed. Example: with Image selected, passing Image clears it. Going through the
            // property setter saves the preference and publishes a change.
            if ((this.SelectedColumnOption & deviceReportColumnOptions) == 0)
            {
                this.SelectedColumnOption |= deviceReportColumnOptions;
            }
            else
            {
                this.SelectedColumnOption &= ~deviceReportColumnOptions;
            }

            this.PublishReportParamsChanged(ReportType.BallastLinkSchedule);
        }

        /// <summary>
        /// Initializes the properties and subscription.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Loads the saved choice into the field directly, bypassing the setter, so loading
            // neither writes the preference back nor publishes a change.
            this.selectedColumnOption = (BallastLinkScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                                            ballastLinkScheduleReportColumnOptionPreferenceGroup,
                                            ballastLinkScheduleReportColumnOptionPreferenceName,
                                            PreferenceTypes.User);
            // Sets which report the base view model's parameters belong to.
            this.ParametersReportType = ReportType.BallastLinkSchedule;
            this.PopulatePageSizes();
        }

        /// <summary>
        /// Handler which populates report page sizes
        /// </summary>
        private void PopulatePageSizes()
        {
            // Letter and A4 are always offered; AddMetricPageSizesIfEnabled adds the metric sizes
            // to that list.
            this.PageSizes = ReportUtility.AddMetricPageSizesIfEnabled(new List<FloorPlanReportPageType> { FloorPlanReportPageType.Letter, FloorPlanReportPageType.A4 }).ToList();
        }

        /// <summary>
        /// Confiures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Binds the command to UpdateReportColumn, which receives the column option name as
            // its string parameter.
            this.UpdateReportColumnCommand = new DelegateCommand<string>(this.UpdateReportColumn);
        }

        /// <summary>
        /// Publishes report print the page numbers changed.
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            // Flags the ballast link schedule report option for refresh before the base publishes
            // the page number change. If no such option exists, only the base publish runs.
            ReportOption ballastLinkScheduleReportOption = ReportOption.GetAllOptions(false).FirstOrDefault(r => r.ReportType == ReportType.BallastLinkSchedule);
            if (ballastLinkScheduleReportOption != null)
            {
                ballastLinkScheduleReportOption.IsReportRefreshRequired = true;
            }

            base.PublishReportPrintPageNumbersChanged();
        }

        /// <summary>
        /// Gets or sets the Report Column(s) options.
        /// </summary>
        public BallastLinkScheduleReportColumnOptions SelectedColumnOption
        {
            get
            {
                return this.selectedColumnOption;
            }

            private set
            {
                // Writes and notifies only on a real change, so setting the same flags again
                // neither saves nor refreshes.
                if (this.selectedColumnOption != value)
                {
                    this.selectedColumnOption = value;
                    // The flags are stored as their int value in the user preferences.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                        ballastLinkScheduleReportColumnOptionPreferenceGroup,
                        ballastLinkScheduleReportColumnOptionPreferenceName,
                        (int)this.selectedColumnOption,
                        PreferenceTypes.User);
                    this.OnPropertyChanged("SelectedColumnOption");
                    this.PublishReportParamsChanged(ReportType.BallastLinkSchedule);
                }
            }
        }

        /// <summary>
        /// Gets or sets Selected Page Header Footer Option
        /// </summary>
        private PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            // There is no backing field: each read and write goes straight to the preference, so a
            // compound assignment such as |= reads the stored value and writes it back.
            get
            {
                return (PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                        printCoverPagePreferenceGroup,
                        printCoverPagePreferenceName,
                        PreferenceTypes.User);
            }

            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                        printCoverPagePreferenceGroup,
                        printCoverPagePreferenceName,
                        (int)value,
                        PreferenceTypes.User);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to print the first sheet with major report info i.e Cover Page
        /// </summary>
        public bool PrintCoverPage
        {
            get
            {
                // Reads the stored option on every access, so a change made elsewhere to the
                // preference shows here.
                return this.SelectedPrintCoverPageUserOption.HasFlag(PrintCoverPageUserOptions.BallastLinkSchedule);
            }

            set
            {
                // Only the PrintCoverPage bit is set or cleared; any other bits in the stored
                // option are kept.
                if (this.PrintCoverPage != value)
                {
                    if (value)
                    {
                        this.SelectedPrintCoverPageUserOption |= PrintCoverPageUserOptions.BallastLinkSchedule;
                    }
                    else
                    {
                        this.SelectedPrintCoverPageUserOption &= ~PrintCoverPageUserOptions.BallastLinkSchedule;
                    }

                    this.OnPropertyChanged("PrintCoverPage");
                    this.PublishReportParamsChanged(ReportType.BallastLinkSchedule);
                }
            }
        }

        /// <summary>
        /// Gets the Page Sizes list
        /// </summary>
        public List<FloorPlanReportPageType> PageSizes { get; private set; }

        /// <summary>
        /// Gets or sets the Selected Page Size
        /// </summary>
        public FloorPlanReportPageType SelectedPageSize
        {
            get
            {
                // When the metric system is off, the stored size is shown as its imperial
                // equivalent from ReportUtility.
                FloorPlanReportPageType selectedPageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ReportPageSize, PreferenceTypes.User);
                return ProjectModelView.IsMetricSystemEnabled ? selectedPageType : ReportUtility.GetEquivalentImperialPageSize(selectedPageType);
            }

            set
            {
                // The comparison uses the converted value from the getter, while the preference
                // stores the new value as given.
                if (this.SelectedPageSize != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ReportPageSize, PreferenceTypes.User, value);
                    this.RaisePropertyChangedEvent("SelectedPageSize");
                    this.PublishReportParamsChanged(ReportType.BallastLinkSchedule);
                }
            }
        }
    }
}
