/*
 * Pairs a device's detail text with its DXF layer info, both set once by the internal constructor
 * and read-only after that.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    class DeviceDetails
    {
        public string DeviceDetailText { get; private set; }

        public DxfLayerInfo DxfLayerInfo { get; private set; }

        internal DeviceDetails(string deviceDetailText, DxfLayerInfo dxfLayerInfo)
        {
            this.DeviceDetailText = deviceDetailText;
            this.DxfLayerInfo = dxfLayerInfo;
        }
    }
}
