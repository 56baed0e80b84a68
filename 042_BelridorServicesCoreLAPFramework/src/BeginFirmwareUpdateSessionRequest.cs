/*
 * Builds the requests that open a firmware update session on a device's command processor. The
 * abstract base fixes the envelope, a CreateRequest addressed to the device href plus
 * /commandprocessor, and each subclass then sets only the body. The local processor and local
 * device-package sessions differ only in command type. The remote variant also adds an HTTPS
 * firmware URL and a client tag.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public abstract class BeginFirmwareUpdateSessionRequest : LeapCommandRequest
    {
        protected BeginFirmwareUpdateSessionRequest(string deviceHref)
        {
            CommuniqueType = "CreateRequest";
            // The header must exist before a subclass body runs, because the remote constructor
            // writes ClientTag onto it. For example, a href of /device/5 yields
            // /device/5/commandprocessor.
            Header = new LeapCommandRequestHeader { Url = deviceHref + "/commandprocessor" };
        }
    }

    public class BeginLocalProcessorFirmwareUpdateSessionRequest : BeginFirmwareUpdateSessionRequest
    {
        public BeginLocalProcessorFirmwareUpdateSessionRequest(string deviceHref) : base(deviceHref)
        {
            Body = new LeapCommandRequestBody
            {
                Command = new BeginFirmwareUpdateSessionCommand
                {
                    CommandType = "BeginFirmwareUpdateSession"
                }
            };
        }
    }

    public class BeginLocalDevicesFirmwarePackageUpdateSessionRequest : BeginFirmwareUpdateSessionRequest
    {
        public BeginLocalDevicesFirmwarePackageUpdateSessionRequest(string deviceHref) : base(deviceHref)
        {
            // Uses the same envelope as the processor session. Only the command type differs,
            // naming a device firmware package session instead.
            Body = new LeapCommandRequestBody
            {
                Command = new BeginFirmwareUpdateSessionCommand
                {
                    CommandType = "BeginDeviceFirmwarePackageUpdateSession"
                }
            };
        }
    }

    public class BeginRemoteProcessorFirmwareUpdateSessionRequest : BeginFirmwareUpdateSessionRequest
    {
        public BeginRemoteProcessorFirmwareUpdateSessionRequest(string deviceHref, string firmwareRemoteUrl, string clientTag)
            : base(deviceHref)
        {
            // The tag is written onto the header the base already built, so the URL set there
            // stays intact.
            Header.ClientTag = clientTag;
            Body = new LeapCommandRequestBody
            {
                Command = new BeginFirmwareUpdateSessionCommand
                {
                    CommandType = "BeginFirmwareUpdateSession",
                    BeginFirmwareUpdateSessionParameters = new BeginFirmwareUpdateSessionParameters
                    {
                        HttpsParameters = new HttpsParameters
                        {
                            Url = firmwareRemoteUrl
                        }
                    }
                }
            };
        }
    }
}
