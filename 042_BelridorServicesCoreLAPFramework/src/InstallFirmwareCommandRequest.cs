/*
 * Builds a CreateRequest that sends InstallFirmware to the command processor of an existing
 * firmware session. For example, a session href of /firmwareupdatesession/3 targets
 * /firmwareupdatesession/3/commandprocessor.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class InstallFirmwareCommandRequest : LeapCommandRequest
    {
        public InstallFirmwareCommandRequest(string sessionHref)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader { Url = $"{sessionHref}/commandprocessor" };

            Body = new LeapCommandRequestBody
            {
                Command = new LeapCommand
                {
                    CommandType = "InstallFirmware"
                }
            };
        }
    }
}
