/*
 * Draws one powered device, such as a processor, keypad or modem, at its precomputed position. It
 * can be built from full device data or from a connected-item record. Both constructors reduce
 * their input to the same five values, and a switch on the device type chooses which drawing
 * helper places the symbol.
 */
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// This is the dxf view of Procs for POE Report.
    /// </summary>
    public class PoEDeviceDxfView : PoEDxfViewBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PoEDeviceDxfView" /> class.
        /// </summary>
        /// <param name="procData">Data for PowerDrawingDevice connected to PoESwitch.</param>
        public PoEDeviceDxfView(IPoEPowerDrawingDeviceData procData)
        {
            // Built from full device data, the label text is the parent's name.
            CreateContent(procData.Id, procData.ModelNumber, procData.ParentName, procData.ParentFullPath, procData.DeviceType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PoEDeviceDxfView" /> class.
        /// </summary>
        /// <param name="connectedProc">Data for connected items.</param>
        public PoEDeviceDxfView(IPoEConnectedItem connectedProc)
        {
            // Built from a connected item, the label text is the item's own name rather than its
            // parent's.
            CreateContent(connectedProc.Id, connectedProc.ModelNumber, connectedProc.Name, connectedProc.ParentFullPath, connectedProc.DeviceType);
        }
        #endregion Constructors

        /// <summary>
        /// The id is only used to look up the position; the drawn content comes from the other
        /// arguments.
        /// </summary>
        private void CreateContent(uint id, string modelNumber, string name,string parentFullPath, PoEDeviceType deviceType)
        {
            PoEDrawingData drawingData = Singleton<PoEPageDrawingDataManager>.Instance.GetDrawingData(id);
            Point transformedInsertionPoint = this.PoETransformationGroup.Transform(drawingData.InsertionPoint);
            // Any device type not listed below draws nothing, which leaves the view's page model
            // empty.
            switch (deviceType)
            {
                case PoEDeviceType.CCX:
                case PoEDeviceType.QP6:
                case PoEDeviceType.QP_1L:
                case PoEDeviceType.QP_2L:
                // These types go through the general helper, which draws by device type and does
                // not use the model number.
                case PoEDeviceType.InputPOESwitch:
                {
                    Singleton<PoEDXFHelper>.Instance.AddToDxF(deviceType, this.DxfPageModel, transformedInsertionPoint, name, parentFullPath);
                }
                break;
                case PoEDeviceType.ScarletMacawTouchScreenKeypad:
                // The LTE modem is drawn with the same helper as the touch-screen keypad, and that
                // helper also takes the model number.
                case PoEDeviceType.LTEModem:
                {
                    Singleton<PoEDXFHelper>.Instance.AddScarletMacawTouchScreenKeypadToDxf(this.DxfPageModel, transformedInsertionPoint, modelNumber, name, parentFullPath);
                }
                break;
            }
        }
    }
}
