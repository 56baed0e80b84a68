/*
 * Keeps one link connection with its optional link and sort orders, the TLink it belongs to and
 * its power supply output. As a struct it is copied on assignment, so changing a copy leaves the
 * original unchanged.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public struct LinkConnectionInfoToRetain
    {
        public IConnection LinkConnection;
        public int? LinkOrder;
        public int? SortOrder;
        public TLink ParentTlink;
        public PowerSupplyOutput PowerSupplyOutput;

        public LinkConnectionInfoToRetain(IConnection linkConnection, int? linkOrder, int? sortOrder, TLink parentTlink, PowerSupplyOutput powerSupplyOutput)
        {
            LinkConnection = linkConnection;
            LinkOrder = linkOrder;
            SortOrder = sortOrder;
            ParentTlink = parentTlink;
            PowerSupplyOutput = powerSupplyOutput;
        }
    }
}
