/*
 * Builds the model number shown for a realistic device from two bound values: a ModelInfo first,
 * then a ControlStationDeviceModelView. The device's type and faceplate system decide whether the
 * number includes no colour, a colour group and colour, or only a colour abbreviation. Conversion
 * back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    class PicoBelridorModelNumberConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            ModelInfo modelInfo = values[0] as ModelInfo;
            ControlStationDeviceModelView deviceModelView = values[1] as ControlStationDeviceModelView;

            // Both values are read with "as", so a wrong type in either position gives null, just
            // like a missing value.
            if (modelInfo == null || deviceModelView == null)
            {
                return null;
            }
            else if (deviceModelView.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PicoRBLED1)
            {
                // Checked before the faceplate system, so a PicoRBLED1 always gets the base number
                // without colour.
                return modelInfo.BelridorModelNumberBase;
            }
            else if (deviceModelView.ControlStationDeviceInfo.FaceplateSystemInfo != null)
            {
                // For all HWSL products defer to the Product Info object. 
                return modelInfo.GetBelridorModelNumberWithColorGroupAndColor(deviceModelView.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(deviceModelView.DeviceColor), deviceModelView.DeviceColor.Abbreviation);
            }
            else
            {
                // For all HWI products backwards compatible with PinPoint continue using existing functionality. 
                return modelInfo.GetBelridorModelNumberWithColor(deviceModelView.DeviceColor.Abbreviation);
            }
        } 

        public object[] ConvertBack(object value, Type[] targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
