/*
 * Decides whether the Function tab is shown for a control station. It first asks
 * VisiblityFromProductTypeConverter about the station's parent model view, using the
 * "AllButtonGroupCollection" parameter, and stops if that answer is not Visible. Otherwise it
 * picks a result by device family and, within some families, by device type. A last check on the
 * first family category then forces Collapsed for QSWCCI and Deprecated_ExtenderCoexSWITCH_2,
 * whatever the switch decided.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Converter to determine whether the Function Tab shows up for the given Control Station
    /// </summary>
    public class FunctionTabVisibilityConverter : IValueConverter
    {      
        /// <summary>
        /// One instance per converter, reused on every Convert call.
        /// </summary>
        VisiblityFromProductTypeConverter visiblityFromProductTypeConverter = new VisiblityFromProductTypeConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility finalResult = Visibility.Collapsed;
            // Direct cast: the value must be a non-null ControlStationDeviceModelView. Any other
            // type throws InvalidCastException, and null fails at device.ParentModelView.
            var device = (ControlStationDeviceModelView)value;
            // Assumes the product-type converter returns a boxed Visibility; any other return type
            // throws on this unboxing.
            finalResult = (Visibility)visiblityFromProductTypeConverter.Convert(device.ParentModelView, targetType, "AllButtonGroupCollection", culture);
            // If the parent device control convert returns not Visible, we don't have to do any work
            if (finalResult == Visibility.Visible)
            {
                DeviceFamily family = device.DeviceFamilyType;
                ControlStationDeviceType deviceType = (ControlStationDeviceType)device.DeviceType;

                switch (family)
                {
                    case DeviceFamily.Dimmer_local_neutral_selectable:
                    case DeviceFamily.Handheld:
                        finalResult = Visibility.Visible;
                        break;
                    // In these two families both the listed device types and the default branch
                    // set Visible, so every device type here reaches the final family-category
                    // check as Visible.
                    case DeviceFamily.Other_wired:
                    case DeviceFamily.Wireless_contact_closure:
                        switch (deviceType)
                        {
                            case ControlStationDeviceType.ShowroomSeetouch:
                            case ControlStationDeviceType.HWI:
                            case ControlStationDeviceType.QSWCCI:
                            case ControlStationDeviceType.ExtenderBase:
                            case ControlStationDeviceType.ColeCoexSwitchUsingDali2:
                            case ControlStationDeviceType.Deprecated_ExtenderBase_2:
                                finalResult = Visibility.Visible;
                                break;
                            default:
                                finalResult = Visibility.Visible;
                                break;
                        }
                        break;
                    // For this family, only the listed device types stay Visible; every other type
                    // collapses.
                    case DeviceFamily.Radio_powr_savr:
                        switch (deviceType)
                        {
                            case ControlStationDeviceType.Pico:
                            case ControlStationDeviceType.RadioSeeTouch:
                            case ControlStationDeviceType.VCRX_LGI:
                            case ControlStationDeviceType.VCRX_WRT:
                            case ControlStationDeviceType.PalladiumSeries:
                            case ControlStationDeviceType.FanControl:
                            case ControlStationDeviceType.RiseKeypad:
                            case ControlStationDeviceType.RiseHybridKeypad:
                            case ControlStationDeviceType.PicoWallMount:
                            case ControlStationDeviceType.PicoLoadController:
                            case ControlStationDeviceType.PicoTabletop:
                            case ControlStationDeviceType.PicoCarVisor:
                            case ControlStationDeviceType.PicoPedestal:
                            case ControlStationDeviceType.WirelessKeypad:
                                finalResult = Visibility.Visible;
                                break;
                            default:
                                finalResult = Visibility.Collapsed;
                                break;
                        }
                        break;

                    // Any family not named above collapses.
                    default:
                        finalResult = Visibility.Collapsed;
                        break;
                }

                // First() throws InvalidOperationException when FamilyCategoryInfoList is empty.
                // Only the first category is examined, and because this runs after the switch it
                // overrides a Visible result.
                var control = device.ModelInfo.FamilyCategoryInfoList.First();
                if (control.FamilyType == FamilyType.QSWCCI || control.FamilyType == FamilyType.Deprecated_ExtenderCoexSWITCH_2)
                {
                    finalResult = Visibility.Collapsed;
                }
            }

            return finalResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; binding back throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
