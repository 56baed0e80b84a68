/*
 * Maps a grouping choice and a show-connection flag to a newly created riser data creator, inside
 * a singleton class whose constructor is private.
 */
using Belridor.Gulliver.CoreInfrastructure;
namespace Belridor.Gulliver.QuantumResi.Reports.Riser;
public class RiserGroupViewDataCreatorFactory : Singleton<RiserGroupViewDataCreatorFactory>
{
    private RiserGroupViewDataCreatorFactory()
    {

    }

    public RiserReportDataCreatorBase GetGroupViewDataCreator(RiserGroupBy groupBy, bool showConnection)
    {
        // When connections are shown, the Link variants of the creators are returned.
        if (showConnection)
        {

            switch (groupBy)
            {
                case RiserGroupBy.None:
                    return new RiserLinkGroupByNoneViewDataCreator();
                case RiserGroupBy.Area:
                    return new RiserLinkGroupByAreaViewDataCreator();
                case RiserGroupBy.RoomType:
                    return new RiserLinkGroupByRoomTypeViewDataCreator();
                default:
                    break;
            }
        }
        else
        {
            switch (groupBy)
            {
                case RiserGroupBy.None:
                    return new RiserGroupByNoneViewDataCreator();
                case RiserGroupBy.Area:
                    return new RiserGroupByAreaViewDataCreator();
                // RoomType returns the same Link room-type creator whether or not connections are
                // shown.
                case RiserGroupBy.RoomType:
                    return new RiserLinkGroupByRoomTypeViewDataCreator();
            }
        }
        // Any other groupBy value reaches this line and yields null, so callers have to check the
        // result.
        return null;
    }
}
