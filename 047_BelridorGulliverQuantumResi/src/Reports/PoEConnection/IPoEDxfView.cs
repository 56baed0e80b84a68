/*
 * A DXF view of the PoE connection report: the page model it draws into (PoEDxfViewBase).
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

    /// <summary>
    /// A DXF view of the PoE connection report.
    /// </summary>
    public interface IPoEDxfView : IPoEView
    {
        IDxfPageModel DxfPageModel { get; }
    }
}
