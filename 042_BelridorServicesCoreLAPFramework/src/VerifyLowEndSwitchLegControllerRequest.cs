/*
 * Builds a create request asking a switch-leg controller, addressed by xid, to test its low-end
 * trim.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class VerifyLowEndSwitchLegControllerRequest : SwitchLegControllerLeapCommandRequestBase
    {
        public VerifyLowEndSwitchLegControllerRequest(string switchLegControllerXid)  
            : base(LeapCommuniqueType.CreateRequest.ToString(), LeapEndPointProvider.SwitchLegController, switchLegControllerXid)
        {
            // The base leaves the body empty, so this parameterless command must be added here.
            Body = new LeapCommandRequestBody()
            {
                Command = new LeapCommand()
                {
                    CommandType = LeapCommandTypes.TestLowEndTrim
                }
            };
        }
    }
}
