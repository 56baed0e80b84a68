/*
 * A loop whose zones are replaced as a whole through the setter, with a settable reference-placed
 * flag and hidden ballast reference type.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineLoop : IOneLineItem
    {
        ReadOnlyCollection< IOneLineZone> Zones { get;set;}

        bool IsReferencePlacedForLoop { get; set; }

        ReferenceType HiddenBallastReferenceType { get; set; }
    }
}
