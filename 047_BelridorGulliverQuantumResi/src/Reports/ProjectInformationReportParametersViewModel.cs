/*
 * Holds the project-information report's print options: a flags set of report sections kept as an
 * integer user preference, and a cover-page bit that is read and written directly in a second
 * preference. Initialize loads the section flags and, for a bid or design project phase, drops the
 * Approval flag. Later phase changes from the report center clear Approval again for bid or
 * design, or set it for submittal. Checkbox bindings and UpdateReportSectionCommand toggle single
 * flags through SelectedSectionOption. Its setter saves the preference, raises change notification
 * and publishes that this report's parameters changed.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Class to provide data and behaviors for the ProjectInformationReport Parameters view
/// </summary>
public class ProjectInformationReportParametersViewModel : ReportParametersViewModelBase
{
    #region Private Fields

    /// <summary>
    /// Set to the first template when a template array is selected for this view's own UIContext.
    /// </summary>
    private ReportTemplateModelView selectedReportTemplate;
    /// <summary>
    /// Backing flags for the chosen sections. Initialize writes this field directly, which skips
    /// the preference save and the publish done by the property setter.
    /// </summary>
    private ProjectInformationSectionOptions selectedSectionOption;

    /// <summary>
    /// Group and name keys under which the section flags are stored as an int preference.
    /// </summary>
    private const string projectInformationReportSectionOptionsPreferenceGroup = "ShowSectionOptionsInProjectInformationReport";
    private const string projectInformationSectionOptionsPreferenceName = "ShowProjectInformationReportSectionOptions";

    //Print Cover Page
    private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
    /// <summary>
    /// Group and name keys of the preference that holds the cover-page option bits.
    /// </summary>
    private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the UpdateReportSectionCommand.
    /// </summary>
    /// <value>
    /// The UpdateReportSectionCommand.
    /// </value>
    public ICommand UpdateReportSectionCommand { get; private set; }

    /// <summary>
    /// Gets or sets the selected section options.
    /// </summary>
    /// <value>
    /// The selected section option.
    /// </value>
    public ProjectInformationSectionOptions SelectedSectionOption
    {
        get => selectedSectionOption;
        private set
        {
            // The equality guard means assigning the same flags again neither rewrites the
            // preference nor republishes. For example, clearing Approval when it is already clear
            // does nothing.
            if (selectedSectionOption != value)
            {
                selectedSectionOption = value;

                // The flags are stored as their integer value, and this happens before the
                // property-changed and report-changed notifications below.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(projectInformationReportSectionOptionsPreferenceGroup, projectInformationSectionOptionsPreferenceName, (int)selectedSectionOption);
                OnPropertyChanged(nameof(SelectedSectionOption));
                // Signals, tagged with ReportType.ProjectInformation, that this report's
                // parameters changed.
                PublishReportParamsChanged(ReportType.ProjectInformation);
            }
        }
    }

    /// <summary>
    /// Gets or sets the PrintCoverPage.
    /// </summary>
    /// <value>
    /// The value indicating whether to print cover page or not.
    /// </value>
    public bool PrintCoverPage
    {
        // There is no backing field: each read goes to the preference, and only the
        // PrintCoverPageInProjectInfoSpecSheet bit is tested.
        get => (SelectedPrintCoverPageUserOption & PrintCoverPageUserOptions.ProjectInformation) == PrintCoverPageUserOptions.ProjectInformation;
        set
        {
            if (PrintCoverPage != value)
            {
                if (value)
                {
                    // The |= and &= ~ forms change only this bit and keep any other cover-page
                    // bits stored in the same preference. Each compound assignment reads the
                    // preference once and writes it once.
                    SelectedPrintCoverPageUserOption |= PrintCoverPageUserOptions.ProjectInformation;
                }
                else
                {
                    SelectedPrintCoverPageUserOption &= ~PrintCoverPageUserOptions.ProjectInformation;
                }
                OnPropertyChanged(nameof(PrintCoverPage));
                PublishReportParamsChanged(ReportType.ProjectInformation);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the checkbox for Approval is checked.
    /// </summary>
    /// <value>
    /// The value indicating whether the checkbox is checked.
    /// </value>
    public bool IsCheckedForApprovalCheckBox
    {
        // Derived from the Approval bit of SelectedSectionOption. Setting it routes through that
        // property, so a save and publish happen only when the bit actually changes.
        get => (SelectedSectionOption & ProjectInformationSectionOptions.Approval) == ProjectInformationSectionOptions.Approval;
        set
        {
            if (value)
            {
                SelectedSectionOption |= ProjectInformationSectionOptions.Approval;
            }
            else
            {
                SelectedSectionOption = SelectedSectionOption & ~ProjectInformationSectionOptions.Approval;
            }
        }
    }

    /// <summary>
    /// Gets or sets the product specific visibility option.
    /// </summary>
    /// <value>
    /// Returns the visibility option specfict to product.
    /// </value>
    public Visibility ProductSpecificVisibilityOption
    {
        // Collapsed when the configured ProductType check returns true, and Visible otherwise. It
        // is evaluated on every read and raises no change notification.
        get => GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                ? Visibility.Collapsed : Visibility.Visible;
    }

    #endregion

    #region Overridden Methods

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        ParametersReportType = ReportType.ProjectInformation;
        // Assigning the field rather than the property means loading neither writes the preference
        // back nor publishes a change.
        selectedSectionOption = (ProjectInformationSectionOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(projectInformationReportSectionOptionsPreferenceGroup, projectInformationSectionOptionsPreferenceName);

        // For a bid or design phase, Approval is dropped in memory only. The stored preference
        // keeps the bit until a later change goes through the SelectedSectionOption setter.
        if (CheckIfDesignAndApprovalSelected(ProjectModelView.GetInstance.ProjectPhase))
        {
            selectedSectionOption &= ~ProjectInformationSectionOptions.Approval;
        }
    }

    #endregion overridden methods

    #region Private methods

    /// <summary>
    /// Gets or sets the SelectedPrintCoverPageUserOption.
    /// </summary>
    /// <value>
    /// The SelectedPrintCoverPageUserOption.
    /// </value>
    private PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
    {
        get
        {
            // No caching is done here: each get reads the stored cover-page preference, and each
            // set writes it at once.
            return (PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName);
        }
        set => Singleton<PreferenceManager>.Instance.SetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value);
    }

    #endregion

    #region Protected Methods

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // The command parameter is a string naming a ProjectInformationSectionOptions member.
        UpdateReportSectionCommand = new DelegateCommand<string>(UpdateReportSection);
    }

    /// <summary>
    /// Updates the selected report section.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void UpdateReportSection(string parameter)
    {
        // Enum.Parse maps a member name to its flag, for example "Approval" to
        // ProjectInformationSectionOptions.Approval. A name that is not defined throws.
        ProjectInformationSectionOptions parameterSectionOption = (ProjectInformationSectionOptions)Enum.Parse(typeof(ProjectInformationSectionOptions), parameter);

        // This toggles the flag. If none of the parameter's bits is set, all of them are set; if
        // any is set, all are cleared. For example, with Approval already on, "Approval" turns it
        // off.
        if ((SelectedSectionOption & parameterSectionOption) == ProjectInformationSectionOptions.None)
        {
            SelectedSectionOption |= parameterSectionOption;
        }
        else
        {
            SelectedSectionOption &= ~parameterSectionOption;
        }
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // A single subscription handles two kinds of selection, which OnObjectSelected tells apart
        // by context and payload type.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
    }

    /// <summary>
    /// Called when [object selected].
    /// </summary>
    /// <param name="args">The arguments.</param>
    private void OnObjectSelected(UIEventArgs args)
    {
        // Phase changes must come from the report center context with a ProjectPhaseType payload.
        // Template selections must carry this view's own UIContext and a ReportTemplateModelView
        // array.
        if (args.UIContext == QuantumResiUIContext.ReportCenter &&
            args.Data is ProjectPhaseType)
        {
            OnSelectedPhaseChanged(args);
        }
        else if (args.UIContext == UIContext && args.Data is ReportTemplateModelView[])
        {
            OnReportTemplateSelected(args);
        }
    }

    private void OnReportTemplateSelected(UIEventArgs uiEventArgs)
    {
        ReportTemplateModelView[] objects = uiEventArgs.Data as ReportTemplateModelView[];
        // A null or empty array leaves the earlier selection in place.
        if (objects != null && objects.Length > 0)
        {
            selectedReportTemplate = objects[0];
        }
    }

    private void OnSelectedPhaseChanged(UIEventArgs uiEventArgs)
    {
        ProjectInformationSectionOptions projectInformationSectionOption = ProjectInformationSectionOptions.Approval;
        // Bid or design with Approval set clears Approval. Submittal with Approval clear sets it.
        // Any other phase leaves the flags as they are.
        if (CheckIfDesignAndApprovalSelected((ProjectPhaseType)uiEventArgs.Data))
        {
            SelectedSectionOption &= ~projectInformationSectionOption;
        }
        else if (((ProjectPhaseType)uiEventArgs.Data == ProjectPhaseType.Submittal) && ((selectedSectionOption & projectInformationSectionOption) == ProjectInformationSectionOptions.None))
        {
            // Turning Approval on here goes through the setter, so the preference is saved and the
            // change is published.
            SelectedSectionOption |= projectInformationSectionOption;
        }
        // The SelectedSectionOption setter notifies only for itself, so the Approval checkbox
        // binding is refreshed here. This runs even when the flags did not change.
        OnPropertyChanged(nameof(IsCheckedForApprovalCheckBox));
    }

    private bool CheckIfDesignAndApprovalSelected(ProjectPhaseType projectPhase)
    {
        // Returns true only when the phase is bid or design and Approval is currently set, that
        // is, when there is a flag to clear. It reads the field, so it also works during
        // Initialize.
        return projectPhase.IsBidOrDesignPhase && (selectedSectionOption & ProjectInformationSectionOptions.Approval) == ProjectInformationSectionOptions.Approval;
    }

    /// <summary>
    /// Publish report page numbers changed event.
    /// </summary>
    protected override void PublishReportPrintPageNumbersChanged()
    {
        // Marks the shared ProjectInformation entry from ReportOption.GetAllOptions as needing a
        // refresh before the base class publishes the page-number change.
        ReportOption reportOption = ReportOption.GetAllOptions().Where(report => report.ReportType == ReportType.ProjectInformation).FirstOrDefault();
        reportOption.IsReportRefreshRequired = true;

        base.PublishReportPrintPageNumbersChanged();
    }

    #endregion
}
