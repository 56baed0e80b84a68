/*
 * Drives the setup page that lists projects from the online service. When the view loads or the
 * refresh link is clicked, it checks connectivity and fetches the project list. Choosing a project
 * saves it, loads its solution options and copies its name onto the current project. Every outcome
 * goes through UpdateErrorState and UpdateRefreshLinkState. UpdateErrorState shows or hides the
 * message and, on error, resets the saved project and option. UpdateRefreshLinkState toggles the
 * retry link.
 */
using System;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;
using Utils = Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

[BelridorLogging]
public class MyProjectsSetupViewModel : PrivacyNoticeAwareViewModelBase
{
    private static ILogger Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    #region Fields
    private MyProjectModelView selectedMyProject;

    private SolutionOptionModelView selectedSolutionOption;
    #endregion //Fields

    #region Commands
    public ICommand MyProjectsSetupViewLoadedCommand { get; private set; }
    public ICommand MyProjectsSetupViewRefreshProjectsCommand { get; private set; }
    #endregion //Commands

    #region Properties
    /// <summary>
    /// A different project is saved, its options are reloaded and its name is copied, in that
    /// order. Setting the same instance again does nothing. Setting null clears the options list
    /// but leaves the project name as it was.
    /// </summary>
    public MyProjectModelView SelectedMyProject
    {
        get { return this.selectedMyProject; }
        set
        {
            if (this.selectedMyProject != value)
            {
                this.selectedMyProject = value;
                this.selectedMyProject?.UpdateSavedMyProject();
                RefreshAvailableSolutionOptionData();
                UpdateProjectName();
            }
        }
    }

    /// <summary>
    /// Only a changed, non-null option is saved. Setting null just clears the field.
    /// </summary>
    public SolutionOptionModelView SelectedSolutionOption
    {
        get { return this.selectedSolutionOption; }
        set
        {
            if (this.selectedSolutionOption != value)
            {
                this.selectedSolutionOption = value;
                this.selectedSolutionOption?.UpdateSavedSolutionOption();
            }
        }
    }

    /// <summary>
    /// Both lists are replaced as whole instances rather than filled, so the view only picks them
    /// up when a property change is raised for them.
    /// </summary>
    public ThreadSafeObservableCollection<MyProjectModelView> AvailableMyProjects { get; private set; }
    public ThreadSafeObservableCollection<SolutionOptionModelView> AvailableSolutionOptions { get; private set; }
    public bool IsInErrorState { get; private set; }
    public bool IsRefreshLinkEnabled { get; private set; }
    public string ErrorStateText { get; private set; }
    #endregion Properties

    #region Event Handlers
    private void MyProjectsViewLoaded(object parameter)
    {
        RefreshMyProjectsData();
    }
    private void MyProjectsSetupViewRefreshProjects(object parameter)
    {
        RefreshMyProjectsData();
    }
    #endregion //Event Handlers    

