/*
 * Reads a switch-leg controller's tuning settings. It has no body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadTuningSettingsRequest : SwitchLegControllerLeapCommandRequestBase
    {
        public ReadTuningSettingsRequest(string switchLegControllerXid)
            : base(LeapCommuniqueType.ReadRequest.ToString(), LeapEndPointProvider.SwitchLegControllerTuningSetting, switchLegControllerXid)
        {
        }
    }
}
