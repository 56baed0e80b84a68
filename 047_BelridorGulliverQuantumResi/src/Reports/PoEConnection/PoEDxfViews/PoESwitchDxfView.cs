/*
 * Draws one PoE switch. The switch's precomputed insertion point is looked up by id and converted
 * to DXF units, then the shared DXF helper draws the symbol from the full device data.
 */
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// This is the dxf view of Poe Switch for POE Report.
    /// </summary>
    public class PoESwitchDxfView : PoEDxfViewBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PoESwitchDxfView" /> class.
        /// </summary>
        /// <param name="deviceData">The IPoEDeviceData as parameter.</param>
        public PoESwitchDxfView(IPoEDeviceData deviceData)
        {
            CreateContent(deviceData);
        }
        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Creates the content.
        /// </summary>
        /// <param name="deviceData">The device data.</param>
        private void CreateContent(IPoEDeviceData deviceData)
        {
            // Layout must already have stored drawing data under the switch id, because the result
            // is used without a null check.
            PoEDrawingData drawingData = Singleton<PoEPageDrawingDataManager>.Instance.GetDrawingData(deviceData.Id);
            Point transformedInsertionPoint = this.PoETransformationGroup.Transform(drawingData.InsertionPoint);
            // The whole device data object is passed on, so the helper decides what is drawn for
            // the switch, beyond its position.
            Singleton<PoEDXFHelper>.Instance.AddDeviceToDxf(this.DxfPageModel, deviceData, transformedInsertionPoint);
        }

        #endregion Private Methods
    }
}
