/*
 * Models a load controller status reply. Body.LoadControllerStatus gives the status Href, the
 * controller's own href, and an ErrorStatus holding a code and a description text.
 */
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Services.Core.LAPFramework
{
    public class SubscribeLoadControllerStatusCommandResponse : LeapCommandResponse
    {
        public override LeapResponseType ResponseType => LeapResponseType.SubscribeLoadControllerStatusCommandResponse;
        public LoadControllerStatusCommandResponseBody Body { get; set; }
    }

    public class LoadControllerStatusCommandResponseBody : LeapCommandResponseBody
    {
        public LoadControllerErrorStatus LoadControllerStatus { get; set; }
    }

    public class LoadControllerErrorStatus
    {
        public string Href { get; set; }
        public LoadControllerHref LoadController { get; set; }
        public LoadControllerError ErrorStatus { get; set; }
    }
    
    public class LoadControllerHref
    {
        /// <summary>
        /// The name is lowercase, so it matches the JSON "href" key by its exact name.
        /// </summary>
        public string href { get; set; }
    }

    public class LoadControllerError
    {
        public SwitchLegControllerErrorCodeResponse ErrorCode { get; set; }
        public string Description { get; set; }
    }
}
