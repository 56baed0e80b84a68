/*
 * Runs the shell's commands for opening quote, report, settings, audit, colour, tuning and help
 * dialogs, and reacts to the new-project wizard finishing or being cancelled. Most dialog methods
 * follow one sequence: PrepareDialog loads the named view, an event published through
 * EventMessenger tells that view's model what to load, and ShowViewAsModalDialog or
 * ShowViewAsModelessDialog displays it. A few methods stop after publishing and leave the display
 * to the event's subscriber. Each command is paired with a Can predicate built from shared shell
 * state such as ProjectExists, IsProjectLoading, FileOperationInProgress and IsMenuEnabled, so
 * commands are disabled while a project loads or a file operation runs. A quote opens only after
 * an access check, and a support file is built only after any pending project save has run.
 */
namespace Belridor.Gulliver.QuantumResi.Main;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CoreInfrastructure.Logging;
using DomainObjects;
using PlaceFirst;
using FeatureFlagServiceProvider;
using Infrastructure;
using Infrastructure.Configuration;
using Infrastructure.DatabaseFramework;
using Infrastructure.GuiFramework;
using Infrastructure.I18N;
using Infrastructure.Utilities;
using InfoObjects.ReferenceInfo;
using ModelViews;
using UIFramework.WpfCore;
using UIFramework.WpfCore.Events;
using UIFramework.WpfCore.Services;
using UIFramework.WpfCore.Utils;
using CommonWpfControls;
using Common;
using Reports;
using Microsoft.Extensions.Logging;
using VisualIdManager = Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.QuantumResi.Quotes;
using static Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagUtilities;
using static Belridor.Gulliver.QuantumResi.UIStrings;

