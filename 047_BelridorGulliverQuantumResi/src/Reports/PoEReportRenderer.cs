/*
 * Holds rendering settings shared across PoE report views. It creates a view for a page by handing
 * the page's data to the drawing strategy picked for the drawing type. ReportSize keeps the size
 * passed to the most recent CreatePoEView call.
 */
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using CoreInfrastructure;

    public class PoEReportRenderer : Singleton<PoEReportRenderer>
    {
        private Size reportSize;

        public Size ReportSize { get => reportSize; private set => reportSize = value; }
        public ScaleFactor PoEPageContentScaleFactor { get; set; }

        private PoEReportRenderer(){}

        public IPoEView CreatePoEView(IPoEViewData viewData, ReportDrawingType drawingType, Size size)
        {
            ReportSize = size;
            return PoEViewGeneratorFactory.GetControlDrawingStrategy(drawingType).CreateView(viewData);            
        }
    }
}
