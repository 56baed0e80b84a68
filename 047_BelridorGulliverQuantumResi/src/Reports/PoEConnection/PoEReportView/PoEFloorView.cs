/*
 * Shows a floor name as a wrapping text label and registers a callback that gives its export
 * rectangle and anchor point.
 */
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView
{
    public class PoEFloorView : TextBlock, IPoEView
    {
        public PoEFloorView(IPoEFloorData floorData)
        {
            DataContext = floorData;
            Text = floorData.FloorName;
            MaxWidth = PoEReportConfigurationData.FloorConfiguration.MaxWidth;
            TextWrapping = TextWrapping.Wrap;
            FontFamily = PoEReportConfigurationData.FloorConfiguration.FontConfiguration.FontFamily;
            FontSize = PoEReportConfigurationData.FloorConfiguration.FontConfiguration.FontSize;
            FontWeight = PoEReportConfigurationData.FloorConfiguration.FontConfiguration.FontWeight;
            Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(floorData.Id, GetDrawingData);
        }

        private PoEDrawingData GetDrawingData()
        {
            // The width comes from the parent Grid, so the floor band spans the whole grid rather
            // than only the text. The height is the label's height minus the floor margin's top
            // and bottom; e.g. ActualHeight 60 with margins 10 and 10 gives 40.
            var viewParent = this.FindParent<Grid>();
            var page = viewParent.FindParent<PoEReportPageView>();
            var drawingRectangle = new Rect(
                                this.TranslatedPoint(new Point(), page),
                                   new Size(viewParent.ActualWidth, ActualHeight - PoEReportConfigurationData.FloorConfiguration.Margin.Top - PoEReportConfigurationData.FloorConfiguration.Margin.Bottom));
            // Also passes the rectangle's bottom-left corner as the second value of the drawing
            // data.
            return new PoEDrawingData(drawingRectangle, drawingRectangle.BottomLeft);
        }
    }
}
