/*
 * Filter of the QS devices listed for a QS link in the link-assignment tree.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum QSDeviceType
    {
        All,
        Dimmers,
        Keypads,
        Sensors,
        Shades,
        Interfaces
    }
}