    #region ViewModelBase Members
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // Loading the view and clicking Refresh run the same full reload, so a retry repeats both
        // the connectivity check and the fetch.
        this.MyProjectsSetupViewLoadedCommand = new DelegateCommand<object>(MyProjectsViewLoaded);
        this.MyProjectsSetupViewRefreshProjectsCommand = new DelegateCommand<object>(MyProjectsSetupViewRefreshProjects);
    }
    #endregion //ViewModelBase Members

    #region Private Methods
    /// <summary>
    /// Gets the list of available myProjects from myProjects listing
    /// </summary>
    private void RefreshMyProjectsData()
    {
        // The link is disabled before the fetch starts. The offline branch below returns with it
        // still disabled, while every other outcome except success enables it again.
        UpdateRefreshLinkState(false);
        // Without connectivity, the service is never called and the not-available message is
        // shown.
        if (!RemoteServiceUtilities.GetInternetStatus())
        {
            UpdateErrorState(true, languageManager.GetString(I18NStringKey.ProjectWizardLicenseMyProjectsServiceNotAvailable));
            return;
        }

        // The catches run from the most specific type to the most general.
        // ServiceRequestFailureException shows the access-denied text, TimeoutException the
        // timeout text, BelridorException its own Message, and any other exception a generic
        // no-data text. Each one logs the error and re-enables the link.
        try
        {
            AvailableMyProjects = MyProjectModelView.GetMyProjectList();
            // A null list and an empty list are treated alike: both show the no-projects message
            // and offer a retry.
            if (AvailableMyProjects == null || AvailableMyProjects.Count == 0)
            {
                UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsServiceNoAvailableRoomProjectsDetail));
                UpdateRefreshLinkState(true);
            }
            else
            {
                UpdateErrorState(false, null);
                // The combo box is told about the new collection only on this success path.
                RaisePropertyChangedEvent(nameof(AvailableMyProjects));
            }
        }
        catch (ServiceRequestFailureException ex)
        {
            UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsAccessDeniedMessage));
            Log.LogError(ex, "Authorization error during myProjects Setup in MyProjectsSetupViewModel: {Exception}", ex);
            UpdateRefreshLinkState(true);
        }
        catch (TimeoutException toe)
        {
            UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsSolutionOptionErrorMessageTimeOut));
            Log.LogError(toe, "Timeout exception while fetching available myProjects in MyProjectsSetupViewModel!");
            UpdateRefreshLinkState(true);
        }
        catch (BelridorException lex)
        {
            UpdateErrorState(true, lex.Message);
            Log.LogError(lex, "Belridor exception while fetching available myProjects in MyProjectsSetupViewModel!");
            UpdateRefreshLinkState(true);
        }
        catch (Exception ex)
        {
            UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsSolutionOptionNoDataErrorMessageDetail));
            Log.LogError(ex, "Unknown exception while fetching available myProjects in MyProjectsSetupViewModel!");
            UpdateRefreshLinkState(true);
        }
    }

    private void RefreshAvailableSolutionOptionData()
    {
        // Clearing the options first means a null selection, or a failure while reading them,
        // leaves no options from the previous project.
        AvailableSolutionOptions = null;
        if (selectedMyProject != null)
        {
            try
            {
                AvailableSolutionOptions = selectedMyProject.SolutionOptions;
                // As with projects, a null or empty result counts as no data, but here the refresh
                // link is handled once at the end rather than inside each branch.
                if (AvailableSolutionOptions == null || AvailableSolutionOptions.Count == 0)
                {
                    UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsSolutionOptionNoDataErrorMessageDetail));
                }
                else
                {
                    UpdateErrorState(false, null);
                }
            }
            catch (ServiceRequestFailureException ex)
            {
                UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsAccessDeniedMessage));
                Log.LogError(ex, "Authorization error during myProjects Setup while getting solution options in MyProjectsSetupViewModel: {Exception}", ex);
            }
            catch (TimeoutException toe)
            {
                UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsSolutionOptionErrorMessageTimeOut));
                Log.LogError(toe, "Timeout exception while fetching available solution options in MyProjectsSetupViewModel!");

            }
            catch (BelridorException lex)
            {
                UpdateErrorState(true, lex.Message);
                Log.LogError(lex, "Belridor exception while fetching available solution options in MyProjectsSetupViewModel!");

            }
            catch (Exception ex)
            {
                UpdateErrorState(true, languageManager.GetString(I18NStringKey.MyProjectsSolutionOptionNoDataErrorMessageDetail));
                Log.LogError(ex, "Unknown exception while fetching available solution options in MyProjectsSetupViewModel!");

            }
        }
        // Raised on every path, including a null selection, so the options box always shows either
        // the cleared list or the new one.
        RaisePropertyChangedEvent(nameof(AvailableSolutionOptions));
        // Enabled whatever the outcome, whether the options loaded, were empty or failed.
        UpdateRefreshLinkState(true);
    }

    private void UpdateProjectName()
    {
        // Only a non-null selection renames the shared project.
        if (SelectedMyProject != null)
        {
            ProjectModelView.GetInstance.Name = SelectedMyProject.Name;
        }
    }

    /// <summary>
    /// On error, both saved selections are reset, so a failed load never leaves an earlier choice
    /// saved. On success, ErrorStateText keeps its old value and is only hidden, because the
    /// message's visibility follows IsInErrorState.
    /// </summary>
    private void UpdateErrorState(bool isInErrorState, string errorText)
    {
        IsInErrorState = isInErrorState;
        if (isInErrorState)
        {
            ErrorStateText = errorText;
            MyProjectModelView.ResetSavedMyProject();
            SolutionOptionModelView.ResetSavedSolutionOption();
        }
        RaisePropertyChangedEvent(nameof(IsInErrorState));
        RaisePropertyChangedEvent(nameof(ErrorStateText));
    }

    /// <summary>
    /// DoEventsV2 is called after every change notification for the link, both before a fetch
    /// starts and after each outcome.
    /// </summary>
    private void UpdateRefreshLinkState(bool enabled)
    {
        IsRefreshLinkEnabled = enabled;
        RaisePropertyChangedEvent(nameof(IsRefreshLinkEnabled));
        Utils.UtilityFunctions.DoEventsV2();
    }
    #endregion //Private Methods
}
