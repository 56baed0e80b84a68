/*
 * Builds a CreateRequest to a link's command processor carrying a parameterless
 * RefreshLinkDiagnostics command. The URL is the link href joined with the shared
 * command-processor suffix, with no separator added.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class RefreshLinkDiagnosticsRequest : LeapCommandRequest
    {
        public RefreshLinkDiagnosticsRequest(string linkHref)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"{linkHref}{ListOfFirmwareUpgradeProtocolUrls.CommandProcessorUrl}"
            };

            Body = new LeapCommandRequestBody
            {
                Command = new LeapCommand
                {
                    CommandType = CommandTypes.RefreshLinkDiagnostics
                }
            };
        }
    }
}
