/*
 * Maps a report drawing type to the shared generator that produces either the on-screen report
 * views or the DXF export views.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection;

public static class PoEViewGeneratorFactory
{
    public static IPoEViewGenerator GetControlDrawingStrategy(ReportDrawingType drawingType)
    {
        IPoEViewGenerator drawer = null;
        // Any drawing type other than these two leaves drawer null, so callers receive null.
        switch (drawingType)
        {
            case ReportDrawingType.ReportDrawing:
                drawer = Singleton<PoEViewGenerator>.Instance;
                break;
            case ReportDrawingType.DxfDrawing:
                drawer = Singleton<PoEDxfViewGenerator>.Instance;
                break;
        }

        return drawer;
    }
}
