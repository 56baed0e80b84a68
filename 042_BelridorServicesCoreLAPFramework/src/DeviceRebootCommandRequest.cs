/*
 * Builds a CreateRequest carrying a bare Reboot command, with no parameters, to the command
 * processor of the given device. For example, id 12 targets /device/12/commandprocessor.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class DeviceRebootCommandRequest : LeapCommandRequest
    {
        public DeviceRebootCommandRequest(string deviceId)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/{deviceId}/commandprocessor",
            };

            Body = new LeapCommandRequestBody
            {
                Command = new LeapCommand
                {
                    CommandType = "Reboot"
                }
            };
        }
    }
}
