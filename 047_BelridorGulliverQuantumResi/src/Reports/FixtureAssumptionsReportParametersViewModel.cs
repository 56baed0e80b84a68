/*
 * Backs the fixture-assumptions report settings and keeps the column choice, cover-page flag and
 * custom notes as global preferences. Initialize must run first, because it loads the saved column
 * option into a field and sets the report type. Each setter acts only when the value actually
 * changes. It then writes the preference, raises change notification and publishes a
 * parameters-changed event for this report. The column-visibility flags are recomputed from
 * project data on each read. A report-template selection on this view's context re-notifies them
 * so bound controls refresh.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Drawing.Imaging;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class FixtureAssumptionsReportParametersViewModel : ReportParametersViewModelBase
{
    /// <summary>
    /// Group and name together form the preference key for the column option, and the cover-page
    /// option uses its own pair below.
    /// </summary>
    const string fixtureAssumptionsReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInFixtureAssumptionsReport";
    const string fixtureAssumptionsReportColumnsOptionPreferenceName = "ShowFixtureAssumptionsReportColumnsOptions";

    const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
    const string printCoverPagePreferenceName = "PrintCoverPageOptions";

    /// <summary>
    /// Cached copy of the column preference, filled in Initialize, which the setter updates
    /// together with the stored preference.
    /// </summary>
    PreferenceEnumerations.FixtureAssumptionsColumnOptions selectedColumnOption;
    const int customNotesCharactersLimit = 2000;
    string customNotes;

    public override void Initialize()
    {
        base.Initialize();
        // Read only here, so later reads of SelectedColumnOption use the field and won't see an
        // outside change to the preference until Initialize runs again.
        selectedColumnOption = (PreferenceEnumerations.FixtureAssumptionsColumnOptions)Singleton<PreferenceManager>.Instance
                                                               .GetPreferenceValue(fixtureAssumptionsReportColumnsOptionPreferenceGroup,
                                                                                   fixtureAssumptionsReportColumnsOptionPreferenceName,
                                                                                   PreferenceTypes.Global);
        ParametersReportType = ReportType.FixtureAssumptions;
    }

    protected override void PublishReportPrintPageNumbersChanged()
    {
        // Flags this report's entry among all report options as needing a refresh before the base
        // class publishes, so a page-number change rebuilds it.
        ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.FixtureAssumptions).FirstOrDefault().IsReportRefreshRequired = true;
        base.PublishReportPrintPageNumbersChanged();
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Handles only events raised on this view's UIContext whose data is an array of report
        // templates.
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(args => OnReportTemplateSelected(args),
                                                                (args => (args.UIContext == UIContext) &&
                                                                (args.Data is ReportTemplateModelView[])), false);
    }

    /// <summary>
    /// Hides the base PrintCoverPage and stores the flag as one bit of a global flags preference,
    /// leaving the other bits unchanged.
    /// </summary>
    public new bool PrintCoverPage
    {
        get => (SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.FixtureAssumptions) == PreferenceEnumerations.PrintCoverPageUserOptions.FixtureAssumptions;
        set
        {
            if (PrintCoverPage != value)
            {
                if (value)
                {
                    // OR sets the bit, and the AND with the complement below clears it, so any
                    // other option bits are kept either way.
                    SelectedPrintCoverPageUserOption = SelectedPrintCoverPageUserOption | PreferenceEnumerations.PrintCoverPageUserOptions.FixtureAssumptions;
                }
                else
                {
                    SelectedPrintCoverPageUserOption = SelectedPrintCoverPageUserOption & ~PreferenceEnumerations.PrintCoverPageUserOptions.FixtureAssumptions;
                }

                this.OnPropertyChanged(nameof(PrintCoverPage));
                PublishReportParamsChanged(ReportType.FixtureAssumptions);
            }
        }
    }

    /// <summary>
    /// Has no backing field, so every get and set goes straight to the preference manager and the
    /// flag always matches the stored global value.
    /// </summary>
    private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
    {
        get => (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
            @printCoverPagePreferenceGroup,
            @printCoverPagePreferenceName, PreferenceTypes.Global);

        set => Singleton<PreferenceManager>.Instance.SetPreferenceValue(@printCoverPagePreferenceGroup,
            @printCoverPagePreferenceName, (int)value, PreferenceTypes.Global);
    }

    public PreferenceEnumerations.FixtureAssumptionsColumnOptions SelectedColumnOption
    {
        get => selectedColumnOption;
        set
        {
            if (selectedColumnOption != value)
            {
                selectedColumnOption = value;
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(fixtureAssumptionsReportColumnsOptionPreferenceGroup,
                                                                         fixtureAssumptionsReportColumnsOptionPreferenceName,
                                                                         (int)selectedColumnOption, PreferenceTypes.Global);
                this.OnPropertyChanged("SelectedColumnOption");
                PublishReportParamsChanged(ReportType.FixtureAssumptions);
            }
        }
    }

    /// <summary>
    /// These four getters each build a new display-parameters object and scan the project's
    /// fixtures on every read. They are re-read when OnReportTemplateSelected raises their change
    /// notifications.
    /// </summary>
    public bool DoesAnyFixtureHasIntegratedControls
    {
        get => FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowIntegratedControlColumn;
    }

    public bool ShouldShowFixtureLength
    {
        get => FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowFixtureLengthColumn;
    }

    public bool ShouldShowFixtureType
    {
        get => FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowFixtureTypeColumn;
    }

    public bool DoesAnyFixtureHasModelNumber
    {
        get => FixtureAssumptionsReportDisplayOptionsProvider.GetDisplayOptions().ShouldShowModelNumberColumn;
    }

    [ApplicableProjectType(false, true)]
    public string CustomNotes
    {
        get
        {
            if (customNotes == null)
            {
                // Loaded lazily on first read. If the stored preference is null, the field stays
                // null and the read repeats on the next get.
                customNotes = (string)Singleton<PreferenceManager>
                                      .Instance
                                      .GetPreferenceValue("Reports", "FixtureAssumptionsCustomNotes", PreferenceTypes.Global);
            }
            return customNotes;
        }
        set
        {
            if (customNotes != value)
            {
                SetCustomNotes(value);
            }
        }
    }

    private void SetCustomNotes(string value)
    {
        // The limit is inclusive, so 2000 characters are accepted, while 2001 throw a
        // warning-severity exception before anything is stored.
        if (value.Length > customNotesCharactersLimit)
        {
            throw new BelridorException(I18NStringKey.IDS_OTHERSRC_CUSTOM_NOTES_CHARACTERS_LIMIT_EXCEEDED, ExceptionSeverity.Warning);
        }

        // The preference is written before the field, notification and event, so handlers run
        // afterwards see the saved text.
        Singleton<PreferenceManager>.Instance.SetPreferenceValue("Reports", "FixtureAssumptionsCustomNotes",
            value, PreferenceTypes.Global);
        customNotes = value;
        this.OnPropertyChanged("CustomNotes");
        PublishReportParamsChanged(ReportType.FixtureAssumptions);
    }


    private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
    {
        // An empty template array is ignored. Otherwise the four column flags are re-raised so
        // bound controls recompute them from the current project.
        if (uiEventArgs.Data is ReportTemplateModelView[] reportTemplateMV && reportTemplateMV.Any())
        {
            this.OnPropertyChanged(nameof(DoesAnyFixtureHasIntegratedControls));
            this.OnPropertyChanged(nameof(DoesAnyFixtureHasModelNumber));
            this.OnPropertyChanged(nameof(ShouldShowFixtureType));
            this.OnPropertyChanged(nameof(ShouldShowFixtureLength));
        }
    }
}
