/*
 * Builds a CreateRequest that asks the command processor at the devices URL to retransfer
 * configuration. The caller's flag passes straight into the command's Force parameter. The URL
 * joins two shared constants: the devices address followed by the command-processor suffix.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class BeginDeviceTransferCommand : LeapCommand
    {
        [JsonProperty("RetransferConfigurationParameters")]
        public RetransferConfigurationParameters RetransferConfigurationParameters { get; set; }
    }

    public class RetransferConfigurationParameters
    {
        [JsonProperty("Force")]
        public bool Force { get; set; }
    }

    public class BeginDeviceTransferRequest : LeapCommandRequest
    {
        public BeginDeviceTransferRequest(bool forceFullTransfer)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"{ListOfFirmwareUpgradeProtocolUrls.DevicesUrl}{ListOfFirmwareUpgradeProtocolUrls.CommandProcessorUrl}"
            };
            // Force is a plain bool rather than a nullable one, so the command object always holds
            // an explicit true or false.
            Body = new LeapCommandRequestBody { Command = new BeginDeviceTransferCommand { CommandType = "RetransferConfiguration", RetransferConfigurationParameters = new RetransferConfigurationParameters { Force = forceFullTransfer } } };
        }
    }
}
