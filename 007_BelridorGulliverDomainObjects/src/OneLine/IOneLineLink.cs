/*
 * A link is not itself an IOneLineItem. It holds devices, shade and QS counts, power supply
 * checks, a parent item with its index there, a link number and a T-tap requirement.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineLink
    {
        bool IsDummyLink { get; }

        LinkType LinkType { get; }

        ReadOnlyCollection< IOneLineItem> Devices { get; }

        int RFShadeCountOnLink { get; }

        int QSDevicesOnLink { get; }

        bool IsAnyPowerSupplyExceededLimit { get; }

        bool ContainsDeviceNotAssignedToPowerSupply { get; }

        bool IsAllShadeAssignedToPowerSupply { get; }

        IOneLineItem Parent { get; }

        int IndexOnParent { get; }

        bool IsShadePowerLink { get; }

        /// <summary>
        /// The only mutator on a link: it adds a zone-to-uint entry to the remote zone association
        /// list.
        /// </summary>
        void AddRemoteZoneToAssociationList(IOneLineZone key, uint value);

        string LinkNumber { get;}

        bool RequiresTTapLink { get;}
    }
}
