/*
 * Names the source a runtime property's value is taken from: the connected processor, the alert
 * server, the user database, or BACnet. Unknown is 0, the default.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum PropertyValueProviderType
    {
        Unknown = 0,
        /// <summary>
        /// use the value in  the processor to which the R/D is connected
        /// </summary>
        Processor = 1,
        /// <summary>
        /// use the value in the AlertServer
        /// </summary>
        AlertServer = 2,

        /// <summary>
        /// use the value in the UserDatabase
        /// </summary>
        Database = 3,
        BACnet = 4,
        NetworkConfiguration = 5
    }
}
