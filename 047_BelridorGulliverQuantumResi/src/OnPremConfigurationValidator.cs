/*
 * Decides whether on-premises server mode is configured and, on request, opens the dialog for
 * configuring it. The check passes only when the OnPremSupport container yields a URL provider and
 * both its support and proc URLs are read without an exception; any exception means not
 * configured. ValidateOnPremConfiguration returns that same check. OpenConfigureOnPremDialog turns
 * any failure into a logged error and a generic message instead of letting it escape.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Main.OnPrem;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi;

/// <summary>
/// Validates OnPrem server configuration for Quantum Resi application.
/// Uses OnPremSupport DI container to check if OnPrem server URLs are configured.
/// </summary>
[BelridorLogging]
public class OnPremConfigurationValidator : IOnPremConfigurationValidator
{
    /// <summary>
    /// Created once when the type is first used and shared by every instance. It supplies the
    /// localized dialog title and error text.
    /// </summary>
    private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

    private static ILogger<OnPremConfigurationValidator> Log => BelridorLogging<OnPremConfigurationValidator>.Log;

    /// <summary>
    /// Checks if OnPrem server mode is configured by verifying if OnPrem URLs can be obtained.
    /// </summary>
    /// <returns>True if OnPrem server is configured (URLs available), false otherwise</returns>
    public bool HasConfiguredForServerMode()
    {
        // The two URLs are only read and logged. Reaching the return is the whole test, since any
        // throw from the container lookup or either URL call counts as not configured.
        try
        {
            // Get OnPrem URL provider service from OnPremSupport container
            var urlProvider = OnPremSupportContainer.GetService<IOnPremUrlProvider>();
            
            // Check if OnPrem URLs are configured
            var designerUrl = urlProvider.GetOnPremSupportUrl();
            var procUrl = urlProvider.GetOnPremProcUrl();
            
            Log.LogInformation("OnPrem server is configured : DesignerDataPushUrl: {DesignerUrl}, ProcDataUrl: {ProcUrl}", 
                designerUrl, procUrl);
            
            return true;
        }
        catch (Exception ex)
        {
            // If URLs are not configured, the service throws
            Log.LogError(ex, "OnPrem server is not configured");
            // Returning false instead of rethrowing means the cause is visible only in the logged
            // error.
            return false;
        }
    }

    /// <summary>
    /// Validates OnPrem configuration and returns whether application can proceed.
    /// </summary>
    /// <returns>True if configuration is valid and OnPrem is configured</returns>
    public bool ValidateOnPremConfiguration()
    {
        // Gives the same result as HasConfiguredForServerMode, with no further checks.
        bool isConfigured = HasConfiguredForServerMode();       
        return isConfigured;                      
    }

    /// <summary>
    /// Opens Configure OnPrem Server dialog for user to manually configure server.
    /// </summary>
    public void OpenConfigureOnPremDialog()
    {
        try
        {
            // Get dialog service from singleton infrastructure
            IDialogService dialogService = Singleton<ServiceLocator>.Instance.GetDialogService();

            // Open Configure OnPrem Server dialog
            var handle = dialogService.PrepareDialog("ConfigureOnPremServerView");
            // The dialog is found by the view name string and titled with the localized
            // Configure_OnPrem text.
            dialogService.ShowDialog(handle, languageManager.GetString(I18NStringKey.Configure_OnPrem), false);
        }
        catch (Exception ex)
        {
            // Failures while preparing or showing the dialog are logged and then reported with a
            // generic error message. The exception is not rethrown, so the method returns
            // normally.
            Log.LogError(ex, "Error opening Configure OnPrem Server dialog");
            var messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
            messageDialogService.ShowError(languageManager.GetString(I18NStringKey.Unexpected_Error));
        }
    }
}
