/*
 * Backs the panel schedule report's settings panel: cover page, visible columns, page size, and
 * whether ELCDs exist. Cover page and page size read and write personal preferences on every
 * access. The column selection is kept in a field that Initialize loads from its preference and
 * that is written back whenever it changes. Columns are toggled one at a time through
 * UpdateReportColumnCommand, which takes a column name as a string. Each real change raises a
 * property notification and publishes a panel schedule parameters change, and selecting templates
 * in this UI context re-notifies AreELCDsAvailable.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Point = System.Windows.Point;

    /// <summary>
    /// The Panel Schedule Parameters View Model class.
    /// </summary>
    public class PanelScheduleReportParametersViewModel : ReportParametersViewModelBase
    {
        /// <summary>
        /// The Panel Schedule report column option preference group name.
        /// </summary>
        private const string panelScheduleReportColumnOptionPreferenceGroup = "ShowColumnsOptionsInPanelScheduleReport";

        /// <summary>
        /// The Panel Schedule report column option preference name.
        /// </summary>
        private const string panelScheduleReportColumnOptionPreferenceName = "ShowPanelScheduleReportColumnsOptions";

        /// <summary>
        /// The Panel Schedule report print option preference group name.
        /// </summary>
        private const string panelScheduleReportPrintOptionPreferenceGroup = "PanelScheduleReportPrintOptionPreferenceGroup";

        /// <summary>
        /// The Cover Page preference group name.
        /// </summary>
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

        /// <summary>
        /// The Cover Page preference name.
        /// </summary>
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        
        /// <summary>
        /// The column option.
        /// </summary>
        private PreferenceEnumerations.PanelScheduleReportColumnOptions selectedColumnOption;

        /// <summary>
        /// Gets the UpdateReportColumnCommand command on the page.
        /// </summary>
        /// <value>The update report column command.</value>
        public ICommand UpdateReportColumnCommand { get; private set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether Print Cover Page is selected by user.
        /// </summary>
        /// <value><c>true</c> if Print Cover Page is selected; otherwise, <c>false</c>.</value>
        public bool PrintCoverPage
        {
            get
            {
                // Tests only the panel-schedule bit of the flags value that the one-line view
                // model also reads and writes.
                return ((SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.PanelSchedule) == PreferenceEnumerations.PrintCoverPageUserOptions.PanelSchedule);
            }

            set
            {
                if (this.PrintCoverPage != value)
                {
                    if (value)
                    {
                        // The read-modify-write through SelectedPrintCoverPageUserOption keeps the
                        // one-line bit as stored.
                        this.SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.PanelSchedule;
                    }
                    else
                    {
                        this.SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.PanelSchedule;
                    }

                    this.OnPropertyChanged("PrintCoverPage");
                    this.PublishReportParamsChanged(ReportType.PanelSchedule);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected print cover page user option.
        /// </summary>
        /// <value>The selected print cover page user option.</value>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                // Same group and name as the one-line view model, so both views see one shared
                // flags value.
                return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.PersonalPreference);
            }

            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.PersonalPreference);
            }
        }

        /// <summary>
        /// Gets or sets the column option.
        /// </summary>
        /// <value>The column option.</value>
        public PreferenceEnumerations.PanelScheduleReportColumnOptions SelectedColumnOption
        {
            get
            {
                return this.selectedColumnOption;
            }

            private set
            {
                // Only a real change is stored and announced; assigning the current flags writes
                // nothing and publishes nothing.
                if (this.selectedColumnOption != value)
                {
                    this.selectedColumnOption = value;
                    // The flags are saved as an int under the same group and name that Initialize
                    // reads them from.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(panelScheduleReportColumnOptionPreferenceGroup, panelScheduleReportColumnOptionPreferenceName, (int)this.selectedColumnOption, PreferenceTypes.PersonalPreference);

                    this.OnPropertyChanged("SelectedColumnOption");
                    this.PublishReportParamsChanged(ReportType.PanelSchedule);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether any project device in the design has ELCD.
        /// </summary>
        public bool AreELCDsAvailable => Project.Fetch().AreELCDsAvailable;

        /// <summary>
        /// Gets or sets the available page sizes.
        /// </summary>
        /// <value>The page sizes.</value>
        public List<FloorPlanReportPageType> PageSizes { get; private set; }

        /// <summary>
        /// Gets or sets the selected page size.
        /// </summary>
        /// <value>The selected page size.</value>
        public FloorPlanReportPageType SelectedPageSize
        {
            get
            {
                var page = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.PanelScheduleReportPageType, PreferenceTypes.PersonalPreference);

                // With metric enabled the stored page is returned as is; otherwise it passes
                // through GetEquivalentImperialPageSize, so the value shown may differ from the
                // one stored.
                return ProjectModelView.IsMetricSystemEnabled ? page : page.GetEquivalentImperialPageSize();
            }

            set
            {
                // The comparison uses the mapped getter value, so under imperial units, assigning
                // a value equal to the mapped one writes nothing even if the raw stored value
                // differs.
                if (this.SelectedPageSize != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PanelScheduleReportPageType, PreferenceTypes.PersonalPreference, value);
                    this.RaisePropertyChangedEvent("SelectedPageSize");
                    this.PublishReportParamsChanged(ReportType.PanelSchedule);
                }
            }
        }

        /// <summary>
        /// Update the report column.
        /// </summary>
        /// <param name="parameter"> name of the column. </param>
        private void UpdateReportColumn(string parameter)
        {
            // Enum.Parse is case-sensitive and throws for a name that is not a member of the
            // column enum.
            var column = (PreferenceEnumerations.PanelScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.PanelScheduleReportColumnOptions), parameter);
            // A column with none of its bits selected is added, and a column with any of its bits
            // selected is removed entirely. For example, with selection A|B, toggling B gives A,
            // and toggling B again gives A|B.
            if ((this.SelectedColumnOption & column) == PreferenceEnumerations.PanelScheduleReportColumnOptions.None)
            {
                // Going through the SelectedColumnOption setter saves the preference, raises the
                // notification and publishes, whenever the flags actually change.
                this.SelectedColumnOption |= column;
            }
            else
            {
                this.SelectedColumnOption &= ~column;
            }

            // This publish runs on every toggle, after whatever the setter did.
            this.PublishReportParamsChanged(ReportType.PanelSchedule);
        }

        /// <summary>
        /// Called when the object initializes.
        /// </summary>
        public override void Initialize()
        {
            // base.Initialize runs first. The column flags are then loaded into the field
            // directly, bypassing the setter, so loading neither writes the preference back nor
            // publishes a change.
            base.Initialize();
            this.ParametersReportType = ReportType.PanelSchedule;
            this.selectedColumnOption = (PreferenceEnumerations.PanelScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(panelScheduleReportColumnOptionPreferenceGroup, panelScheduleReportColumnOptionPreferenceName, PreferenceTypes.PersonalPreference);
            // Page sizes are built last, after the report type and column flags are set.
            this.PopulatePageSizes();
        }

        /// <summary>
        /// Populates the available page sizes.
        /// </summary>
        private void PopulatePageSizes()
        {
            // Starts from ANSI B and ANSI E, passes them through
            // ReportUtility.AddMetricPageSizesIfEnabled, and stores the result as a new list on
            // each call.
            this.PageSizes = ReportUtility.AddMetricPageSizesIfEnabled(new List<FloorPlanReportPageType>
                                                                       {
                                                                           FloorPlanReportPageType.ANSIBSize,
                                                                           FloorPlanReportPageType.AnsiE
                                                                       }).ToList();
        }

        /// <summary>
        /// Configures all the commands on the page.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command is created after the base commands; its string parameter is the column
            // name that UpdateReportColumn parses.
            this.UpdateReportColumnCommand = new DelegateCommand<string>(this.UpdateReportColumn);
        }

        /// <summary>
        /// Publish ReportParams is changed event with print page number changes.
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            (from report in ReportOption.GetAllOptions(false)
            where report.ReportType == ReportType.PanelSchedule
            select report).FirstOrDefault().IsReportRefreshRequired = true;
            // The panel schedule report option is marked for refresh before the base publishes the
            // print page number change.
            base.PublishReportPrintPageNumbersChanged();
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only ObjectSelectedEvents from this view model's own UI context that carry a
            // template array are handled.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnReportTemplateSelected, args => args.UIContext == this.UIContext && args.Data is ReportTemplateModelView[]);
        }

        /// <summary>
        /// Event Delegate for Report Template selected event.
        /// </summary>
        /// <param name="uiEventArgs">Event args.</param>
        private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
        {
            // A null or empty array is ignored. Any non-empty selection makes the binding re-read
            // AreELCDsAvailable, which fetches the project on each read.
            var templates = uiEventArgs.Data as ReportTemplateModelView[];
            if (templates != null && templates.Length > 0)
            {
                this.OnPropertyChanged("AreELCDsAvailable");
            }
        }
    }
}
