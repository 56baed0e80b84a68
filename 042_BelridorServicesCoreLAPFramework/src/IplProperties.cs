/*
 * A processor's integration (IPL) address: its system number, the system's multicast address and
 * its own id in the system. Two sets are equal when all three values are.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public record IplProperties
    {
        public uint SystemNumber { get; set; }
        public string SystemAddress { get; set; }
        public uint ProcessorID { get; set; }
    }

    public class IplPropertiesUpdateCommandResponse : LeapCommandResponse
    {
        public IplPropertiesResponseBody Body { get; set; }
    }

    public class IplPropertiesResponseBody : LeapCommandResponseBody
    {
        public IplServer Server { get; set; }
    }

    public class IplServer
    {
        public IplProperties IPLProperties { get; set; }
    }
}
