/*
 * Builds a create request asking a switch-leg controller, addressed by xid, to test its high-end
 * trim.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class VerifyHighEndSwitchLegControllerRequest: SwitchLegControllerLeapCommandRequestBase
    {
        public VerifyHighEndSwitchLegControllerRequest(string switchLegControllerXid)
            :base(LeapCommuniqueType.CreateRequest.ToString(), LeapEndPointProvider.SwitchLegController, switchLegControllerXid)
        {
            // The base leaves the body empty, so this parameterless command must be added here.
            Body = new LeapCommandRequestBody()
            {
                Command = new LeapCommand()
                {
                    CommandType = LeapCommandTypes.TestHighEndTrim
                }
            };
        }
    }
}
