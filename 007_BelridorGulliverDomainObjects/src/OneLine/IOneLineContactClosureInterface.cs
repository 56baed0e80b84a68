/*
 * A contact closure device with zones, a function string and sensors. The sensors come as a
 * read-only outer collection of mutable inner lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineContactClosureInterface : IOneLineDevice, IOneLineItem
    {
        ReadOnlyCollection<List<IOneLineSensor>> Sensors {get;}
        ReadOnlyCollection<IOneLineZone> Zones { get; }
        string Function { get; }
    }
}
