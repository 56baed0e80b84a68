/*
 * Holds the user's device installation report options: which columns appear, colour printing, and
 * whether a cover page prints. Each option is persisted as a system preference. Each change raises
 * a property notification and publishes a report-parameters-changed event for the device
 * installation report. Initialize must run before the values are read, because it loads the column
 * and colour choices from preferences into backing fields. The cover page choice, in contrast, is
 * read from and written to preferences on every access. The column command toggles one column flag
 * per call, and a template-selection event records the first selected template.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Practices.Composite.Events;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// The ViewModel for the device installation report parameters
/// </summary>
/// <seealso cref="ReportParametersViewModelBase" />
public class DeviceInstallationReportParametersViewModel : ReportParametersViewModelBase
{
    /// <summary>
    /// The selected report template
    /// </summary>
    private ReportTemplateModelView selectedReportTemplate;

    /// <summary>
    /// The device installation report column option preference group
    /// </summary>
    private const string deviceInstallationReportColumnOptionPreferenceGroup = "ShowColumnsOptionsInDeviceInstallationReport";

    /// <summary>
    /// The device installation report column option preference name
    /// </summary>
    private const string deviceInstallationReportColumnOptionPreferenceName = "ShowDeviceInstallationReportColumnsOptions";

    /// <summary>
    /// The device installation report column option preference name for RA3 product
    /// </summary>
    private const string deviceInstallationReportColumnOptionPreferenceNameForRA3 = "ShowDeviceInstallationReportColumnsOptionsForRA3";

    /// <summary>
    /// The device installation preference group
    /// </summary>
    private const string deviceInstallationReportPrintOptionPreferenceGroup = "DeviceInstallationReportPrintOptionPreferenceGroup";

    /// <summary>
    /// The print in color preference name
    /// </summary>
    private const string printInColorPreferenceName = "PrintInColor";

    /// <summary>
    /// The print cover page preference group
    /// </summary>
    private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

    /// <summary>
    /// The print cover page preference name
    /// </summary>
    private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

    /// <summary>
    /// isPrintColorSelected backing field
    /// </summary>
    private bool isPrintColorSelected = true;

    /// <summary>
    /// The selected column option
    /// </summary>
    private DeviceInstallationReportColumnOptions selectedColumnOption;

    /// <summary>
    /// Gets the update report column command
    /// </summary>
    /// <value>The update report column command.</value>
    public ICommand UpdateReportColumnCommand { get; private set; }

    /// <summary>
    /// Gets the name of the device installation report column option preference.
    /// </summary>
    /// <value>The name of the device installation report column option preference.</value>
    private string DeviceInstallationReportColumnOptionPreferenceName
    {
        // RA3 products store their column choice under a separate preference name, so each product
        // line keeps its own selection.
        get
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                return deviceInstallationReportColumnOptionPreferenceNameForRA3;
            }
            else
            {
                return deviceInstallationReportColumnOptionPreferenceName;
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to print cover page.
    /// </summary>
    /// <value><c>true</c> if print cover page; otherwise, <c>false</c>.</value>
    public bool PrintCoverPage
    {
        get
        {
            // The cover page choice has no backing field, so the preference is read on every get.
            // Checked is tested as one flag among any others in the stored value.
            return (this.SelectedPrintCoverPageUserOption & PrintCoverPageUserOptions.DeviceInstallation) == PrintCoverPageUserOptions.DeviceInstallation;
        }

        set
        {
            // Comparing against the currently stored state avoids a preference write and an event
            // when the value has not changed.
            if (this.PrintCoverPage != value)
            {
                if (value)
                {
                    this.SelectedPrintCoverPageUserOption |= PrintCoverPageUserOptions.DeviceInstallation;
                }
                else
                {
                    // Clearing with AND-NOT removes only the Checked flag and leaves the other
                    // bits of the stored option as they were.
                    this.SelectedPrintCoverPageUserOption &= ~PrintCoverPageUserOptions.DeviceInstallation;
                }

                this.OnPropertyChanged(nameof(this.PrintCoverPage));
                this.PublishReportParamsChanged(ReportType.DeviceInstallation);
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected print cover page user option.
    /// </summary>
    /// <value>The selected print cover page user option.</value>
    private PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
    {
        get
        {
            // The stored preference value is cast directly to the flags enum.
            return (PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.System);
        }

        set
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value, PreferenceTypes.System);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether Print In Color is selected
    /// </summary>
    /// <value>
    /// <c>true</c> if Print In Color is checked, otherwise <c>false</c>.
    /// </value>
    public bool IsPrintColorSelected
    {
        get
        {
            return this.isPrintColorSelected;
        }

        set
        {
            // The backing field starts as true until Initialize loads the stored preference.
            if (this.isPrintColorSelected != value)
            {
                this.isPrintColorSelected = value;
                
                if (value)
                {
                    // Colour is stored as 1 and no colour as 0, which matches the == 1 test in
                    // Initialize.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(deviceInstallationReportPrintOptionPreferenceGroup, printInColorPreferenceName, 1, PreferenceTypes.System);
                }
                else
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(deviceInstallationReportPrintOptionPreferenceGroup, printInColorPreferenceName, 0, PreferenceTypes.System);
                }

                this.RaisePropertyChangedEvent(nameof(this.IsPrintColorSelected));
                this.PublishReportParamsChanged(ReportType.DeviceInstallation);
            }
        }
    }

    /// <summary>
    /// Gets the selected column option.
    /// </summary>
    /// <value>The selected column option.</value>
    public DeviceInstallationReportColumnOptions SelectedColumnOption
    {
        get
        {
            return this.selectedColumnOption;
        }

        // The setter is private, so column changes come only through UpdateReportColumn.
        private set
        {
            if (this.selectedColumnOption != value)
            {
                this.selectedColumnOption = value;
                // The flags are persisted as their integer value under the product-specific
                // preference name.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(deviceInstallationReportColumnOptionPreferenceGroup, this.DeviceInstallationReportColumnOptionPreferenceName, (int)this.selectedColumnOption, PreferenceTypes.System);
                this.OnPropertyChanged(nameof(this.SelectedColumnOption));
                this.PublishReportParamsChanged(ReportType.DeviceInstallation);
            }
        }
    }

    /// <summary>
    /// Updates the report column.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateReportColumn(string parameter)
    {
        // The command parameter must be an enum member name or number; any other text makes
        // Enum.Parse throw.
        DeviceInstallationReportColumnOptions ColumnSelectedOption = (DeviceInstallationReportColumnOptions)Enum.Parse(typeof(DeviceInstallationReportColumnOptions), parameter);

        // Toggles the flag. With a selection of 5 and a parameter of 4, 5 & 4 is non-zero, so the
        // result is 5 & ~4 = 1. With a parameter of 2, the flag is added and the selection becomes
        // 7.
        if ((this.SelectedColumnOption & ColumnSelectedOption) == 0)
        {
            this.SelectedColumnOption |= ColumnSelectedOption;
        }
        else
        {
            this.SelectedColumnOption &= ~ColumnSelectedOption;
        }

        // This publishes even when the setter above has already published for the same change.
        this.PublishReportParamsChanged(ReportType.DeviceInstallation);
    }

    /// <summary>
    /// Method used to initialize the module
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        this.ParametersReportType = ReportType.DeviceInstallation;
        // The backing fields are assigned directly, so loading writes nothing back to preferences
        // and raises no change events.
        this.selectedColumnOption = (DeviceInstallationReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(deviceInstallationReportColumnOptionPreferenceGroup, this.DeviceInstallationReportColumnOptionPreferenceName, PreferenceTypes.System);
        // The preference is converted through its text. Any value other than 1, including 0, means
        // no colour, and non-numeric text makes int.Parse throw.
        this.isPrintColorSelected = int.Parse(Singleton<PreferenceManager>.Instance.GetPreferenceValue(deviceInstallationReportPrintOptionPreferenceGroup, printInColorPreferenceName, PreferenceTypes.System).ToString()) == 1;
    }

    /// <inheritdoc />
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // The command hands its string parameter straight to UpdateReportColumn.
        this.UpdateReportColumnCommand = new DelegateCommand<string>(this.UpdateReportColumn);
    }

    /// <inheritdoc />
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Only ObjectSelectedEvent arguments for this view model's own UI context that carry a
        // ReportTemplateModelView array are handled. The filter casts the arguments to
        // UIEventArgs<object>.
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
            this.OnReportTemplateSelected,
            args => ((UIEventArgs<object>)args).UIContext == this.UIContext && ((UIEventArgs<object>)args).Data is ReportTemplateModelView[],
            false);
    }

    /// <inheritdoc />
    protected override void PublishReportPrintPageNumbersChanged()
    {
        // Marks the device installation report option as needing a refresh before the base class
        // publishes the page-number change.
        ReportOption report = ReportOption.GetAllOptions(false)
                                .Where(report => report.ReportType == ReportType.DeviceInstallation)
                                .FirstOrDefault();

        report.IsReportRefreshRequired = true;
        base.PublishReportPrintPageNumbersChanged();
    }

    /// <summary>
    /// Gets called when report template is selected.
    /// </summary>
    /// <param name="uiEventArgs">The UI event arguments.</param>
    private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
    {
        // An empty array is ignored, so the previous template is kept. Otherwise only the first
        // element is kept.
        if (((UIEventArgs<object>)uiEventArgs).Data is ReportTemplateModelView[] reportTemplateModelViews
            && reportTemplateModelViews.Length > 0)
        {
            this.selectedReportTemplate = reportTemplateModelViews[0];
        }
    }
}
