/*
 * A view of the PoE connection report made from one piece of its data: a WPF element for the
 * report page, or a DXF view for the export. The generators return it and their callers cast it
 * to what they draw with.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// A view of the PoE connection report.
    /// </summary>
    public interface IPoEView
    {
    }
}
