/*
 * A connectable item tied to an area by ID and label. It carries two input voltage strings, one
 * for the parent switchleg and one for the controlling device.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineELCD : IOneLineItem, IConnectableOneLineItem
    {
        uint AreaId { get; }

        string AreaLabel { get; }
        // These properties needed for the kit ordering worksheet.
        string InputVoltageOfParentSwitchleg { get; }
        string InputVoltageofControllingDevice { get; }
    }
}
