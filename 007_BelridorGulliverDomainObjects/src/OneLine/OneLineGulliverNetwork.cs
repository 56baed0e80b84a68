/*
 * Represents the control network on a one-line diagram as a single item that holds the processors,
 * computer systems and ethernet devices passed in by the caller. Instances are made only through
 * the static GetNetwork overloads, which call private constructors. The shorter overload fixes the
 * item type and delegates to the longer one. The lists are stored as the references given, and the
 * BACnet flag is derived once at construction, so later changes to a processor's flag are not
 * reflected.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineGulliverNetwork : OneLineItem, IOneLineGulliverNetwork
    {
        #region constructors
        private OneLineGulliverNetwork
                    (IList<IOneLineProcessor> processors,
                    IList<IOneLineComputerSystem> computerSystems,
                    IList<IOneLineEthernetDevice> ethernetDevices)
            : this(OneLineItemType.GulliverNetwork, processors, computerSystems, ethernetDevices)
        {
        }

        private OneLineGulliverNetwork
                    (OneLineItemType oneLineItemType,
                     IList<IOneLineProcessor> processors,
                     IList<IOneLineComputerSystem> computerSystems,
                     IList<IOneLineEthernetDevice> ethernetDevices) : base(oneLineItemType)
        {
            this.Processors = processors;
            this.ComputerSystemList = computerSystems;
            this.EthernetDevices = ethernetDevices;
            // True when at least one processor is BACnet-enabled; an empty list gives false.
            // Processors must not be null, because Any is called on it.
            this.IsToBacNETManagementNetworkEnabled = Processors.Any(processor => processor.IsBacNetEnabled);
        }

        #endregion

        #region static methods

        public static IOneLineGulliverNetwork GetNetwork
                    (IList<IOneLineProcessor> processors,
                    IList<IOneLineComputerSystem> computerSystems,
                     IList<IOneLineEthernetDevice> ethernetDevices)
        {
            return new OneLineGulliverNetwork(processors, computerSystems, ethernetDevices);
        }

        /// <summary>
        /// Lets the caller choose the item type while keeping the same contents.
        /// </summary>
        public static IOneLineGulliverNetwork GetNetwork
                    (OneLineItemType oneLineItemType,
                    IList<IOneLineProcessor> processors,
                    IList<IOneLineComputerSystem> computerSystems,
                     IList<IOneLineEthernetDevice> ethernetDevices)
        {
            return new OneLineGulliverNetwork(oneLineItemType, processors, computerSystems, ethernetDevices);
        }

        #endregion

        public IList<IOneLineComputerSystem> ComputerSystemList { get; private set; }
        public IList<IOneLineProcessor> Processors { get; private set; }
        public IList<IOneLineEthernetDevice> EthernetDevices { get; private set; }
        public bool IsToBacNETManagementNetworkEnabled { get; private set; }
        /// <summary>
        /// Always true, so the network item always takes a single column of its own.
        /// </summary>
        public override bool IsNeedSingleColumn
        {
            get { return true; }
        }

        public NetworkType NetworkType { get; set; }

        public bool DoesNetowrkExist { get; set; }
    }
}
