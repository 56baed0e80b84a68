/*
 * Models a tuning verify reply, which is valid only when the status is exactly "204 NoContent".
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class VerifyTuningSettingRequestResponse : LeapCommandResponse
    {
        public override bool IsValid()
        {
            return Header.StatusCode == "204 NoContent";
        }
    }
}
