/*
 * Backs the shade schedule report parameters panel. It holds the chosen grouping (by room or by
 * window), the column bit mask, the cover-page bit and the error, warning and deviation switches,
 * and saves most of them as local preferences through the PreferenceManager singleton. Initialize
 * builds the Views dictionary, loads the saved column mask and, where shade drawing mode is
 * supported, the saved switches. Selecting a report template makes that template's ViewOption
 * parameter the listened-to parameter and seeds SelectedValue from it. Every effective change ends
 * in PublishReportParamsChanged for ReportType.ShadeSchedule, so the report is rebuilt from the
 * current choices.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// View Model for Shading Schedule Report Parameters
/// </summary>
public class ShadeScheduleReportParametersViewModel : ReportParametersViewModelBase
{
    /// <summary>
    /// Holds the name of a ShadeScheduleReportViewOptions member, taken from the Views values. The
    /// grouping-dependent getters parse it back to the enum on every read.
    /// </summary>
    private string selectedValue;
    /// <summary>
    /// Holds the first template from the last accepted ObjectSelectedEvent. Its ViewOption
    /// parameter is the one kept in viewParameter.
    /// </summary>
    private ReportTemplateModelView selectedReportTemplate;

    #region Fields

    /// <summary>
    /// Cached copy of the saved column bit mask. Initialize loads it directly, and the
    /// SelectedColumnOption setter keeps the cache and the preference equal.
    /// </summary>
    private PreferenceEnumerations.ShadeScheduleReportColumnOptions selectedColumnOption;
    /// <summary>
    /// Is replaced only through AddRemovePropertyChangeListnerForViewOptionParameter, so the
    /// OnParameterChanged listener always follows the current parameter.
    /// </summary>
    private ReportTemplateParameterValueModelView viewParameter;
    /// <summary>
    /// The same group and name pair is used to read the mask in Initialize and to write it in
    /// SelectedColumnOption. Changing one key without the other would lose saved column choices.
    /// </summary>
    private const string shadeScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInShadeScheduleReport";
    private const string shadeScheduleReportColumnsOptionPreferenceName = "ShowShadeScheduleReportColumnsOptions";
    /// <summary>
    /// These keys address the cover-page bit mask. It is read and written on every access and never
    /// cached in a field.
    /// </summary>
    private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
    private const string printCoverPagePreferenceName = "PrintCoverPageOptions";
    private Project project;
    /// <summary>
    /// Defaults before preferences load: errors shown, warnings and deviations hidden.
    /// InitializeShadePreferenceOptions overwrites them only for products that support shade
    /// drawing mode.
    /// </summary>
    private bool isWarningVisible = false;
    private bool isDeviationVisible = false;
    private bool isErrorVisible = true;
    #endregion Fields

    /// <summary>
    /// Outside the design or bid phase, deviations start visible. Because this goes through the
    /// property, it also saves the preference and publishes a report change.
    /// </summary>
    public ShadeScheduleReportParametersViewModel()
    {
        if (!ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase)
        {
            this.IsDeviationVisible = true;
        }   
    }

    /// <summary>
    /// Keeps the switches in line with the project state. On a phase change, deviations follow the
    /// phase (shown only outside design or bid), warnings are hidden and errors are shown. When the
    /// quotation number becomes null or empty, errors are forced on. Each assignment goes through
    /// its setter, so a value is saved and republished only if it actually changes.
    /// </summary>
    protected override void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
    {
        base.Project_PropertyChanged(eventArgs);

        if (eventArgs.Value.PropertyName == nameof(ProjectModelView.IsProjectInDesignOrBidPhase))
        {
            if (!ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase)
            {
                this.IsDeviationVisible = true;
            }
            else
            {
                this.IsDeviationVisible = false;
            }
            this.IsWarningVisible = false;
            this.IsErrorVisible = true;
        }
        else if (eventArgs.Value.PropertyName == nameof(ProjectModelView.QuotationNumber) && String.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber))
        {
            this.IsErrorVisible = true;
        }
    }


    #region Methods

    #region Commands

    /// <summary>
    /// Gets the Command for Updating the Report View Option chosen
    /// </summary>
    public ICommand UpdateReportViewCommand { get; private set; }
    /// <summary>
    /// Gets the Command for Updating the Report Column Option chosen
    /// </summary>
    public ICommand UpdateReportColumnCommand { get; private set; }
    #endregion Commands

    /// <summary> 
    /// Gets the Root Model View of the Project. 
    /// </summary> 
    public AreaModelView RootModelView
    {
        get
        {
            // Always uses the root area of the first processor system, so at least one processor
            // system must exist when this is read.
            return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].RootAreaModelView;
        }
    }

    /// <summary>
    /// Gets or sets the ViewOptionParameter.
    /// </summary>
    public ReportTemplateParameterValueModelView ViewOptionParameter
    {
        get
        {
            return viewParameter;
        }
        // Swaps the listened-to parameter, then notifies bindings and republishes. There is no
        // equality check, so every assignment republishes even when it assigns the same parameter.
        private set
        {
            AddRemovePropertyChangeListnerForViewOptionParameter(value);
            OnPropertyChanged(nameof(this.ViewOptionParameter));

            base.PublishReportParamsChanged(ReportType.ShadeSchedule);
        }
    }

    /// <summary> 
    /// Ons Parameter changed. 
    /// </summary> 
    /// <param name="eventArgs">The event args.</param> 
    private void OnParameterChanged(PropertyChangeEventArgs eventArgs)
    {
        // Only a change to the parameter's Value refreshes the report. Changes to other properties
        // of the parameter are ignored.
        if (eventArgs.Value.PropertyName == nameof(ReportTemplateParameterValueModelView.Value))
        {
            base.PublishReportParamsChanged(ReportType.ShadeSchedule);
        }
    }

    /// <summary>
    /// Gets or sets the Selected Column Option
    /// </summary>
    public PreferenceEnumerations.ShadeScheduleReportColumnOptions SelectedColumnOption
    {
        get
        {
            return selectedColumnOption;
        }
        private set
        {
            // Saves the whole mask as an int, so the stored value combines all set options. For
            // example, with options of value 1 and 4 both set, 5 is stored.
            if (selectedColumnOption != value)
            {
                selectedColumnOption = value;
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(shadeScheduleReportColumnsOptionPreferenceGroup, shadeScheduleReportColumnsOptionPreferenceName, (int)selectedColumnOption, PreferenceTypes.Local);
                OnPropertyChanged(nameof(SelectedColumnOption));

                base.PublishReportParamsChanged(ReportType.ShadeSchedule);
            }
        }
    }

    /// <summary> 
    /// Gets or sets the Print Cover Page User Option
    /// </summary> 
    public bool PrintCoverPage
    {
        // True only when the PrintCoverPage bit is set in the stored mask, whatever other bits are
        // present.
        get => (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.ShadeSchedule) == PreferenceEnumerations.PrintCoverPageUserOptions.ShadeSchedule;
        set
        {
            // Only the PrintCoverPage bit is set or cleared, and the other bits in the stored mask
            // are left as they are. Each change is a read-modify-write against the preference
            // store.
            if (PrintCoverPage != value)
            {
                if (value)
                {
                    SelectedPrintCoverPageUserOption |= PreferenceEnumerations.PrintCoverPageUserOptions.ShadeSchedule;
                }
                else
                {
                    SelectedPrintCoverPageUserOption &= ~PreferenceEnumerations.PrintCoverPageUserOptions.ShadeSchedule;
                }
                OnPropertyChanged(nameof(PrintCoverPage));
                base.PublishReportParamsChanged(ReportType.ShadeSchedule);
            }
        }
    }

    /// <summary>
    /// Gets or sets the Print Cover Page User Option
    /// </summary>
    private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
    {
        // Reads and casts the stored int on each get and writes it back on each set, so
        // PrintCoverPage always reflects the current preference.
        get
        {
            return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.Local);
        }
        set
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.Local);
        }
    }


    /// <summary> 
    /// Gets a value indicating whether [show communication type column]. 
    /// </summary> 
    /// <value><c>true</c> if [show communication type column]; otherwise, <c>false</c>.</value> 
    public bool ShowCommunicationTypeColumn
    {
        get
        {
            // Column visibility comes from the display-options provider on every read. Bindings
            // re-read these properties only when OnReportTemplateSelected raises PropertyChanged
            // for them.
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowCommunicationTypeColumn;
        }
    }

    /// <summary> 
    /// Gets a value indicating whether [show shade style column]. 
    /// </summary> 
    /// <value><c>true</c> if [show shade style column]; otherwise, <c>false</c>.</value> 
    public bool ShowShadeStyleColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeStyleColumn;
        }
    }

    /// <summary> 
    /// Gets a value indicating whether [show shade technology column]. 
    /// </summary> 
    /// <value><c>true</c> if [show shade technology column]; otherwise, <c>false</c>.</value> 
    public bool ShowShadeTechnologyColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeTechnologyColumn;
        }
    }


    /// <summary> 
    /// Gets a value indicating whether [show shade operator column]. 
    /// </summary> 
    /// <value><c>true</c> if [show shade operator column]; otherwise, <c>false</c>.</value> 
    public bool ShowShadeOperatorColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeOperatorColumn;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show Draw Side column].
    /// </summary>
    /// <value><c>true</c> if Show Draw Side column otherwise, <c>false</c>.</value>
    public bool ShowDrawSideColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowDrawSideColumn;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show shade fullness column].
    /// </summary>
    /// <value><c>true</c> if [show shade fullness column]; otherwise, <c>false</c>.</value>
    public bool ShowShadeFullnessColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowShadeFullnessColumn;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show top treatment column].
    /// </summary>
    /// <value><c>true</c> if Show Top Treatment column otherwise, <c>false</c>.</value>
    public bool ShowTopTreatmentColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowTopTreatmentColumn;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show fabric type column].
    /// </summary>
    /// <value><c>true</c> if Show Fabric Type column otherwise, <c>false</c>.</value>
    public bool ShowFabricSelectionColumn
    {

        get
        {
            // This property reads the provider's fabric type flag, not a separately named fabric
            // selection flag.
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowFabricTypeColumn;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show fabric type column].
    /// </summary>
    /// <value><c>true</c> if Show Fabric Type column otherwise, <c>false</c>.</value>
    public bool ShowFabricDescriptionColumn
    {
        get
        {
            return ShadeScheduleReportDisplayOptionsProvider.GetDisplayOptions().ShowFabricDescriptionColumn;
        }
    }

    /// <summary> 
    /// Gets a value indicating whether [show window count type column]. 
    /// </summary> 
    /// <value><c>true</c> if [show window count column]; otherwise, <c>false</c>.</value> 
    public bool ShowWindowCountColumn
    {
        get
        {
            // Returns true only for QuantumResi or RadioRa3 when grouped by room (SortByGroup).
            // For other products the && stops before the parse. For these two products,
            // selectedValue must already hold a member name: a null value throws on ToString, and
            // a non-member name throws in Enum.Parse.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && (PreferenceEnumerations.ShadeScheduleReportViewOptions)Enum.Parse(typeof(PreferenceEnumerations.ShadeScheduleReportViewOptions), selectedValue.ToString()) == PreferenceEnumerations.ShadeScheduleReportViewOptions.SortByGroup)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show mount type column].
    /// </summary>
    /// <value><c>true</c> if Show Mount Type column otherwise, <c>false</c>.</value>
    [ValidProductTypes(ProductTypes = new ProductType[] {ProductType.QuantumResi, ProductType.RadioRA2})]
    public bool ShowMountTypeColumn
    {
        // Returns a constant true. Any product restriction rests on the ValidProductTypes
        // attribute, not on this getter.
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [show side channels column].
    /// </summary>
    /// <value><c>true</c> if Show Side Channels column otherwise, <c>false</c>.</value>
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.RadioRA2 })]
    public bool ShowSideChannelsColumn
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [is shade group number customizable].
    /// </summary>
    /// <value><c>true</c> if [is shade group number customizable]; otherwise, <c>false</c>.</value>
    public bool IsShadeGroupNumberCustomizable
    {
        get
        {
            // Group numbers are customizable in two cases: QuantumResi or RadioRa3 grouped by
            // window, or Palladiom grouped by room. For example, Palladiom with SortByWindow gives
            // false. Unlike ShowWindowCountColumn, the parse always runs, so selectedValue must
            // hold a member name for every product.
            PreferenceEnumerations.ShadeScheduleReportViewOptions selectedValueAsEnum =
                (PreferenceEnumerations.ShadeScheduleReportViewOptions)Enum.Parse(typeof(PreferenceEnumerations.ShadeScheduleReportViewOptions), selectedValue.ToString());

            return (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && selectedValueAsEnum == PreferenceEnumerations.ShadeScheduleReportViewOptions.SortByWindow)
                || (GulliverConfiguration.Instance.ProductType == ProductType.Palladiom && selectedValueAsEnum == PreferenceEnumerations.ShadeScheduleReportViewOptions.SortByGroup);
        }
    }

    /// <summary>
    /// Gets a value indicating whether [is power supply device customizable].
    /// </summary>
    /// <value><c>true</c> if [is power supply device customizable]; otherwise, <c>false</c>.</value>        
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.AdvancedPlatform, ProductType.ElevateRFDevelopment, ProductType.Palladiom })]
    public bool IsPowerSupplyDeviceCustomizable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether [is power type customizable].
    /// </summary>
    /// <value><c>true</c> if [is power Type customizable]; otherwise, <c>false</c>.</value>        
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi, ProductType.RadioRA2 })]
    public static bool IsPowerTypeCustomizable
    {
        // Is static, so it can be read without an instance, and always returns true.
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets or sets the selected value.
    /// </summary>
    /// <value>
    /// The selected value.
    /// </value>
    public string SelectedValue
    {
        get
        {
            return this.selectedValue;
        }

        set
        {
            // A null value throws on ToString, so null is never stored here. The setter notifies
            // IsShadeGroupNumberCustomizable and ShowWindowCountColumn as well because those
            // getters are derived from this value.
            this.selectedValue = value.ToString();
            // Writes the grouping into ViewOptionParameter, so that parameter must already be set.
            // OnReportTemplateSelected attaches it before assigning SelectedValue.
            this.UpdateReportView(this.selectedValue.ToString());
            this.OnPropertyChanged(nameof(this.SelectedValue));
            this.OnPropertyChanged(nameof(this.IsShadeGroupNumberCustomizable));
            this.OnPropertyChanged(nameof(this.ShowWindowCountColumn));
        }
    }

    /// <summary>
    /// Gets the Report Views which user can select to generate report.
    /// </summary>
    /// <value>
    /// Report Views which user can select to generate report.
    /// </value>
    public ObservableDictionary<string, string> Views { get; set;}

    /// <summary>
    /// Gets a value indicating whether Shade Templates are supported for the current ProductType.
    /// </summary>
    /// <value>
    /// <c>true</c> if Shade Templates are supported otherwise, <c>false</c>.
    /// </value>
    public bool IsShadeTemplatesSupported
    {
        get
        {
            return GulliverConfiguration.Instance.ProductType.IsShadeTemplateSupported();
        }
    }

    /// <summary>
    /// Gets a value indicating whether Drawable Shades are supported or not.
    /// </summary>
    /// <value>
    /// <c>true</c> if Drawable Shades are supported otherwise, <c>false</c>.
    /// </value>
    public bool IsDrawableShadeAvailable
    {
        get
        {
            // Requires both the project's drawing-mode support and template support for the
            // product type.
            return Project.Fetch().IsShadeDrawingModeSupported && this.IsShadeTemplatesSupported;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether Is Error Check Box Is Required
    /// </summary>
    public bool IsErrorVisible
    {
        get
        {
            return this.isErrorVisible;
        }
        set
        {
            // The preference is written before the field changes. Assigning the current value
            // again neither saves, notifies nor republishes. IsWarningVisible and
            // IsDeviationVisible follow the same order under their own preference keys.
            if (this.isErrorVisible != value)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsErrorVisibleInShadeScheduleReport, PreferenceTypes.Local, value);
                this.isErrorVisible = value;
                this.OnPropertyChanged(nameof(this.IsErrorVisible));
                base.PublishReportParamsChanged(ReportType.ShadeSchedule);
            }
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the Warning Check Box Is Visible.
    /// </summary>
    public bool IsWarningVisible
    {
        get
        {
            return this.isWarningVisible;
        }
        set
        {
            if (this.isWarningVisible != value)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeScheduleReport, PreferenceTypes.Local, value);
                this.isWarningVisible = value;
                this.OnPropertyChanged(nameof(this.IsWarningVisible));
                base.PublishReportParamsChanged(ReportType.ShadeSchedule);
            }
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the Deviation Check Box Is Visible.
    /// </summary>
    public bool IsDeviationVisible
    {
        get
        {
            return this.isDeviationVisible;
        }
        set
        {
            if (this.isDeviationVisible != value)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsDeviationVisibleInShadeScheduleReport, PreferenceTypes.Local, value);
                this.isDeviationVisible = value;
                this.OnPropertyChanged(nameof(this.IsDeviationVisible));
                base.PublishReportParamsChanged(ReportType.ShadeSchedule);
            }
        }
    }


    /// <summary>
    /// Initializes the Report.
    /// </summary>
    public override void Initialize()
    {
        // Maps each localized caption to an enum member name, so the UI shows text while
        // SelectedValue and the command receive a name that Enum.Parse accepts.
        this.Views = new ObservableDictionary<string, string>();
        this.Views.Add(languageManager.GetString(I18NStringKey.ShadesGroupedByRoom), PreferenceEnumerations.ShadeScheduleReportViewOptions.SortByGroup.ToString());
        this.Views.Add(languageManager.GetString(I18NStringKey.ShadesGroupedByWindow), PreferenceEnumerations.ShadeScheduleReportViewOptions.SortByWindow.ToString());
        base.Initialize();

        this.project = Project.Fetch();
        base.ParametersReportType = ReportType.ShadeSchedule;
        // Assigns the field directly and bypasses the setter, so loading the saved mask neither
        // writes it back nor publishes.
        this.selectedColumnOption = (PreferenceEnumerations.ShadeScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(shadeScheduleReportColumnsOptionPreferenceGroup, shadeScheduleReportColumnsOptionPreferenceName, PreferenceTypes.Local);
        // Overwrites the field defaults through the setters, which save and publish only when the
        // loaded value differs from the current one.
        this.InitializeShadePreferenceOptions();
    }

    #region Methods

    /// <summary>
    /// To Load all the Commands
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // Both commands take a string: a view-option member name for the report view, or a
        // column-option member name for the columns.
        this.UpdateReportViewCommand = new DelegateCommand<string>(this.UpdateReportView);
        this.UpdateReportColumnCommand = new DelegateCommand<string>(this.UpdateReportColumn);
    }
    /// <summary>
    /// Updates the Report View Option
    /// </summary>
    /// <param name="parameter"></param>
    private void UpdateReportView(string parameter)
    {
        // Writes the grouping into the template parameter. If that parameter raises a change for
        // Value, OnParameterChanged publishes too, so one selection may publish twice.
        this.ViewOptionParameter.Value = parameter;
        base.PublishReportParamsChanged(ReportType.ShadeSchedule);
    }

    /// <summary>
    /// Updates the Report Column Option
    /// </summary>
    /// <param name="parameter"></param>
    private void UpdateReportColumn(string parameter)
    {
        // A null parameter skips the toggle but still publishes.
        if (parameter != null)
        {
            PreferenceEnumerations.ShadeScheduleReportColumnOptions boundValue =
                (PreferenceEnumerations.ShadeScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.ShadeScheduleReportColumnOptions), parameter);

            // Toggles the bits: they are set if none is present and cleared otherwise. For
            // example, mask 0101 with flag 0100 gives 0001, and with flag 0010 gives 0111. If the
            // parsed value spans several bits and only some are set, the test is non-zero and all
            // of them are cleared.
            if ((this.SelectedColumnOption & boundValue) == 0)
            {
                this.SelectedColumnOption = this.SelectedColumnOption | boundValue;
            }
            else
            {
                this.SelectedColumnOption = this.SelectedColumnOption & ~boundValue;
            }
        }

        base.PublishReportParamsChanged(ReportType.ShadeSchedule);
    }

    /// <summary>
    /// Configures the event subscriptions.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // The filter passes on only ObjectSelectedEvents from this view's UIContext whose Data is
        // a ReportTemplateModelView array.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnReportTemplateSelected, e =>
            e.UIContext == UIContext &&
            e.Data is ReportTemplateModelView[], false);
    }

    /// <summary>
    /// Called when [report template selected].
    /// </summary>
    /// <param name="uiEventArgs">The ui event args.</param>
    private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
    {
        // An empty array is ignored, and with several templates only the first is used.
        if (uiEventArgs.Data is ReportTemplateModelView[] reportTemplates && reportTemplates.Length > 0)
        {
            this.selectedReportTemplate = reportTemplates[0];
            ReportTemplateParameterValueModelView viewOptionAsTemplateParameter = this.selectedReportTemplate.GetReportTemplateParameterValue(ReportFunctionParameterType.ShadeScheduleReportViewOption);
            // The parameter must be attached before SelectedValue is assigned, because that setter
            // writes into ViewOptionParameter through UpdateReportView.
            this.AddRemovePropertyChangeListnerForViewOptionParameter(viewOptionAsTemplateParameter);
            this.SelectedValue = viewOptionAsTemplateParameter.Value.ToString();
            // These column getters are computed from the provider, so bindings are told to re-read
            // them after a template change.
            OnPropertyChanged(nameof(ShowShadeTechnologyColumn));
            OnPropertyChanged(nameof(ShowShadeStyleColumn));
            OnPropertyChanged(nameof(ShowShadeOperatorColumn));
            OnPropertyChanged(nameof(ShowCommunicationTypeColumn));
            OnPropertyChanged(nameof(ShowTopTreatmentColumn));
            OnPropertyChanged(nameof(ShowFabricSelectionColumn));
            OnPropertyChanged(nameof(ShowFabricDescriptionColumn));
            OnPropertyChanged(nameof(ShowDrawSideColumn));
            OnPropertyChanged(nameof(ShowShadeFullnessColumn));
        }
    }

    /// <summary>
    /// Adds the remove property change listner for view option parameter.
    /// </summary>
    /// <param name="value">The value.</param>
    private void AddRemovePropertyChangeListnerForViewOptionParameter(ReportTemplateParameterValueModelView value)
    {
        // Detaches from the old parameter before replacing it, so OnParameterChanged never fires
        // for a parameter that is no longer current. Null is accepted for both the old and the new
        // parameter.
        if (this.ViewOptionParameter != null)
        {
            this.RemovePropertyChangeListener(this.ViewOptionParameter, OnParameterChanged);
        }

        this.viewParameter = value;

        if (this.ViewOptionParameter != null)
        {
            this.AddPropertyChangeListener(this.ViewOptionParameter, OnParameterChanged);
        }
    }

    /// <summary>
    /// Publishes the print page numbers changed.
    /// </summary>
    protected override void PublishReportPrintPageNumbersChanged()
    {
        // Marks the shared ShadeSchedule ReportOption as needing a refresh before the base
        // publishes, so the flag is already set when listeners react to the page-number change.
        ReportOption currectReport = ReportOption.GetAllOptions(false)
                                        .Where(report => report.ReportType == ReportType.ShadeSchedule)
                                        .FirstOrDefault();
        currectReport.IsReportRefreshRequired = true;
        base.PublishReportPrintPageNumbersChanged();
    }
    /// <summary>
    /// Initializes the shade preference options.
    /// </summary>
    private void InitializeShadePreferenceOptions()
    {
        // Saved switches are loaded only where the product supports shade drawing mode. Otherwise
        // the field defaults and the constructor's deviation setting stay.
        if(GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported())
        {
            this.IsWarningVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeScheduleReport, PreferenceTypes.Local);
            this.IsErrorVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsErrorVisibleInShadeScheduleReport, PreferenceTypes.Local);
            this.IsDeviationVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsDeviationVisibleInShadeScheduleReport, PreferenceTypes.Local);
        }
    }
    #endregion Methods
    #endregion Methods
}
