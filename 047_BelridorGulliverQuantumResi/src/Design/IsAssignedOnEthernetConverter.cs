/*
 * Produces an assigned/unassigned flag for a row in the Ethernet assignment view. values[0] is the
 * row's area or device, values[1] is the selected Ethernet, and values[2] is a flag that is passed
 * through for areas. An area is delegated to
 * EthernetAssignableDeviceFilterHelper.AreAllDeviceUnderAreaAssigned and a device to
 * IsDeviceAssignedOnSelectedEthernet.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class IsAssignedOnEthernetConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Starts as false, so a missing Ethernet or an unrecognized row item reports as
        // unassigned.
        bool? isAssignedOnEthernet = false;
        var ethernet = values[1] as EthernetModelView;
        var groupModelView = values[0] as AreaModelView;
        if(ethernet != null)
        {
            // The area helper runs only when values[2] is a bool; otherwise values[0] is retried
            // as a device.
            if (groupModelView != null && values[2] is bool)
            {
                isAssignedOnEthernet = EthernetAssignableDeviceFilterHelper.AreAllDeviceUnderAreaAssigned(groupModelView, ethernet,(bool)values[2]);
            }
            else
            {   
                var deviceModelView = values[0] as DeviceModelViewBase;
                if (deviceModelView != null)
                {
                    isAssignedOnEthernet = EthernetAssignableDeviceFilterHelper.IsDeviceAssignedOnSelectedEthernet(deviceModelView,ethernet);
                }
            }
        }
        return isAssignedOnEthernet;
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // Edits from the target are ignored, and Binding.DoNothing leaves the source unchanged.
        return new object[] { Binding.DoNothing };
    }
}
