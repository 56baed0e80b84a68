/*
 * The document viewer commands the report view last ran: the zoom steps and page fits.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The document viewer commands the report view last ran.
    /// </summary>
    public enum DocumentCommand
    {
        None,
        Zoom,
        IncreaseZoom,
        DecreaseZoom,
        ActualSize,
        FitToWidth,
        WholePage,
        TwoPages
    }
}
