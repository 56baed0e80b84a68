/*
 * Whether a riser link stands for an Actual connection or a PlaceHolder.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum RiserLinkConnectionType
    {
        Actual,
        PlaceHolder,
        // named by 047 (the report centre, quotes and cloud quote data), written here; numbers not in the first commit
        ActualLink = 2
    }
}
