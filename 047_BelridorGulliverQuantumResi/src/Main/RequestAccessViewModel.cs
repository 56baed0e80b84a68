/*
 * Collects a request for access to the product: the user picks a role from a fixed list and a
 * country, and answers three survey questions; the answers are then sent through UserManager.
 * Initialize builds the role list, and the SelectedRole getter relies on it. ConfigureCommands
 * wires the submit command with a guard, which the role, custom role and survey handlers
 * re-evaluate on each edit. When the view loads, the country is preselected from the user's saved
 * state preference. Submitting while online, or cancelling, closes the dialog by its key, and a
 * ClearModalDialog event carrying that key resets every answer.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
public class RequestAccessViewModel : ViewModelBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Id of the Other entry in the role list. Picking it asks for a typed role in CustomRole,
    /// which is sent instead of the role's description.
    /// </summary>
    private const int customRoleId = 20;
    private RoleDto selectedRole;
    private LocationCountry selectedCountry;
    private string customRole = string.Empty;
    /// <summary>
    /// Null until Initialize fills it. SelectedRole and the dialog reset both call First on it, so
    /// they need Initialize to have run.
    /// </summary>
    private List<RoleDto> listOfRoles;
    private SurveyInformation survey;

    public List<RoleDto> ListOfRoles
    {
        get { return listOfRoles; }
    }

    public ReadOnlyCollection<LocationCountry> LocationCountries
    {
        // Read from application data on every access; SelectedCountry and the loaded handler fall
        // back to its first entry.
        get { return ApplicationData.Fetch().GetCountries(); }
    }

    public RoleDto SelectedRole
    {
        get
        {
            // Falls back to the first role, Designer with Id 1, when nothing has been chosen, so
            // the role box is never empty.
            if (selectedRole == null)
            {
                selectedRole = ListOfRoles.First();
            }

            return selectedRole;
        }
        set
        {
            if (selectedRole != value)
            {
                selectedRole = value;
                OnPropertyChanged();
                // A role change can show or hide the custom role box, and can turn submit on or
                // off, since Other needs a non-blank CustomRole.
                OnPropertyChanged(nameof(IsCustomRoleSelected));
                RaiseCanExecuteChanged(SubmitAccessRequestCommand);
            }
        }
    }

    public LocationCountry SelectedCountry
    {
        get
        {
            if (selectedCountry == null)
            {
                selectedCountry = LocationCountries.First();
            }

            return selectedCountry;
        }
        set { selectedCountry = value; }
    }

    public string CustomRole
    {
        get { return customRole; }
        set
        {
            customRole = value;
            OnPropertyChanged();
            // Typing a custom role can complete or break the form, so the submit guard is
            // re-evaluated on every change.
            RaiseCanExecuteChanged(SubmitAccessRequestCommand);
        }
    }

    public bool IsCustomRoleSelected
    {
        // Compares the role Id, not the description, so the custom field applies only to the Other
        // entry.
        get { return SelectedRole.Id == customRoleId; }
    }

    public SurveyInformation Survey
    {
        get
        {
            // Created lazily so the constructor can subscribe to it before anything else touches
            // the survey.
            if (survey == null)
            {
                survey = new SurveyInformation();
            }

            return survey;
        }
        set
        {
            survey = value;
            OnPropertyChanged();
        }
    }

    public RequestAccessViewModel()
    {
        // The survey answers are edited directly on SurveyInformation, so this handler is what
        // refreshes the submit button as they change. OnDispose removes it.
        Survey.PropertyChanged += Survey_PropertyChanged;
    }

    public ICommand RequestAccessViewLoadedCommand { get; private set; }

    public ICommand SubmitAccessRequestCommand { get; private set; }

    public ICommand CloseRequestAccessPopupCommand { get; private set; }
    
    public string ProductName
    {
        get { return ProductStringManager.GetProductName(); }
    }

    public override void Initialize()
    {
        base.Initialize();
        // Roles are listed in display order; only Id 20 has a special meaning, through
        // customRoleId.
        listOfRoles = new List<RoleDto>
        {
            new RoleDto(1, I18NStringKey.Designer),
            new RoleDto(2, I18NStringKey.Educator),
            new RoleDto(3, I18NStringKey.LightingControlsSpecialist),
            new RoleDto(4, I18NStringKey.Installer),
            new RoleDto(5, I18NStringKey.Electrician),
            new RoleDto(6, I18NStringKey.OctoPixHeadquarterManager),
            new RoleDto(7, I18NStringKey.OctoPixRegionalManager),
            new RoleDto(8, I18NStringKey.OctoPixDistrictManager),
            new RoleDto(9, I18NStringKey.Dealer),
            new RoleDto(10, I18NStringKey.OctoPixContractor),
            new RoleDto(11, I18NStringKey.OctoPixEducationRebateConsultant),
            new RoleDto(12, I18NStringKey.OctoPixCARETrainingPartner),
            new RoleDto(13, I18NStringKey.OctoPixSalesforceJaguarDev),
            new RoleDto(14, I18NStringKey.OctoPixCARETeamMember),
            new RoleDto(15, I18NStringKey.RetailOfflineTraining),
            new RoleDto(16, I18NStringKey.OctoPixEFJRGPDApprovingAdministrator),
            new RoleDto(17, I18NStringKey.OctopixHotlineRedAlertRecipient),
            new RoleDto(18, I18NStringKey.OctopixCompetitorMonitoring),
            new RoleDto(19, I18NStringKey.Consultant),
            new RoleDto(customRoleId, I18NStringKey.Other),
            new RoleDto(21, I18NStringKey.BIMSupport)
        };
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        RequestAccessViewLoadedCommand = new DelegateCommand<object>(RequestAccessViewLoaded);
        SubmitAccessRequestCommand = new DelegateCommand<object>(SubmitAccessRequest, CanSubmitAccessRequest);
        CloseRequestAccessPopupCommand = new DelegateCommand<object>(CloseRequestAccessPopup);
    }

    private bool CanSubmitAccessRequest(object arg)
    {
        // Blocks submit while any survey answer is blank or whitespace, or while Other is picked
        // with no custom role. For example, Other with CustomRole set to two spaces and all
        // answers filled still returns false.
        if ((IsCustomRoleSelected && string.IsNullOrWhiteSpace(CustomRole)) ||
            string.IsNullOrWhiteSpace(Survey.LocalSalesRepInformation) ||
            string.IsNullOrWhiteSpace(Survey.RequestedProductsInformation) ||
            string.IsNullOrWhiteSpace(Survey.ExperienceInformation))
        {
            return false;
        }

        return true;
    }

    protected override void OnDispose()
    {
        Survey.PropertyChanged -= Survey_PropertyChanged;
        base.OnDispose();
    }

    protected override void ConfigureEventSubscriptions()
    {
        // Runs whenever a modal dialog is cleared; the handler acts only on this dialog's key.
        this.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnCloseRequestAccessPopup,
                                                                   UICommunicationType.ClearModalDialog);
    }

    private void OnCloseRequestAccessPopup(UICommunicationEventArgs args)
    {
        if (args.Data != null && args.Data.ToString() == "RequestAccessDialogKey")
        {
            // Writes the field directly and raises the change by name. The CustomRole assignment
            // below then re-evaluates the submit guard.
            selectedRole = ListOfRoles.First();
            OnPropertyChanged("SelectedRole");
            Survey.ResetAnswers();
            CustomRole = string.Empty;
        }
    }

    private void Survey_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the three answers checked by CanSubmitAccessRequest refresh the command. Other
        // survey properties are ignored, such as UserRole and UserLocation, which are set while
        // sending.
        if (e.PropertyName == nameof(SurveyInformation.LocalSalesRepInformation) ||
            e.PropertyName == nameof(SurveyInformation.RequestedProductsInformation) ||
            e.PropertyName == nameof(SurveyInformation.ExperienceInformation))
        {
            RaiseCanExecuteChanged(SubmitAccessRequestCommand);
        }
    }

    private void RequestAccessViewLoaded(object args)
    {
        // The saved preference holds a state id, and that state's parent is taken as the country.
        // The as cast gives null when the parent is not a LocationCountry.
        PreferenceDomainObjectBase preference = PreferenceManagerModelView.GetInstance.GetGlobalPreference(PreferenceInfoType.Location_SelectedStateID);
        if (preference != null)
        {
            uint locationId = Convert.ToUInt32(preference.PreferenceValue);
            selectedCountry = LocationState.FetchFromIdOrDefault(locationId).BelridorParent as LocationCountry;
        }

        // No UserCountryLocationPreference for user, or lookup failed.
        // Fall back to first available country
        if (selectedCountry == null)
        {
            selectedCountry = LocationCountries.First();
        }

        // Raised by name because the field was set directly rather than through a setter.
        OnPropertyChanged("SelectedCountry");
        OnPropertyChanged("IsCustomRoleSelected");
    }

    private void SubmitAccessRequest(object parameters)
    {
        // Checks connectivity first. When offline nothing is sent, an error is shown and the
        // dialog stays open.
        if (RemoteServiceUtilities.GetInternetStatus())
        {
            BusyAnimationIndicator.BusyText = languageManager.GetString(I18NStringKey.GENERAL_TRY_LIVE_PREVIEW_DESCRIPTION);
            try
            {
                SendAuthorizationRequest();
            }
            catch (Exception ex)
            {
                // Communication, timeout and missing-endpoint failures get the server error
                // message; any other exception gets the general request error, and both are
                // logged.
                if (ex is System.ServiceModel.CommunicationException || ex is TimeoutException || ex is System.ServiceModel.EndpointNotFoundException)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.REQUEST_SERVER_ERROR));
                }
                else
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.EFJ_REQUEST_ERROR));
                }

                Log.LogError(ex);
            }

            // Runs whether sending succeeded or failed, so the dialog always closes after an
            // online submit.
            ClosePopupView("RequestAccessDialogKey");
        }
        else
        {
            MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.COGNITOSERVER_NOT_AVAILABLE));
        }
    }

    private void SendAuthorizationRequest()
    {
        // Copies the role and the country name into the survey just before sending. The role is
        // the typed text when Other is picked, otherwise the role's description.
        Survey.UserRole = IsCustomRoleSelected ? CustomRole : SelectedRole.Description;
        Survey.UserLocation = SelectedCountry.Name;
        if (RemoteServiceUtilities.GetInternetStatus() == false)
        {
            MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.WEBSERVICE_OFFLINE));
        }
        else
        {
            BusyAnimationIndicator.BusyText = languageManager.GetString(I18NStringKey.GENERAL_TRY_LIVE_PREVIEW_DESCRIPTION);
            bool success;
            // The request runs inside a using on BusyAnimationIndicator.Instance, so that object
            // is disposed as soon as the call returns or throws.
            using (BusyAnimationIndicator.Instance)
            {
                success = UserManager.Instance.RequestAuthorizationForUserForCurrentProduct(Survey);
            }
            
            if (success)
            {
                MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.efjRequestConfirmationMessage));
            }
            else
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.EFJ_REQUEST_ERROR));
            }
        }

        // If the user has no product types available afterwards, a Logout event is published. This
        // check runs even when the offline message was shown.
        if (!QuantumResi.Common.ProductTypeController.Instance.AvailableProductTypes.Any())
        {
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, UICommunicationType.Logout, false));
        }
    }

    private void CloseRequestAccessPopup(object parameters)
    {
        // Only closes the dialog; the answers are reset by the ClearModalDialog handler.
        ClosePopupView("RequestAccessDialogKey");
    }
}
