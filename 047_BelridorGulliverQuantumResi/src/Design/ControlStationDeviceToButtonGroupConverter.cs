/*
 * Turns a device model view into the object the ButtonGroup tab binds to. Handheld devices map to
 * themselves, custom QS keypads and QS sliders map to null, and other devices that have button
 * groups map to their first button group. Anything else returns Binding.DoNothing, so the binding
 * target keeps its current value. ConvertBack walks a button group back up to its parent model
 * view, so a two-way binding gets the device back as its source.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Handles the availability of the ButtonGroup tab for Control Stations
    /// </summary>
    public class ControlStationDeviceToButtonGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DeviceModelViewBase stationModelView = value as DeviceModelViewBase;
            // Same object as stationModelView under the narrower type. It is null for devices that
            // are not ControlStationDeviceModelView, and for those the keypad and slider check
            // below is skipped.
            ControlStationDeviceModelView controlStationModelView = value as ControlStationDeviceModelView;

            // Stays Binding.DoNothing when the value is not a DeviceModelViewBase, or when a
            // non-handheld device has no button groups.
            object result = Binding.DoNothing;
            
            // Is it a control station?
            if (stationModelView != null)
            {
                // check for QS Handheld
                if (stationModelView.DeviceFamilyType == DeviceFamily.Handheld)
                {
                    result = stationModelView;
                }
                else
                {
                    // Only show this tab for devices that have activities, which are defined by the
                    // existence of ButtonGroupModelViews

                    // Do not show the QSKeypad device
                    // Do not show QS Slider 
                    if (controlStationModelView != null && 
                        (controlStationModelView.IsCustomQSKeypad || controlStationModelView.ControlStationDeviceInfo.IsQSSlider))
                    {
                        // Null clears the bound target. Binding.DoNothing would leave the earlier
                        // value in place.
                        result = null;
                    }
                    // Show button groups for all other station modes
                    else if (stationModelView.ChildButtonGroupModelViewCollection.Count > 0)
                    {
                        // Only the first button group is ever handed to the tab.
                        result = stationModelView.ChildButtonGroupModelViewCollection[0];
                    }
                }
            }

            // No action: return Binding.DoNothing
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // We need to back through all the steps to convert the ButtonGroupModelView into a
            // ControlStationDeviceModelView before the binding can be hooked up with the correct
            // source
            ButtonGroupModelView btnGrp = value as ButtonGroupModelView;
            if (btnGrp != null)
            {
                return btnGrp.ParentModelView;
            }

            // Values that are not button groups pass back unchanged.
            return value;
        }
    }
}
