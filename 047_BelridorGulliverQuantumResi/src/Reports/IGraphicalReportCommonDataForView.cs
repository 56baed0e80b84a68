/*
 * The on-screen state of a graphical report on top of its shared state: zoom, fit to container,
 * the input handler and the busy indicator (GraphicalReportCommonDataForView).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.FloorPlan.Drawing;

    /// <summary>
    /// The on-screen state of a graphical report.
    /// </summary>
    public interface IGraphicalReportCommonDataForView : IGraphicalReportCommonData
    {
        double PreviewModeZoomLevel { get; set; }

        double EditingModeZoomLevel { get; set; }

        bool FitToContainerCommandInvoker { get; set; }

        HandlerType SelectedHandlerType { get; set; }

        double CanvasIconOpacity { get; }

        void SetBusyIndicatorStatus(bool isVisible);

        void SetBusyIndicatorStatus(bool isVisible, string statusMessage);

        void RaisePropertyChanged(string propertyName);

        void ClearData();
    }
}
