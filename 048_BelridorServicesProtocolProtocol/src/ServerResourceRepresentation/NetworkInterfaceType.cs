namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    /// <summary>
    /// Specifies type of IP address for the network interface.
    /// </summary>
    public enum NetworkInterfaceType
    {
        /// <summary>
        /// The IP address is not defined.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The IP address is Dynamic (DHCP).
        /// </summary>
        DHCP = 1,
        /// <summary>
        /// The IP address is Static.
        /// </summary>
        StaticIP = 2
    }
}
