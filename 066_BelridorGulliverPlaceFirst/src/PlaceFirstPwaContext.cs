/*
 * Builds the JSON SetContext message that opens a session with the web app. It refreshes the
 * access token if needed, then fills a SetContextDto with the user's token, the tool name and
 * version, the online state, the current UI language, automation visibility and user identifiers.
 * As capabilities, it lists every message type for which CanProcessAtPWA returns true. Users in
 * offline server mode get an empty token and no capabilities.
 */
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Represents the PWA place first service context.
    /// </summary>
    public static class PlaceFirstPWAContext
    {
        /// <summary>
        /// The tool name.
        /// </summary>
        private const string toolName = "Belridor Designer";

        /// <summary>
        /// Builds the place first message for the PWA to start a new session.
        /// </summary>
        public static async Task<string> GetAuthenticationDataAsync()
        {
            ITokenRefresher tokenRefresher = TelsaTraContainer.GetApiService<ITokenRefresher>();

            // Awaited before the payload is built, so the SecurityToken read below is taken after
            // any refresh.
            await tokenRefresher.RefreshAccessTokenIfNeededAsync();

            // Each call gets a new GUID as its id, and IsOffline is the inverse of the internet
            // connection check.
            PlaceFirstMessageDto messageDto = new PlaceFirstMessageDto
            {
                MessageType = PlaceFirstMessageTypeEnum.SetContext.ToString(),
                ID = Guid.NewGuid().ToString(),
                Payload = new SetContextDto
                {
                    Token = UserManager.Instance.IsOfflineServerModeUser ? string.Empty : UserManager.Instance.SecurityToken,
                    Tool = toolName,
                    Version = DatabaseVersionManager.CurrentVersionGUIString,
                    IsOffline = !RemoteServiceUtilities.IsconnectedToInternet,
                    Capabilities = UserManager.Instance.IsOfflineServerModeUser ? [] : GetGUICapabilities(),
                    Language = I18NManager.CurrentCulture.Name,
                    ControlsAlwaysVisible = GulliverConfiguration.Instance.IsAutomationRequired,
                    UserGuid = UserManager.Instance.GetCurrentUser().UserGuid,
                    UserReferenceId = UserManager.Instance.GetCurrentUser().UserReferenceId
                }
            };

            return JsonConvert.SerializeObject(messageDto);
        }

        /// <summary>
        /// Gets the GUI capabilities.
        /// </summary>
        /// <returns>The capabilites</returns>
        private static List<string> GetGUICapabilities()
        {
            // Keeps only the enum members whose CanProcessAtPWA returns true, and returns their
            // names as ToString gives them.
            IEnumerable<PlaceFirstMessageTypeEnum> types = Enum.GetValues(typeof(PlaceFirstMessageTypeEnum)).Cast<PlaceFirstMessageTypeEnum>().Where((type) => type.CanProcessAtPWA());

            return types.Select((type) => type.ToString()).ToList();
        }
    }
}
