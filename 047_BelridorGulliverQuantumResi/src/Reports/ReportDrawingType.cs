/*
 * Whether a report is drawn as WPF elements for the page or as DXF entities for the export.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// How a report is drawn.
    /// </summary>
    public enum ReportDrawingType
    {
        ReportDrawing,
        DxfDrawing
    }
}
