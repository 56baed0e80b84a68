/*
 * Models the reply to a support file request. It reports RemoteSupportFileCommandResponse as its
 * type and carries a body with the log package session.
 */


namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class RemoteSupportFileRequestResponse : LeapCommandResponse
    {
        public RemoteSupportFileRequestResponseBody Body { get; set; }

        public override LeapResponseType ResponseType
        {
            get { return LeapResponseType.RemoteSupportFileCommandResponse; }
        }
    }
}
