/*
 * Fixed set of two IPv4 addressing types, each holding the text sent as Type in the cloud network
 * interface request; the private constructor allows no others.
 */
namespace Belridor.Gulliver.QuantumResi.Activation
{
    public class NetworkInterfaceType
    {
        public static readonly NetworkInterfaceType Static = new NetworkInterfaceType("static_ip");
        public static readonly NetworkInterfaceType Dynamic = new NetworkInterfaceType("automatic");
        public string Description { get; }
        private NetworkInterfaceType(string description)
        {
            Description = description;
        }
    }
}
