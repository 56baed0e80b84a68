/*
 * A network item that lists computer systems, processors and Ethernet devices as mutable ILists.
 * It has a BACnet check plus a settable existence flag and NetworkType.
 */
using System.Collections.Generic;


namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineGulliverNetwork : IOneLineItem
    {
        IList<IOneLineComputerSystem> ComputerSystemList { get; }

        IList<IOneLineProcessor> Processors { get; }

        IList<IOneLineEthernetDevice> EthernetDevices { get; }

        bool IsToBacNETManagementNetworkEnabled { get; }

        bool DoesNetowrkExist { get; set; }

        NetworkType NetworkType { get; set; }
    }
}
