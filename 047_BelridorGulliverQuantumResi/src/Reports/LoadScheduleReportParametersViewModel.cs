/*
 * Holds the load schedule report options and turns every change into a
 * PublishReportParamsChanged(ReportType.LoadSchedule) call. Column choices are a flags value kept
 * in a field and saved as a user preference. The cover page choice is never held in this class; it
 * is read and written straight through the preference store. The view and sort choices are
 * parameter objects taken from whichever report template arrives in an ObjectSelectedEvent for
 * this view's UIContext. Initialize fills the combo lists and loads the saved columns, the two
 * commands set the view or toggle columns, and listeners on the parameter objects catch edits to
 * their Value.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Represents Load Schedule Report Parameters View Model
    /// </summary>
    public class LoadScheduleReportParametersViewModel : ReportParametersViewModelBase
    {
        #region Private Members

        /// <summary>
        /// First template from the most recent non-empty selection event; null until one arrives.
        /// </summary>
        ReportTemplateModelView selectedReportTemplate;
        /// <summary>
        /// Column flags currently shown; loaded from the preference in Initialize and written back
        /// by the SelectedColumnOption setter.
        /// </summary>
        PreferenceEnumerations.LoadScheduleReportColumnOptions selectedColumnOption;

        /// <summary>
        /// Backing fields for the view and sort parameters. They are only reassigned inside the
        /// AddRemove helpers, so the change listener always moves together with the field.
        /// </summary>
        ReportTemplateParameterValueModelView viewParameter;
        ReportTemplateParameterValueModelView sortParameter;
        #endregion 

        #region Commands
        
        /// <summary>
        /// Command which fires when user clicks a report sirt option radio button.
        /// </summary>
        public ICommand UpdateReportViewCommand { get; private set; }

        /// <summary>
        /// Command which fires when user clicks a report column options radio button.
        /// </summary>
        public ICommand UpdateReportColumnCommand { get; private set; }

        #endregion Commands

        #region Properties
        /// <summary>
        /// Reads through the project singleton on every access and takes the root area of the first
        /// processor system in the collection.
        /// </summary>
        public AreaModelView RootModelView
        {
            get { return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].RootAreaModelView; }
        }

        /// <summary>
        /// Group and name together form the preference key, and the column flags are stored under
        /// it as an int.
        /// </summary>
        const string loadScheduleReportColumnsOptionPreferenceGroup = @"ShowColumnsOptionsInLoadScheduleReport";
        const string loadScheduleReportColumnsOptionPreferenceName = @"ShowLoadScheduleReportColumnsOptions";

        /// <summary>
        /// Key for the cover page flags, which are stored as an int and read fresh on every use.
        /// </summary>
        const string printCoverPagePreferenceGroup = @"PrintCoverPageUserOptions";
        const string printCoverPagePreferenceName = @"PrintCoverPageOptions";

        /// <summary>
        /// To specify the report view. To show report with assigned space name, fixture name, or only fixture name.
        /// </summary>
        public ReportTemplateParameterValueModelView ViewOptionParameter
        {
            get
            {
                return viewParameter;
            }
            private set
            {
                // Swaps the listener and the backing field in one step. The incoming value is not
                // compared with the current one, so every assignment raises a change and publishes
                // a refresh.
                AddRemovePropertyChangeListnerForViewOptionParameter(value);
                OnPropertyChanged("ViewOptionParameter");
                PublishReportParamsChanged(ReportType.LoadSchedule);
            }
        }

        /// <summary>
        /// To specify the report sort option. To sort list based on space Id or location.
        /// </summary>
        public ReportTemplateParameterValueModelView SortOptionParameter
        {
            get
            {
                return sortParameter;
            }
            private set
            {
                // Same sequence as ViewOptionParameter: move the listener, notify, then publish a
                // refresh.
                AddRemovePropertyChangeListnerForSortOptionParameter(value);
                OnPropertyChanged("SortOptionParameter");
                PublishReportParamsChanged(ReportType.LoadSchedule);
            }
        }

        /// <summary>
        /// Whenever an parameter is changed update view.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnParameterChanged(PropertyChangeEventArgs eventArgs)
        {
            // Parameter objects may report changes to other properties; only a change to Value
            // causes a report refresh.
            if (eventArgs.Value.PropertyName == "Value") 
                PublishReportParamsChanged(ReportType.LoadSchedule);
        }

        /// <summary>
        /// Gets or Sets the load schedule column option vales.
        /// </summary>
        public PreferenceEnumerations.LoadScheduleReportColumnOptions SelectedColumnOption
        {
            get { return selectedColumnOption; }
            private set
            {
                // The guard keeps a repeated value from rewriting the preference and publishing a
                // needless refresh.
                if (selectedColumnOption != value)
                {
                    selectedColumnOption = value;
                    // Saved before the change is announced, so anything reacting to the
                    // notification already finds the new value in the preference store.
                    PreferenceManager.Instance.SetPreferenceValue(loadScheduleReportColumnsOptionPreferenceGroup, loadScheduleReportColumnsOptionPreferenceName, (int)selectedColumnOption, PreferenceTypes.UserPreference);
                    OnPropertyChanged("SelectedColumnOption");
                    PublishReportParamsChanged(ReportType.LoadSchedule);
                }
            }
        }


        /// <summary>
        /// Gets or Sets print cover page value
        /// </summary>
        public bool PrintCoverPage
        {
            // Read straight from the preference each time. Only the Title bit decides the answer,
            // and other bits are ignored.
            get { return (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.LoadSchedule) == PreferenceEnumerations.PrintCoverPageUserOptions.LoadSchedule; }
            set
            {
                if (PrintCoverPage != value)
                {
                    // Only the Title bit is set or cleared, and any other bits in the stored value
                    // are kept. For example, a stored value of Title plus one other flag becomes
                    // just that other flag when the box is unchecked.
                    if (value)
                        SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.LoadSchedule;
                    else
                        SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.LoadSchedule;

                    OnPropertyChanged("PrintCoverPage");
                    PublishReportParamsChanged(ReportType.LoadSchedule);
                }
            }
        }

        /// <summary>
        /// Gets or Sets Selected Print Cover Page User Options
        /// </summary>
        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            // Each get and set goes to the preference store, so a compound assignment such as |=
            // reads the stored value first and then writes the new one.
            get { return (PreferenceEnumerations.PrintCoverPageUserOptions)PreferenceManager.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.UserPreference); }
            set { PreferenceManager.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.UserPreference); }
        }

        /// <summary>
        /// To specify whether to include Zone Number (Logical Zone).
        /// </summary>
        [ValidProductTypes(ProductTypes=new ProductType[]{ProductType.Quantum, ProductType.RadiRA3})]
        public bool IsZoneNumberCustomizable
        {
            get
            {
                // The Is...Customizable getters return constants; the product types listed in
                // their attributes are the only per-product data attached to them.
                return true;
            }
        }

        /// <summary>
        /// To specify whether to include Emergency Demand Level column.
        /// </summary>
        public static bool IsEmergencyCustomizable
        {
            // Static, as are IsNightlightCustomizable and IsLoopAddressCustomizable; the other
            // flags are instance properties.
            get
            {
                return true;
            }
        }

        [ValidProductTypesAttribute(ProductTypes = new ProductType[] { ProductType.RadiWAVE, ProductType.RadiNet, ProductType.Lumaris })]
        public bool IsVoltageCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// To specify whether to include the Load Feed column.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.RadiRA3})]
        public bool IsFeedCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Have AFCI Checkout fields.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.RadiRA3 })]
        public bool IsAFCICustomizable
        {
            get
            {
                // This getter and IsAssignedToCustomizable return false; the other constant flags
                // here return true.
                return false;
            }
        }

        /// <summary>
        /// Determines whether to show interface column or not.
        /// </summary>
        public bool IsInterfaceCustomizable
        {
            get
            {
                return true;
            }
        }

        public bool IsInterfaceQuantityCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether to show high end column or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.RadiRA3 })]
        public bool IsHighEndCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether to show low end column or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.RadiRA3 })]
        public bool IsLowEndCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether to show manual override column or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.RadiRA3 })]
        public bool IsManualOverrideCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether to show report view option or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Lumaris, ProductType.RadiWAVE, ProductType.RadiNet })]
        public bool IsReportViewOptionsShouldVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether to show assigned to column or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.RadiRA3 })]
        public bool IsAssignedToCustomizable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether to show nightlight column or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadiWAVE, ProductType.RadiNet, ProductType.Lumaris })]
        public static bool IsNightlightCustomizable
        {
            get
            {
                return true;
            }
        }

        public bool IsELCDModelNumberCustomizable
        {
            get
            {
                // Not constant: it asks the current project on every read, and
                // OnReportTemplateSelected raises a change for this property so bindings read it
                // again.
                return Project.Fetch().AreELCDsAvailable;
            }
        }

        /// <summary>
        /// Determines whether to show loop Address column or not.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadiWAVE,ProductType.Quantum,ProductType.RadiRA3 })]
        public static bool IsLoopAddressCustomizable
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Load the Items for Views combo.
        /// </summary>
        public ObservableDictionary<string, string> Views { get; set; }

        /// <summary>
        /// Load the Items for To Sort By combo.
        /// </summary>
        public ObservableDictionary<string, string> SortBy { get; set; }

        #endregion Properties

        #region APIs

        /// <summary>
        /// Initialize the View Model.
        /// </summary>
        public override void Initialize()
        {
            // In both dictionaries the keys are localized display text and the values are enum
            // member names produced by ToString.
            Views = new ObservableDictionary<string, string>();
            SortBy = new ObservableDictionary<string, string>()
            {
                {languageManager.GetString(I18NStringKey.Location),  PreferenceEnumerations.LoadScheduleReportSortOptions.Location.ToString() },
                {languageManager.GetString(I18NStringKey.ID), PreferenceEnumerations.LoadScheduleReportSortOptions.ID.ToString() }
            };
            Views.Add(languageManager.GetString(I18NStringKey.AreaForFixtureDescription), PreferenceEnumerations.LoadScheduleReportViewOptions.AreaForFixtureDescription.ToString());
            // The fixture-name-only entry maps to the LoadControlPointDescription member, so the
            // display text and member name differ here.
            Views.Add(languageManager.GetString(I18NStringKey.FixtureNameOnly), PreferenceEnumerations.LoadScheduleReportViewOptions.LoadControlPointDescription.ToString());

            base.Initialize();
            ParametersReportType = ReportType.LoadSchedule;
            // Assigned to the field rather than the property, so loading neither writes the
            // preference back nor publishes a refresh. The stored int is cast straight to the
            // flags type.
            selectedColumnOption = (PreferenceEnumerations.LoadScheduleReportColumnOptions)PreferenceManager.Instance.GetPreferenceValue(loadScheduleReportColumnsOptionPreferenceGroup, loadScheduleReportColumnsOptionPreferenceName, PreferenceTypes.UserPreference);

        }


        /// <summary>
        /// Configure commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands take a string parameter: a view option value for the first and a
            // column flag name for the second.
            UpdateReportViewCommand = new DelegateCommand<string>(UpdateReportView);
            UpdateReportColumnCommand = new DelegateCommand<string>(UpdateReportColumn);
        }

        /// <summary>
        /// Method used for update the view.
        /// </summary>
        private void UpdateReportView(string parameter)
        {
            // Needs a template to have been selected first. viewParameter is only set from
            // OnReportTemplateSelected and is null before that.
            ViewOptionParameter.Value = parameter;
            PublishReportParamsChanged(ReportType.LoadSchedule);
        }

        /// <summary>
        /// Method used for update the column.
        /// </summary>
        private void UpdateReportColumn(string parameter)
        {
            // The parameter must name a member of the column enum; Enum.Parse throws
            // ArgumentException for any other text.
            PreferenceEnumerations.LoadScheduleReportColumnOptions paramValue = (PreferenceEnumerations.LoadScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.LoadScheduleReportColumnOptions), parameter);

            // Toggles the column. If the AND with the current selection equals None, the parsed
            // flag is added; otherwise it is removed. Calling twice with the name of a shown
            // column hides it and then shows it again. Each change goes through the setter, which
            // saves the preference.
            if ((SelectedColumnOption & paramValue)==PreferenceEnumerations.LoadScheduleReportColumnOptions.None)
                SelectedColumnOption |= paramValue;
            else
                SelectedColumnOption &= ~paramValue;

            PublishReportParamsChanged(ReportType.LoadSchedule);
        }

        /// <summary>
        /// Configure event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter drops events raised for other UI contexts and events whose data is not an
            // array of report templates.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnReportTemplateSelected, (args) => args.UIContext == UIContext && args.Data is ReportTemplateModelView[]);

        }

        /// <summary>
        /// Whne report template selected, set selectedReportTemplate
        /// </summary>
        private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
        {
            ReportTemplateModelView[] reportTemplateModelViews = uiEventArgs.Data as ReportTemplateModelView[];

            // A null or empty array leaves the current template and parameters untouched.
            if (reportTemplateModelViews != null && reportTemplateModelViews.Length > 0)
            {
                selectedReportTemplate = reportTemplateModelViews[0];
                // Calls the helpers directly instead of the property setters. A template switch
                // therefore moves the listeners without raising property changes or publishing a
                // refresh.
                AddRemovePropertyChangeListnerForViewOptionParameter(selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.LoadScheduleReportViewOption));
                AddRemovePropertyChangeListnerForSortOptionParameter(selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.LoadScheduleReportSortOption));
                this.OnPropertyChanged("IsELCDModelNumberCustomizable");
            }
        }
        
        /// <summary>
        /// Detaches from the old parameter before replacing the field; otherwise the old object
        /// would go on calling OnParameterChanged. A null value leaves nothing attached.
        /// </summary>
        private void AddRemovePropertyChangeListnerForViewOptionParameter(ReportTemplateParameterValueModelView value)
        {
            if (ViewOptionParameter != null)
                RemovePropertyChangeListener(ViewOptionParameter, OnParameterChanged);

            viewParameter = value;

            if (ViewOptionParameter != null)
                this.AddPropertyChangeListener(ViewOptionParameter, OnParameterChanged);
        }

        /// <summary>
        /// Same detach, replace and attach pattern as the view helper, applied to the sort
        /// parameter.
        /// </summary>
        private void AddRemovePropertyChangeListnerForSortOptionParameter(ReportTemplateParameterValueModelView value)
        {
            if (SortOptionParameter != null)
                RemovePropertyChangeListener(SortOptionParameter, OnParameterChanged);

            sortParameter = value;

            if (SortOptionParameter != null)
                this.AddPropertyChangeListener(SortOptionParameter, OnParameterChanged);
        }


        /// <summary>
        /// Overrid method used for enable report refresh after changing page break value
        /// </summary>
        protected override void PublishReportPrintPageNumbersChanged()
        {
            // A LoadSchedule entry must exist in GetAllOptions(false), because the result of
            // FirstOrDefault is used without a null check.
            ReportOption loadScheduleReport = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.LoadSchedule).FirstOrDefault();
            loadScheduleReport.IsReportRefreshRequired = true;
            
            // The refresh flag is set before the base class publishes the page number change.
            base.PublishReportPrintPageNumbersChanged();
        }

        #endregion APIs
    }
}
