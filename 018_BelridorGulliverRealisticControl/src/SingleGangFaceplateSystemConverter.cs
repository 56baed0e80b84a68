/*
 * Adapts a single device to the base template selection. values[0] is the list box, and values[1]
 * is a ModelInfo, a SingleDeviceControlStation or a device model. It derives model and color info
 * from values[1] and a faceplate system from them, with an aluminum color group's system taking
 * precedence. It then calls the base conversion with a fixed column count of 1. Returns null when
 * no model info can be found.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls

{
    [ValueConversion(typeof(object), typeof(ItemsPanelTemplate))]
    public class SingleGangFaceplateSystemConverter : PanelConverter
    {       
        public override object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            ModelInfo.ModelInfo modelInfo = null;
            ColorInfo colorInfo = null;

            // If we pass Model info, always use it for faceplate type
            if (values[1] is ModelInfo.ModelInfo &&
                values[0] != null &&
                values[0] != DependencyProperty.UnsetValue)
            {
                // A ModelInfo passed directly is used only when the list box value is present. A
                // device type of NONE discards it, which leads to a null result.
                modelInfo = values[1] as ModelInfo.ModelInfo;

                // Case - Used for 90-2XBSub in LEAP
                if (modelInfo.ControlStationDeviceInfo != null &&
                    modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.NONE)
                {
                    modelInfo = null;
                }
            }

            // Override Model info if we are referencing one of these
            if (values[1] is SingleDeviceControlStation)
            {
                SingleDeviceControlStation sdcstation = values[1] as SingleDeviceControlStation;
                modelInfo = sdcstation.ModelInfo;
                colorInfo = sdcstation.ColorInfo;
            }
            else if (values[1] is ControlStationDeviceModelView)
            {
                ControlStationDeviceModelView deviceModelView = values[1] as ControlStationDeviceModelView;
                modelInfo = deviceModelView.ModelInfo;
                colorInfo = deviceModelView.ColorInfo;
            }
            else if(values[1] is IDeviceModel)
            {
                modelInfo = (values[1] as IDeviceModel).ModelInfo;
                colorInfo = (values[1] as IDeviceModel).ColorInfo;
            }

            if (modelInfo == null)
            {
                return null;
            }

            // Stays unset when the model has no control station device info. The base conversion
            // then returns the non-faceplate template.
            object faceplateSystem = DependencyProperty.UnsetValue;

            if(modelInfo.ControlStationDeviceInfo != null)
            { 
            
                ColorGroupInfo colorGroupInfo = modelInfo.ControlStationDeviceInfo.GetColorGroupInfo(colorInfo);

                // Used for - New Vierti Aluminium variant
                if (colorInfo != null && colorGroupInfo != null && 
                    colorGroupInfo.Finish == ColorFinish.ALUMINUM)
                {
                    faceplateSystem = colorGroupInfo.FaceplateSystem;
                }
                else
                {
                    // Else we continue to use the control station faceplate system
                    faceplateSystem = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem;
                }
            }

            object[] bindingValues;
            if(modelInfo.ControlStationDeviceInfo != null &&
                modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SEETOUCH_ARCH_RECEPTACLE_SPECIAL_CASE)
            {
                // For this special device type the original values[1] object is forwarded as the
                // fourth value, so the base sees the device model or station rather than the
                // extracted model info.
                bindingValues = new object[]{ values[0], 1, faceplateSystem, values[1] };
            }
            else
            { 
                bindingValues = new object[] { values[0], 1, faceplateSystem, modelInfo};
            }
            // The column count is always 1, so the base resolves only '1-' keys or keys without a
            // count.
            return base.Convert(bindingValues, targetType, parameter, culture);
        }
    }
}
