/*
 * Backs the on-premises server settings dialog: the URL and API key are loaded from global
 * preferences on Initialize and again each time the ConfigureOnPremServerView modal is shown,
 * validated in the property setters, and written back by SaveCommand. Both setters refuse invalid
 * input by raising a change notification for the unchanged value and then throwing a localized
 * ArgumentException. Save reads the previously stored URL before overwriting it, so that
 * ClearPlaceXidIfPlaceNotOnServerAsync can tell whether the server changed. Only then does it look
 * up the PlaceXid and delete the local integration details when a reachable server lacks that
 * place. IsBusy keeps SaveCommand disabled while a save is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

[BelridorLogging]
public class ConfigureOnPremViewModel : ViewModelBase
{
    private static ILogger<ConfigureOnPremViewModel> Log => BelridorLogging<ConfigureOnPremViewModel>.Log;

    private readonly INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager;

    /// <summary>
    /// True only while Save runs; CanSave returns false while it is set, so a second save cannot
    /// start before the first finishes.
    /// </summary>
    private bool isBusy = false;

    private string serverModeServerUrl = string.Empty;
    private string apiKey = string.Empty;

    public string ServerModeServerUrl
    {
        get => serverModeServerUrl;
        set
        {
            try
            {
                if (IsValidUrl(value))
                {
                    SetProperty(ref serverModeServerUrl, value);
                }
                else
                {
                    throw new ArgumentException(languageManager.GetString(I18NStringKey.ConfigureOnPremServerIpAddressValidationIndicator));
                }
            }
            catch
            {
                // Notifies listeners for the unchanged property before the exception propagates,
                // so a binding re-reads the stored value instead of keeping the rejected text.
                RaisePropertyChangedEvent(nameof(ServerModeServerUrl));
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the Save button's enabled state is
                // re-evaluated after every attempted edit.
                RaiseCanExecuteChanged(SaveCommand);
            }
        }
    }
    public string ApiKey
    {
        get => apiKey;
        set
        {
            try
            {
                // Null, empty and whitespace-only keys are refused; no other format check is
                // applied to the key.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException(languageManager.GetString(I18NStringKey.ConfigureOnPremServerApiKeyValidationIndicator));
                }
                SetProperty(ref apiKey, value);
            }
            catch
            {
                RaisePropertyChangedEvent(nameof(ApiKey));
                throw;
            }
            finally
            {
                RaiseCanExecuteChanged(SaveCommand);
            }
        }
    }

    public bool IsBusy
    {
        get => isBusy;
        private set
        {
            SetProperty(ref isBusy, value);
            // CanSave depends on IsBusy, so the command state must be refreshed every time this
            // flag flips.
            RaiseCanExecuteChanged(SaveCommand);
        }
    }

    public ICommand SaveCommand { get; private set; }

    public ConfigureOnPremViewModel(INonProductSpecificGlobalPreferenceManager nonProductSpecificGlobalPreferenceManager)
    {
        this.nonProductSpecificGlobalPreferenceManager = nonProductSpecificGlobalPreferenceManager;
        SaveCommand = new DelegateCommand<object>(Save, CanSave);
    }

    public override void Initialize()
    {
        base.Initialize();
        LoadExistingConfiguration();

        // Reloads the stored values whenever the ConfigureOnPremServerView modal is shown, so
        // unsaved edits from an earlier opening are replaced by the persisted preferences.
        SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnModalDialogOpening,
            UICommunicationType.ShowingModalDialog,
            args => args.Data?.ToString() == nameof(ConfigureOnPremServerView),
            false);
    }

    private void OnModalDialogOpening(UICommunicationEventArgs args)
    {
        LoadExistingConfiguration();
    }

    /// <summary>
    /// Validates a URL from preferences. A blank URL is allowed only when
    /// <paramref name="allowEmpty"/> is set. Whitespace is rejected and the scheme must be https.
    /// </summary>
    public static bool IsValidUrl(string url, bool allowEmpty = false)
    {
        // For example, IsValidUrl("") is false by default and true when allowEmpty is passed.
        if (string.IsNullOrWhiteSpace(url))
        {
            return allowEmpty;
        }

        // Checked separately from the Uri parse, so any inner space, tab or newline is refused
        // however Uri parsing would treat it.
        if (url.Any(char.IsWhiteSpace))
        {
            return false;
        }

        return Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Scheme == Uri.UriSchemeHttps;
    }

    private bool CanSave(object parameter)
    {
        // Applies the same rules as the setters to the fields, so a stored URL that is empty or
        // not https leaves Save disabled after loading.
        return !IsBusy
            && IsValidUrl(serverModeServerUrl)
            && !string.IsNullOrWhiteSpace(apiKey);
    }

    private void LoadExistingConfiguration()
    {
        try
        {
            // Assigns the fields directly, bypassing setter validation, so empty or non-https
            // stored values load without throwing; the notifications below then push them to the
            // view.
            serverModeServerUrl = nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl)?.ToString() ?? string.Empty;
            apiKey = nonProductSpecificGlobalPreferenceManager.GetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeApiKey)?.ToString() ?? string.Empty;
            RaisePropertyChangedEvent(nameof(ServerModeServerUrl));
            RaisePropertyChangedEvent(nameof(ApiKey));
            RaiseCanExecuteChanged(SaveCommand);

            Log.LogInformation("Loaded URLs: " + serverModeServerUrl);
        }
        catch (Exception exp)
        {
            // Failures are only logged; any field already assigned before the exception keeps its
            // new value.
            Log.LogError(exp);
        }
    }

    private async void Save(object parameter)
    {
        IsBusy = true;

        try
        {
            // Read before the new URL is written, because ClearPlaceXidIfPlaceNotOnServerAsync
            // needs the old value to decide whether the server changed.
            var previousServerUrl = nonProductSpecificGlobalPreferenceManager
                                        .GetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl)
                                        ?.ToString()
                                    ?? string.Empty;

            nonProductSpecificGlobalPreferenceManager.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeServerUrl, ServerModeServerUrl);
            nonProductSpecificGlobalPreferenceManager.SetPreferenceValue(NonProductSpecificGlobalPreferenceType.ServerModeApiKey, ApiKey);

            Log.LogInformation("Saved Server URL: {ServerUrl}", ServerModeServerUrl);

            // Awaited before closing, so the dialog stays open with IsBusy set until the check
            // completes; the method logs its own failures rather than throwing them here.
            await ClearPlaceXidIfPlaceNotOnServerAsync(previousServerUrl);

            CloseDialog(nameof(ConfigureOnPremServerView));
        }
        catch (Exception exp)
        {
            Log.LogError(exp);
            // The preferences may already be partly written when this error shows, for example the
            // URL saved but not the API key.
            MessageDialogService.ShowError($"Failed to save configuration: {exp.Message}");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// After the server url is saved, checks - against the new server - whether the place
    /// identified by the current PlaceXid actually exists. If it does not, the PlaceXid is
    /// cleared. If it does, the PlaceXid is kept.
    /// </summary>
    internal async Task ClearPlaceXidIfPlaceNotOnServerAsync(string previousServerUrl)
    {
        // The place identity lives behind the server url - if the url did not actually
        // change there is nothing to reset.
        if (string.Equals(previousServerUrl.TrimEnd('/'), ServerModeServerUrl.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        try
        {
            // placeId is null when no project is open or it has no place integration details.
            var placeId = Belridor.Gulliver.DomainObjects.Project.Fetch()
                ?.PlaceIntegrationDetails
                ?.PlaceId;

            // Sources are tried in order until one yields a value: the cloud record for the
            // project's place (only when a PlaceId exists), then the open local package, then the
            // stored on-prem integration details.
            var placeXid = (placeId.HasValue ? await PlaceXidHelper.TryGetFromCloudAsync(placeId.Value, true) : null)
                           ?? PlaceXidHelper.TryGetFromOpenLocalPackage()
                           ?? Belridor.Gulliver.DomainObjects.OnPremIntegrationDetails.Fetch()?.PlaceXID;

            // With no identity from any source, there is nothing to verify or clear.
            if (string.IsNullOrEmpty(placeXid))
            {
                return;
            }

            // A server that is not reachable must not reset the identity.
            var serverIsReachable = await Belridor.PCDesigner.OnPremSupport.OnPremSupportContainer
                .GetService<global::Belridor.PCDesigner.OnPremSupport.IOnPremPlaceApiService>()
                .CheckServerHealthAsync(CancellationToken.None);

            if (!serverIsReachable)
            {
                Log.LogWarning("Server {ServerUrl} is not reachable - keeping PlaceXid {PlaceXid}.",
                    ServerModeServerUrl, placeXid);
                return;
            }

            // A null result is taken to mean the place is absent from the new server; an exception
            // here goes to the catches below and keeps the identity.
            var currentPlace = await Belridor.Gulliver.QuantumResi.Common.Utility.OnPremUtility
                .GetCurrentOnPremPlace(placeXid);

            if (currentPlace is not null)
            {
                Log.LogInformation("Place {PlaceXid} exists on server {ServerUrl} - keeping PlaceXid.",
                    placeXid, ServerModeServerUrl);
                return;
            }

            // Reset both copies of the identity: the cloud place record and the local
            // integration details.
            if (placeId is not null)
            {
                try
                {
                    // The patch body is built dynamically as one applicationData member whose
                    // PlaceXidMetadata entry is set to an empty string.
                    dynamic applicationData = new System.Dynamic.ExpandoObject();
                    applicationData.applicationData = new Dictionary<string, object> { ["PlaceXidMetadata"] = string.Empty };
                    PlaceDto patchedPlace = await TelsaTraContainer.GetPlaceApiService()
                        .PatchPlace(placeId.Value, applicationData, CancellationToken.None);

                    // A non-empty PlaceXidMetadata on the returned place means the clear did not
                    // take effect; this is only logged, and the local reset still goes ahead.
                    if (patchedPlace?.ApplicationData?.TryGetValue("PlaceXidMetadata", out var stillStored) == true
                        && !string.IsNullOrEmpty(stillStored?.ToString()))
                    {
                        Log.LogWarning("Cloud place {PlaceId} still holds PlaceXid {PlaceXid} after clearing it.",
                            placeId, stillStored);
                    }

                    // Re-reads the place details from the cloud after the patch; the returned
                    // value is not used here.
                    await Belridor.Gulliver.BelteVan.Utilities.PlaceApiHelper
                        .GetPlaceDetailsFromCloud(placeId.Value, CancellationToken.None, true);
                }
                catch (Exception cloudClearException)
                {
                    // Cloud failures are caught here so that the local integration details below
                    // are still deleted.
                    Log.LogWarning(cloudClearException, "Could not clear PlaceXid on cloud place {PlaceId}.", placeId);
                }
            }

            // Runs whether or not the project had a cloud PlaceId and whether or not the cloud
            // clear succeeded.
            Belridor.Gulliver.DomainObjects.OnPremIntegrationDetails.Delete();

            Log.LogInformation("Place {PlaceXid} not found on new server {ServerUrl} - PlaceXid cleared.",
                placeXid, ServerModeServerUrl);
        }
        catch (ServiceRequestFailureException authFailure) when (authFailure.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            // A freshly entered, not-yet-valid key is routine here - the identity is kept.
            Log.LogWarning(authFailure, "API key rejected by server {ServerUrl} - keeping PlaceXid.", ServerModeServerUrl);
        }
        catch (Exception exp)
        {
            // Any other failure before OnPremIntegrationDetails.Delete leaves the local identity
            // untouched.
            Log.LogError(exp, "Could not verify the PlaceXid against server {ServerUrl} - keeping PlaceXid.", ServerModeServerUrl);
        }
    }
}
