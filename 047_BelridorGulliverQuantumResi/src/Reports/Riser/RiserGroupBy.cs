/*
 * Ways to group a riser diagram, each tied to a display string by its I18N attribute; None is
 * zero.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum RiserGroupBy
    {
        [I18NInformation(192)]
        None = 0,
        [I18NInformation(313)]
        Area = 1,
        [I18NInformation(30510)]
        RoomType = 2,
        // named by 047 (the report centre, quotes and cloud quote data), written here; numbers not in the first commit
        Panel = 3
    }
}
