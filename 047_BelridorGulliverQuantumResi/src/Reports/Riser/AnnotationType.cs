/*
 * Whether a riser diagram annotation marks a Connection or a Typical item.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum AnnotationType
    {
        Connection,
        Typical,
        // named by 047 (the report centre, quotes and cloud quote data), written here; numbers not in the first commit
        Atypical = 2,
        Link = 3
    }
}
