/*
 * Whether a graphical report's drawing is being edited or previewed.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The layout mode of a graphical report.
    /// </summary>
    public enum LoopLayoutMode
    {
        Editing,
        Preview
    }
}
