/*
 * Whether a riser diagram annotation marks a Connection or a Typical item.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public enum AnnotationType
    {
        Connection,
        Typical
    }
}
