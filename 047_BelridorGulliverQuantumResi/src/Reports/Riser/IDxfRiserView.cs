/*
 * A riser view that also exposes the DXF page model it draws into and its riser view data.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IDxfRiserView : IRiserView
    {
        IDxfPageModel DxfPageModel { get; }
        IRiserViewData ViewData { get; }
    }
}
