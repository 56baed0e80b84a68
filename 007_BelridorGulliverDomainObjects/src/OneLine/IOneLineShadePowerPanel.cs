/*
 * Contract for a one-line shade power panel: its power supply outputs, position and QP4 flag.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineShadePowerPanel : IOneLineItem, IOneLineDevice
    {
		ReadOnlyCollection<IOneLinePowerSupplyOutput> OneLinePowerSupplyOutputs { get; }
		bool IsShadePowerPanelOfQP4 { get; }
		uint Position { get; }
    }
}
