/*
 * Builds one create request that either starts or stops identification on a switch-leg controller,
 * addressed by numeric id.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class SwitchLegIdentifyRequest : LeapCommandRequest
    {
        public SwitchLegIdentifyRequest(uint switchLegControllerID, bool isStartIdentify, string timeoutDuration)
        {
            // True selects StartIdentify and false selects StopIdentify. Both carry the same
            // parameters object.
            var identifyCommandType = isStartIdentify ? LeapCommandTypes.StartIdentify : LeapCommandTypes.StopIdentify;
            CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
            // The numeric id fills the LoadControllerCommandProcessor format, not the xid-based
            // switch-leg endpoints used elsewhere.
            Header = new LeapCommandRequestHeader()
            {
                Url = String.Format(LeapEndPointProvider.LoadControllerCommandProcessor, switchLegControllerID)
            };
            Body = new LeapCommandRequestBody()
            {
                Command = new SwitchLegIdentifyCommand()
                {
                    CommandType = identifyCommandType,
                    IdentifyParameters = new IdentifyParameters()
                    {
                        TimeOutDuration = timeoutDuration
                    }
                }
            };
        }
    }
}
