/*
 * Reads create replies on either firmware session pattern into InstallFirmwareCommandResponse. For
 * example, "/fwsessionproc/@abc/commandprocessor" reduces to "/fwsessionproc/#STRID".
 */
namespace Belridor.Services.Core.LAPFramework
{
    class FirmwareInstallationResponseParser : ResponseParserBase
    {
        internal const string TokenizedUrl = "/fwsessionproc/#STRID";
        internal const string TokenizedDeviceFirmwareUrl = "/devicefirmwarepackageupdatesession/#STRID";

        protected override LeapCommandResponse ParseCreateResponse(string responseString, LeapCommandResponse leapResponse)
        {
            return ResponseParsingHelper.ParseResponse<InstallFirmwareCommandResponse>(responseString);
        }
    }
}
