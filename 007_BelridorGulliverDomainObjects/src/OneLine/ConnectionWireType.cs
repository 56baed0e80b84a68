/*
 * Written here from its one caller: OneLineQSM passes ConnectionWireType.LineVoltage, as an int, as the load wire its
 * sensors connect to, but the first commit declares the enum nowhere. The number is inferred: 1, the first load wire
 * that the other one-line devices start their sensors at (OneLineESN, OneLineStandalonePowerPack).
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public enum ConnectionWireType
    {
        LineVoltage = 1
    }
}
