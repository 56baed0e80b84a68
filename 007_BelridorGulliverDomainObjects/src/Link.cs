/*
 * Declares one part of the partial link class: the public and private limits, plus the private
 * fields that hold its associations, area reference, runtime object and settings. The other parts
 * of the class act on these fields, so changing a field's type or starting value affects them all.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        /// <summary>
        /// Public, so code outside this class can check a load count against the same 512 limit.
        /// </summary>
        public const int MaxNoOfLoadsOnStandAloneQSLink = 512;

        private const int maxNumOfSwitchLegsOnMyRoomPlusLink = 100;
        /// <summary>
        /// Together with the minimum below, this spans every ushort value except 0, because 65535
        /// is ushort.MaxValue.
        /// </summary>
        public const ushort SubnetAddressMaxValue = 65535;
        public const ushort SubnetAddressMinValue = 1;
        public const int MaxRepeatersAllowed = 4;
        public const int ReserveAddressForSelf = 1;
        private AssociationList<LinkNode, Link> assignedLinkNodes;
        private AssociationList<ShortFormPropertyAddressMap, Link> assignedShortFormPropertyAddressMaps;
        private GraphicalLinkColorAssociationSingleChild graphicalLinkColorAssociationSingleChild;
        private SensorLinkAssociationList childSensorLinkAssociations;
        private ReferenceLazyLoad<UInt32, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, Area> associatedArea;
        private LinkInfo linkInfo;
        private LinkRuntimeDomainObject runtimeLink;
        /// <summary>
        /// Nullable, so besides 0 to 255 the channel can also hold no value at all.
        /// </summary>
        private byte? systemRFChannel;
        private AssociationList<PowerSupplyLinkAssociation, Link> members;
        private Collection<Sensor> daylightSensorsOnLoop;
        private bool skipReordering;
        private TLinkSingleChild tLinkSingleChild;
        private int maximumDeviceNumber;
        private TLink tLink;
        /// <summary>
        /// Declared as uint while the other count limits are int, so comparing it with an int count
        /// widens both sides to long.
        /// </summary>
        private const uint maximumCountOfDeviceOnLinkForPowPakEco = 32;
        /// <summary>
        /// The explicit false is the same as the default value for a bool field.
        /// </summary>
        private bool isLinkNodesLoadingInProgress = false;

        /// <summary>
        /// With no access modifier this field is private, and every new instance starts at
        /// RECOMMENDED.
        /// </summary>
        LinkRefreshRate refreshRate = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LinkRefreshRate.RECOMMENDED;
    }
}
