/*
 * An area multiplier, area ID and label, and a read-only set of link types. The alias pins
 * LinkType to the ModelInfo enum.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using LinkType = Belridor.Gulliver.InfoObjects.ModelInfo.LinkType;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineRoomTypicalItem
    {
        int AreaMultiplier { get; }

        uint AreaId { get; }

        string AreaLabel { get; }

        IReadOnlyCollection<LinkType> LinkTypes { get; }
    }
}
