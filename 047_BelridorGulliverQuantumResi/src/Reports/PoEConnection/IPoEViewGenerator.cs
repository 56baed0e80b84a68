/*
 * Makes the view of one piece of PoE report data; PoEViewGeneratorFactory picks the report or the
 * DXF generator.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Makes the views of the PoE connection report.
    /// </summary>
    public interface IPoEViewGenerator
    {
        IPoEView CreateView(IPoEViewData viewData);
    }
}