/// <summary>
/// Represents the ViewModel for the shell, the main window containing the
/// ribbon and the MDI container.
/// </summary>
public partial class ShellViewModel : UIFramework.WpfCore.ViewModelBase, ISupportFileConsumer
{
    #region --- Check Quote Access ---
    /// <summary>
    /// Asks CanUserCreateQuote for a three-state answer plus error text while the busy indicator is
    /// in scope, then shows at most one message. The error text is checked first, then a failed
    /// fetch, then a refusal. The answer is returned as fetched, so callers must compare it with
    /// true, because null also means no access.
    /// </summary>
    private async Task<bool?> CheckQuoteAccess()
    {
        // Starts at false so that a fetch which throws returns false rather than null.
        bool? canCreateQuote = false;
        bool exceptionInFetch = false;
        string error = string.Empty;

        // The indicator's scope closes once the fetch ends, before any message dialog below is
        // shown.
        using (BusyAnimationIndicator.Instance)
        {
            try
            {
                (canCreateQuote, error) = await CanUserCreateQuote();
            }
            catch (Exception exp)
            {
                // The exception is logged and swallowed here; the flag selects the generic failure
                // message further down.
                Log.LogError(exp);
                exceptionInFetch = true;
            }
        }
        // Error text from the service is shown in preference to the other two messages.
        if (!string.IsNullOrEmpty(error))
        {
            MessageDialogService.ShowError(error, false);
        }
        else if (exceptionInFetch)
        {
            MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(UIStrings.FAILED_GET_FIELD_MAPPING_DATA), false);
        }
        else if (canCreateQuote != true)
        {
            // The condition above covers both false and null, so an unknown answer gets the same
            // no-access dialog as a refusal.
            MessageDialogService.ShowDialogBoxOnActiveWindow(VisualIdManager.GetManager().GetString(ID10_CREATE_QUOTE_NO_ACCESS), VisualIdManager.GetManager().GetString(ID10_CANT_CREATE_QUOTE), CustomDialogButtons.OK, CustomDialogIcons.Information);
        }
        return canCreateQuote;
    }
    #endregion

    #region --- Show Quote Window ---
    /// <summary>
    /// Quietly ignores any argument that is not a QuoteOrDiffModeType. When UseAsyncQuoteFlow is
    /// on, the currencies are fetched before CPQQuoteView is prepared, so they are loaded before
    /// the window is requested; otherwise QuoteView is used. The published OpenQuoteWindow event
    /// carries the mode to whichever view was prepared.
    /// </summary>
    private async Task ProcessWithShowQuoteDialog(object commandArgs)
    {
        if (commandArgs is not QuoteOrDiffModeType quoteOrDiffMode)
        {
            return;
        }
        using (BusyAnimationIndicator.Instance)
        {
            try
            {
                if (quoteOrDiffMode == QuoteOrDiffModeType.DiffView)
                {
                    // The analytics event is logged only for DiffView mode.
                    DaldeVoUtilities.LogAppCenterEvent("Quote Menu Item Selected", new Dictionary<string, string>() { { "Quote Menu Item", "New Quote" } });
                }
                if (SendQuoteManager.UseAsyncQuoteFlow())
                {
                    // CancellationToken.None means this fetch cannot be cancelled from here.
                    await SendQuoteManager.FetchQuoteCurrencies(CancellationToken.None);
                    PrepareDialog("CPQQuoteView");
                }
                else
                {
                    PrepareDialog("QuoteView");
                }
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenQuoteWindow, quoteOrDiffMode));
            }
            finally
            {
                // Runs even when the currency fetch throws, so the menu parameters are refreshed;
                // the exception still propagates to the caller.
                RefreshMenuItemCommandParameters();
            }
        }
    }

    private bool CanShowGenerateQuote(object commandArgs) => ProjectExists && !isInActivationDeactivationMode && !IsProjectLoading && !FileOperationInProgress && IsMenuEnabled;
    #endregion

    #region ----Get CreateQuote FeatureFlag value----
    /// <summary>
    /// Always false when no project is open. The checks run in priority order. If the flag read
    /// through HWIInternationalSeeTouchGroupId yields OQT, quoting is on for every country.
    /// Otherwise, if the ESN flag is enabled, the project's country ISOName must appear in that
    /// flag's value list. Failing both, the country's own IsOQTSupported decides.
    /// </summary>
    public bool IsGenerateQuoteSupported
    {
        get
        {
            bool isFeatureSupported = false;
            if (ProjectExists)
            {
                if (((FeatureFlagType)HWIInternationalSeeTouchGroupId).GetFeatureFlagEnumValue<CreateQuoteValue>() == CreateQuoteValue.OQT)
                {
                    isFeatureSupported = true;
                }
                else if (FeatureFlagType.ESN.IsFeatureFlagEnabled())
                {
                    string projectCountry = ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName;
                    string supportedCountries = FeatureFlagServiceProvider.FeatureFlagType.ESN.GetFeatureFlagValue();
                    var countryValues = supportedCountries.GetValues();
                    // The match is exact string equality. For example, ISOName "GB" matches only
                    // when "GB" is one of the parsed values. A null list makes the expression
                    // null, and the == true comparison turns that into false.
                    isFeatureSupported = countryValues?.Any(value => value == projectCountry) == true;
                }
                else
                {
                    isFeatureSupported = ProjectModelView.GetInstance.SelectedCountry.CountryInfo.IsOQTSupported();
                }
            }
            return isFeatureSupported;
        }
    }

    /// <summary>
    /// Returns true when no project is open. With a project open, an unset EnableCloudSync counts
    /// as false.
    /// </summary>
    public bool IsProjectCloudSyncEnabled
    {
        get
        {
            if (ProjectExists)
            {
                if (ProjectModelView.GetInstance.EnableCloudSync.HasValue)
                {
                    return ProjectModelView.GetInstance.EnableCloudSync.Value;
                }
                return false;
            }
            else
            {
                return true;
            }
        }
    }
    #endregion

    #region ---- Show Restore form Cloud ----

    public ICommand ShowRestoreFromCloudCommand { get; private set; }

    private void ShowRestoreFromCloud(object commandArgs)
    {
        // Only publishes the event; the subscriber opens the window.
        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenRestoreFromCloudWindow));
    }

    /// <summary>
    /// Unlike most predicates here, this does not require a project, so restoring is available
    /// before any project is open.
    /// </summary>
    private bool CanShowRestoreFromCloud(object commandArgs) => !isInActivationDeactivationMode && !IsProjectLoading && !FileOperationInProgress && IsMenuEnabled;
    #endregion

    #region --- Show DALI Parameters Extraction ---
    public ICommand DALIParameterValuesExtractionCommand { get; private set; }

    private void ExtractDALIParameterValues(object commandArgs)
    {
        // The refresh event is published between preparing and showing, so the view's data is
        // refreshed before the dialog appears.
        var dialogHandle = PrepareDialog("DALIParameterExtractionView");

        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.RefreshExtractDaliParametersDetails);

        EventMessenger.PublishUICommunicationEvent(args);

        ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(DALI_PARAMETER_TITLE), false, null);
    }
    #endregion

    #region --- Show Tutorials ---
    public ICommand OpenTutorialCommand { get; private set; }
    #endregion

    #region --- Handle State Requested New Project ----
    /// <summary>
    /// The recovery flag is cleared first. The half-created project is then closed, except while a
    /// project is loading, in which case the loading project is left alone.
    /// </summary>
    private void ProjectWizardCanceled(UICommunicationEventArgs args)
    {
        ClosePopupView("ProjectWizard");
        ProjectStatusFlags.GetInstance.SetRecoveryNotNeeded();
        if (!IsProjectLoading)
        {
            CloseProject(false);
        }
    }

    private void ProjectWizardFinished(UICommunicationEventArgs args)
    {
        // Data must be an object array of at least two items, or the cast or the indexing throws.
        // Item 0 controls the place-first save and item 1 controls cancellation.
        var result = (object[])((UIEventArgs<object>)args).Data;

        var analyticsdata = GetCommonAnalyticsData();
        // The mode is read here before it is reset below, so the order of these lines matters.
        analyticsdata.Add("Project Mode", ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode == WelcomeAndProductSelectionScreenMode.CreateNewProjectInPlaces ? "PlaceFirst" : "FileBased");
        analyticsdata.Add("Project Type", GulliverConfiguration.Instance.ProductType.ToString());
        DaldeVoUtilities.LogAppCenterEvent("Project Created", analyticsdata);

        ApplicationViewModel.Instance.WelcomeAndProductSelectionScreenMode = WelcomeAndProductSelectionScreenMode.None;
        SetShowProjectCreationOption(false);
        ClosePopupView("ProjectWizard");

        var cancelProjectCreation = false;
        // Only a boolean true cancels; a missing or non-boolean value lets creation continue.
        if (result[1] is bool b)
        {
            cancelProjectCreation = b;
        }

        if (cancelProjectCreation)
        {
            CloseProject(false);
            return;
        }

        // Default device templates are added before the area and processor, and before the sync
        // below.
        Project.Fetch().AddNewDefaultDeviceTemplates();

        // Only a project whose MyProjectUid is Guid.Empty gets the processor offer and a new area
        // with its processor.
        if (Project.Fetch().MyProjectDetails.MyProjectUid == Guid.Empty)
        {
            var processorOffer = new DefaultRA3ProcessorOffer(MessageDialogService, EventMessenger);
            processorOffer.OfferShowAllDevicesWhenProcessorIsHidden();
            ProjectModelView.AddNewAreaAndProcessor(false);
        }
        // Sync runs after the templates and devices are added, so they are included in the saved
        // state.
        SyncWithMyProjects(MyProjectsOperationType.Save);

        // Saves only in place-first mode when item 0 is exactly false; true or a non-boolean value
        // skips the save.
        if (ApplicationViewModel.Instance.IsInPlaceFirstMode && result[0] is bool refreshPlacesScreen && refreshPlacesScreen == false)
        {
            Log.LogInformation("Place-First | Saving file after new project creation");
            SaveProject(isAsync: false);
        }
    }
    #endregion

    #region ---- Get Common Analytics Data ----

    /// <summary>
    /// Returns a new dictionary on every call, so callers can add keys without affecting each
    /// other. Adding one of these two keys again would throw, because Dictionary.Add rejects
    /// duplicates.
    /// </summary>
    private Dictionary<string, string> GetCommonAnalyticsData()
    {
        return new Dictionary<string, string>()
        {
            { "Internet Available", RemoteServiceUtilities.IsconnectedToInternet.ToString() },
            { "Remote Services Enabled", Project.Fetch().EnableCloudSync.ToString() },
        };
    }
    #endregion

    #region --- Callback for CreateOrOpenProjectDialog Cancel ---

    private void CreateOrOpenProjectDialogCancelled()
    {
        // Both flags are reset before any return to the login screen, so the next open starts
        // without them.
        ApplicationViewModel.Instance.IsOlderVersionProjectInPlaces = false;
        ApplicationViewModel.Instance.IsLocalProject = false;

        ReturnToOfflineLoginScreenIfNeeded();

        // The place screen is refreshed even when the login screen is shown instead.
        UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
        EventMessenger.PublishUICommunicationEvent(args);
    }
    #endregion

    #region --- As-Built wizard ---
    private void ShowAsBuiltWizard()
    {
        // Here the open event is published before the view is prepared, the reverse of the order
        // used by the other dialogs.
        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenAsBuiltWizard));
        DialogHandle dialogHandle = PrepareDialog("AsBuiltWizardView");
        ShowViewAsModalDialog(dialogHandle, false, languageManager.GetString(AS_BUILT_SYSTEM_WIZARD));
    }
    #endregion

    #region ---- Escape Key ----
    public ICommand EscapeKeyCommand { get; private set; }

    /// <summary>
    /// Handles the escape key press from the user: clears the clipboard, closes the
    /// warning of the header and publishes the escape key event for the application.
    /// </summary>
    private void HandleEscapeKey(object parameter)
    {
        ClearClipboard();
        this.HeaderViewModelInstance.IsWarningOpen = false;

        var args = new UICommunicationEventArgs(UIContext.Application, QuantumResiUICommunicationType.EscapeKeyPress, null);

        // Sent as the typed EscapeKeyPressedEvent, so only subscribers to that event type receive
        // it.
        EventMessenger.PublishEvent<EscapeKeyPressedEvent, UICommunicationEventArgs>(args);
    }
    #endregion

    #region ---- Show Report Center ----
    public bool IsReportCenterLoaded
    {
        get { return this.isReportCenterLoaded; }
        // Raising CanExecuteChanged makes the report centre command re-check CanShowReportCenter
        // once loading finishes. The cast assumes the command was created as a DelegateCommand of
        // object.
        set
        {
            this.isReportCenterLoaded = value;
            this.RaisePropertyChangedEvent(nameof(IsReportCenterLoaded));
            ((DelegateCommand<object>)ShowReportCenterCommand).RaiseCanExecuteChanged();
        }
    }

    public ICommand ShowReportCenterCommand { get; private set; }

    /// <summary>
    /// Popups are closed first. A null argument selects ReportType.None; otherwise the argument's
    /// text is looked up with ReportType.FromName, and the ShowReport event passes the result to
    /// the report centre. The window is modeless, so the main window stays usable.
    /// </summary>
    private void ShowReportCenter(object commandArgs)
    {
        CloseCallOutPopups();

        var selectedReportName = ReportType.None;
        if (commandArgs != null)
        {
            selectedReportName = ReportType.FromName(commandArgs.ToString());
        }

        DialogHandle dialogHandle = PrepareDialog("ReportCenterWindow");
        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter,
                                                                                QuantumResiUICommunicationType.ShowReport,
                                                                                selectedReportName));
        ShowViewAsModelessDialog(dialogHandle, false, languageManager.GetString(UIStrings.REPORT_CENTRE));
    }

    /// <summary>
    /// Also waits on IsReportCenterLoaded, so the command stays disabled until that property is set
    /// to true.
    /// </summary>
    private bool CanShowReportCenter(object commandArgs) => ProjectExists && !isInActivationDeactivationMode && IsReportCenterLoaded && !IsProjectLoading;
    #endregion


    #region --- Show Power Boost Percentage Window ---
    public bool IsPowerBoostPercentageLoaded
    {
        get { return isPowerBoostPercentageLoaded; }
        set
        {
            isPowerBoostPercentageLoaded = value;
            RaisePropertyChangedEvent(nameof(IsPowerBoostPercentageLoaded));
        }
    }

    public ICommand ShowLoadBoostPercentageCommand { get; private set; }

    private void ShowLoadBoostPercentageWindow(object commandArgs)
    {
        DialogHandle dialogHandle = PrepareDialog("LoadBoostPercentageWindow");
        ShowViewAsModalDialog(dialogHandle, languageManager.GetString(UIStrings.POWER_BOOST_PERCENTAGE), false);
    }

    /// <summary>
    /// Depends on IsPowerBoostPercentageLoaded as well as an open, non-loading project.
    /// </summary>
    private bool CanShowLoadBoostPercentageWindow(object commandArgs) => ProjectExists && IsPowerBoostPercentageLoaded && !IsProjectLoading;
    #endregion

    #region-------Show Saved Colors------

    public ICommand ShowSavedColorsCommand { get; private set; }

    private void ShowSavedColorsTemplatesWindow(object commandArgs)
    {
        DialogHandle dialogHandle = PrepareDialog("SavedColorSwatchTemplatesWindow");
        ShowViewAsModalDialog(dialogHandle, languageManager.GetString(UIStrings.SAVED_CONSOLE_COLORS_WINDOW_TITLE), false);
    }

    /// <summary>
    /// Public, unlike the other predicates, but with the same project checks.
    /// </summary>
    public bool CanShowSavedColorsTemplatesWindow(object commandArgs) => ProjectExists && !IsProjectLoading;

    #endregion

    #region ----Show Keypad Link Window
    [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.QSX, ProductType.QSS })]
    public ICommand ShowWhereProgrammedWindowCommand { get; private set; }

    private void ShowWhereProgrammedWindow(object commandArgs)
    {
        DialogHandle dialogHandle = PrepareDialog("WhereProgrammedView");
        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.RefreshWhereProgramming);
        EventMessenger.PublishUICommunicationEvent(args);
        // Modeless, so the main window stays usable while the view is open.
        ShowViewAsModelessDialog(dialogHandle, languageManager.GetString(UIStrings.WHERE_PROG_VIEW_TITLE));
    }

    private bool CanShowWhereProgrammedWindow(object commandArgs) => ProjectExists && !IsProjectLoading;
    #endregion

    #region ---- Show Dimmer Verify Low End Window ----

    [ValidProductTypes(ProductTypes = new[] { ProductType.QuantumResi, ProductType.QSS })]
    public ICommand ShowVerifyDimmerLowEndWindowCommand { get; private set; }

    private void ShowVerifyDimmerLowEndWindow(object commandArgs)
    {
        // The view is prepared but not shown here; the published event is left to open the dialog.
        PrepareDialog("VerifyTuningSettingsView");

        UICommunicationEventArgs args = new UICommunicationEventArgs(CommonWpfControls.CommonUICommunicationType.OpenVerifyTuningSettingDialog);

        EventMessenger.PublishUICommunicationEvent(args);
    }

    private bool CanShowVerifyDimmerLowEndWindow(object commandArgs) => ProjectExists && !IsProjectLoading;
    #endregion

    #region --- Evaluate All Systems ---

    [ValidProductTypes(ProductTypes = new[] { ProductType.HWQSX, ProductType.RA3 })]
    public ICommand ShowEvaluateAllSystemsWindowCommand { get; private set; }

    private void ShowEvaluateAllSystemsWindow(object commandArgs)
    {
        // As with the tuning view, showing the dialog is left to the RunAuditRules subscriber.
        PrepareDialog("AuditResultsView");

        UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.RunAuditRules, false);

        EventMessenger.PublishUICommunicationEvent(args);
    }

    private bool CanShowEvaluateAllSystemsWindowCommand(object commandArgs) => ProjectExists && !IsProjectLoading;

    #endregion

    #region --- Show HyperoinProject Settings
    [ValidProductTypes(ProductTypes = new[] { ProductType.HWQSX, ProductType.RA3 })]
    public ICommand ShowHyperionProjectSettingsWindowCommand { get; private set; }

    private void ShowHyperionProjectSettingsWindow(object commandArgs)
    {
        var view = PrepareDialog("HyperionSettingsWizardView");
        // Selecting page 0 makes the settings wizard always open at its first page.
        UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectWizardPage, 0);
        EventMessenger.PublishUICommunicationEvent(args);
        ShowViewAsModalDialog(view, languageManager.GetString(UIStrings.PROJECT_SETTINGS_TITLE), false);
    }

    private bool CanShowHyperionProjectSettingsWindowCommand(object commandArgs) => ProjectExists && !IsProjectLoading;
    #endregion

    #region ---- Clear Recently Used Files ----
    public ICommand ClearRecentProjectListCommand { get; private set; }

    private void ClearRecentProjectList(object commandArgs)
    {
        // With an empty menu list, the user is not asked and nothing is cleared.
        if (MRUManager.GetMRUMenuItems().Count == 0)
        {
            return;
        }

        var result = MessageDialogService.ShowYesNo(languageManager.GetString((I18NStringKey)clearMruConfirmationMessage), CustomDialogIcons.Question);
        // Clearing happens only when the user answers Yes; any other answer keeps the list.
        if (result == CustomDialogResults.Yes)
        {
            foreach (var mruItem in MRUManager.GetMRUList())
            {
                MRUManager.RemoveMRUItem(mruItem);
            }

            // The menu items are cleared as well as each stored entry being removed, so the menu
            // empties at once.
            MRUManager.GetMRUMenuItems().Clear();
        }
    }

    /// <summary>
    /// Depends only on user access, not on an open project, so the list can be cleared from the
    /// start screen.
    /// </summary>
    private bool CanShowRecentProjectList(object commandArgs) => IsUserAccessAllowedForCurrentProduct;
    #endregion

    #region ---- Help Me Choose Panel ----
    public ICommand OpenHelpMeChooseCommand { get; private set; }

    public ICommand CloseHelpMeChooseCommand { get; private set; }

    private void OpenHelpMeChoose(object commandArgs)
    {
        DialogHandle dialogHandle = PrepareDialog("HelpMeChooseWindow");
        ShowViewAsModalDialog(dialogHandle, languageManager.GetString(UIStrings.HELP_ME_CHOOSE), false);
    }

    private void CloseHelpMeChoose(object parameter)
    {
        ClosePopupView("HelpMeChooseWindow");
    }
    #endregion

    #region Open File - Handles Child Action Delegates
    public ICommand LaunchReleaseNotesCommand { get; private set; }

    public ICommand LaunchFAQFileCommand { get; private set; }

    public ICommand LaunchUserGuideCommand { get; private set; }

    /// <summary>
    /// Builds the file directly; SaveProjectForSupportFile is the step that can cancel beforehand.
    /// </summary>
    private void CreateCustomerSupportFile(UICommunicationEventArgs args) => CreateActivityReportFile();

    /// <summary>
    /// Sets args.Cancel when the user declines to save or SaveProject returns false. With no
    /// project, or no unsaved changes, the event goes ahead untouched.
    /// </summary>
    private void SaveProjectForSupportFile(UICommunicationEventArgs args)
    {
        var isProjectSaved = true;
        if (!ProjectModelView.IsProjectNull && ProjectNeedsSave)
        {
            if (MessageDialogService.ShowYesNo(languageManager.GetString(UIStrings.PROPMPT_TO_SAVE_CUST_SUPP_FILE), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
            {
                if (UtilityFunctions.IsInTestMode)
                {
                    // Returns before saving without setting Cancel, so the support file step goes
                    // ahead without a save.
                    return;
                }

                isProjectSaved = SaveProject(false, true, false);
            }
            else
            {
                isProjectSaved = false;
            }
        }

        if (!isProjectSaved)
        {
            args.Cancel = true;
        }
    }
    #endregion
}
