/*
 * How the DMX colour table shows channel values (DMXColorTableViewModel lists the members for the user to choose).
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum ValueFormat
    {
        Decimal,
        Percentage
    }
}
