/*
 * Builds a CreateRequest to the server's IPL command processor with a parameterless command of
 * type DisableUDPAndEnableWSS.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class EnableWssCommandRequest : LeapCommandRequest
    {
        public EnableWssCommandRequest()
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = "/server/ipl/commandprocessor"
            };

            Body = new LeapCommandRequestBody
            {
                Command = new LeapCommand
                {
                    CommandType = "DisableUDPAndEnableWSS"
                }
            };
        }
    }
}
