/*
 * A connectable companion item with an area name, an assigned zone and a settable voltage
 * sub-component flag.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineCompanion : IConnectableOneLineItem,IOneLineItem
    {
        string AreaName { get; }
        IOneLineZone AssignedZone { get; }

        bool ShouldAddVoltageSubComponent{get;set;}
    }
}
