/*
 * Decides whether a wireless device row is shown under the status filter the user picked. The
 * device's diagnostic status is mapped to a DeviceStatus flag, and the row is visible only when
 * every bit of that flag is also set in the selected filter. Missing, unset or wrongly typed
 * inputs leave the row visible, so a filter that is not ready hides nothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class ClearConnectDevicesForSelectedStatusesToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values is not { Length: >= 2 }) return Visibility.Visible;

            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Visible;
            }

            if (values is [IPegasusFirmwareUpgradableObject target, DeviceStatus status])
            {
                // If the statuses are separate flag bits, a filter of Connected | NotConnected
                // works like this: a FirmwareUpToDate device maps to Connected, the AND keeps
                // Connected, and the row shows. A NotActivated device maps to NotActivated, the
                // AND drops it, and the row collapses.
                return (status & GetDeviceStatus(target.DeviceDiagnosticsStatus)) == GetDeviceStatus(target.DeviceDiagnosticsStatus) ? Visibility.Visible: Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        private static DeviceStatus GetDeviceStatus(DeviceDiagnosticsStatusEnum deviceDiagnosticsStatus)
        {
            return deviceDiagnosticsStatus switch
            {
                DeviceDiagnosticsStatusEnum.FirmwareUpToDate => DeviceStatus.Connected,
                DeviceDiagnosticsStatusEnum.NotResponding => DeviceStatus.NotConnected,
                DeviceDiagnosticsStatusEnum.FirmwareUpdateRequired => DeviceStatus.RequireFirmwareUpdate,
                DeviceDiagnosticsStatusEnum.NotActivated => DeviceStatus.NotActivated,
                DeviceDiagnosticsStatusEnum.Unknown => DeviceStatus.Unknown,
                _ => DeviceStatus.None
            };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
