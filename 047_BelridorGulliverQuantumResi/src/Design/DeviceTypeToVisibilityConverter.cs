/*
 * Decides whether engraving controls are shown for a bound device. Only when the converter
 * parameter equals "Engraving" is anything ever hidden. Otherwise, and for values that are not
 * control station devices, the result stays Visible. Hidden keeps the element's layout space.
 * Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DeviceTypeToVisibilityConverter : IValueConverter
    {
        public const string Engraving = "Engraving";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;
            // The parameter must be given by the binding, since Equals is called on it.
            if (parameter.Equals(Engraving))
            {
                // The user check comes first, so it hides engraving whatever the bound value is.
                if (UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel())
                {
                    visibility = Visibility.Hidden;
                }
                else if (value is ControlStationDeviceModelView)
                {
                    ControlStationDeviceModelView model = (ControlStationDeviceModelView)value;
                    // Devices that support default engraving are hidden before their type is
                    // looked at.
                    if (model.IsDefaultEngravingSupported)
                    {
                        visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // DeviceType is cast to ControlStationDeviceType; any type not listed
                        // keeps the Visible default.
                        switch ((ControlStationDeviceType)model.DeviceType)
                        {
                            case ControlStationDeviceType.Darter:
                            case ControlStationDeviceType.DarterHybrid:
                            case ControlStationDeviceType.OblaniaKeypad:
                            case ControlStationDeviceType.Ivo:
                                visibility = Visibility.Hidden;
                                break;
                        }
                    }
                }
            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
