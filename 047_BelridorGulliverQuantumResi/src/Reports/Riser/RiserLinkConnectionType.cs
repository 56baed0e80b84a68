/*
 * Whether a riser link stands for an Actual connection or a PlaceHolder.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum RiserLinkConnectionType
    {
        Actual,
        PlaceHolder
    }
}
