/*
 * A device with a system type and a read-only outer collection of mutable sensor lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
 
    public interface IOneLineQSM : IOneLineItem,IOneLineDevice
    {
        SystemTypes QSMType { get; }

        ReadOnlyCollection<System.Collections.Generic.List<IOneLineSensor>> Sensors { get; }
    }
}
