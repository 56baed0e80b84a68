/*
 * Where an export of the bill of materials to the quoting tool stands; the report centre and the
 * quote upload publish it.
 */
namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Where an export to the quoting tool stands.
    /// </summary>
    public enum ExportToOQTState
    {
        None,
        InProgress,
        Completed,
        Failed
    }
}
