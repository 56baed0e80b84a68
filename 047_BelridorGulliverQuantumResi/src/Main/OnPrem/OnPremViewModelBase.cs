/*
 * Shared base for the on-premises dialogs. It checks the configured server URLs and whether the
 * server is reachable, and reports any problem through ErrorMessage and ShowConfigureButton for
 * the view to show. It also gathers all places from the server by following continuation tokens
 * page by page.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

[BelridorLogging]
public abstract class OnPremViewModelBase : ViewModelBase
{
    private string errorMessage;

    public string ErrorMessage
    {
        get => errorMessage;
        set
        {
            errorMessage = value;
            // The notification is raised on every set, even when the value has not changed.
            RaisePropertyChangedEventAsync(nameof(ErrorMessage));
        }
    }

    private bool showConfigureButton;

    public bool ShowConfigureButton
    {
        get => showConfigureButton;
        set
        {
            showConfigureButton = value;
            RaisePropertyChangedEventAsync(nameof(ShowConfigureButton));
        }
    }

    /// <summary>
    /// Returns false and shows the configure button when validation fails. Success clears both the
    /// message and the button.
    /// </summary>
    protected bool ValidateConfigurationURLs()
    {
        Log.LogInformation("Validating OnPrem configuration");
        var onPremConfigurationValidator =
            InstanceContainer.Get<IOnPremConfigurationValidator>();
        var isConfigurationValid =
            onPremConfigurationValidator.ValidateOnPremConfiguration();
        if (!isConfigurationValid)
        {
            Log.LogWarning("OnPrem configuration validation failed");
            ErrorMessage =
                languageManager.GetString(
                    I18NStringKey.MSGOnPremConfiguraionWrongURL);
            ShowConfigureButton = true;
            return false;
        }

        Log.LogInformation("OnPrem configuration validation succeeded");
        ShowConfigureButton = false;
        ErrorMessage = string.Empty;
        return true;
    }

    /// <summary>
    /// Returns false both when the health check reports a problem and when the request throws. In
    /// both cases ErrorMessage is set. A passing check does not clear an earlier ErrorMessage.
    /// </summary>
    protected async Task<bool> CheckIsServerReachableAsync()
    {
        try
        {
            var placeApiService =
                OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
            var isReachable =
                await placeApiService.CheckServerHealthAsync(
                    CancellationToken.None);
            if (isReachable)
            {
                Log.LogInformation("Server health check passed");
                return true;
            }

            Log.LogWarning("Server health check returned non-200 response");
        }
        catch (Exception ex)
        {
            Log.LogError(
                ex,
                "Server health check request failed: {Message}",
                ex.Message);
        }

        ErrorMessage = languageManager.GetString(
            I18NStringKey.MSGOnPremConfigurationUnableReachServer);
        return false;
    }

    /// <summary>
    /// Starts with an empty token and keeps reading until the returned token is blank. For example,
    /// pages of 100, 100 and 37 places with tokens "a", "b" and then blank give 237 places. A null
    /// result or null Places list ends the loop, and the places read so far are returned.
    /// </summary>
    protected static async Task<List<OnPremPlaceDto>> GetAllPlacesAsync(
        IOnPremPlaceApiService placeApiService,
        CancellationToken cancellationToken,
        string pageSize)
    {
        var places = new List<OnPremPlaceDto>();
        var continuationToken = string.Empty;

        do
        {
            var placesResult = await placeApiService.GetAllPlaces(
                continuationToken,
                cancellationToken,
                pageSize);
            if (placesResult?.Places == null)
            {
                break;
            }

            places.AddRange(placesResult.Places);
            continuationToken = placesResult.ContinuationToken;
        }
        while (!string.IsNullOrWhiteSpace(continuationToken));

        return places;
    }

    protected OnPremViewModelBase()
    {
    }

    private static ILogger<OnPremViewModelBase> Log =>
        BelridorLogging<OnPremViewModelBase>.Log;
}
