/*
 * A panel that also reports DMX, PoE and network interface modules, a DIN panel type, contact
 * closure devices and a parent ID. It lists IOneLineDevice and IOneLineItem again even though
 * IOneLinePanel already brings them in.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineQSPanel : IOneLinePanel, IOneLineDevice, IOneLineItem
    {
        /// <summary>
        /// Panel has DMX module installed.
        /// </summary>
        bool ContainsDMX { get; }

        bool ContainsPoE { get; }

        bool ContainsQSNetworkInterface { get; }

        AthenaDinPanelType AthenaDinPanelType { get; }

        ReadOnlyCollection<OneLineContactClosureInterface> DigitialIODevices { get; }

        uint ParentId { get; }
    }
}
