/*
 * Models the load controller status reply that LoadControllerStatusCommandResponseParser produces.
 * Its ResponseType reports ReadLoadControllerStatusCommandResponse, and it holds the status body.
 */

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class ReadLoadControllerStatusCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType
        {
            get { return LeapResponseType.ReadLoadControllerStatusCommandResponse; }
        }

        #region Response Body
        public LoadControllerStatusCommandResponseBody Body { get; set; }
        #endregion
    }
}
