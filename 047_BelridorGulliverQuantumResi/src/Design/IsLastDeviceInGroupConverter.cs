/*
 * Decides whether a row ends a group of devices powered by one power supply, mirroring
 * IsFirstDeviceInGroupConverter. An output row ends the group when it is the supply's last output,
 * some output of the supply powers devices, and this output's devices all come before the supply
 * on the link (or it powers none). A powered device row ends it when it is on the last output,
 * after the supply, and has the highest order among that output's devices.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;


namespace Belridor.Gulliver.QuantumResi.Design;

public class IsLastDeviceInGroupConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        var collection = values[0];

        var deviceMV = values[1] as DeviceModelViewBase;
        if (deviceMV == null)
        {
            var powerSupplyOutput = values[1] as PowerSupplyOutputModelView;
            if (powerSupplyOutput != null)
            {
                if (powerSupplyOutput.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.SelectMany(pso => pso.AssignedPowerDrawnDevices).Count() > 0 && powerSupplyOutput.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.IndexOf(powerSupplyOutput) == powerSupplyOutput.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.Count - 1)
                {
                    if (powerSupplyOutput.AssignedPowerDrawnDevices.Count > 0)
                    {
                        // Example: a supply at 5 whose last output powers devices at 1 and 3 gives
                        // max 3 < 5, so the output row closes the group above it.
                        if (powerSupplyOutput.AssignedPowerDrawnDevices.Max<DeviceModelViewBase>((device) => device.OrderOnCommunicationLink) < powerSupplyOutput.PowerSupplyDevice.OrderOnCommunicationLink)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }

                }
            }
        }
        else if (deviceMV.PowerSupplyOutputAssignedTo != null)
        {
            // Only devices on the supply's last output that come after the supply can close a
            // group.
            if (deviceMV.PowerSupplyOutputAssignedTo.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.IndexOf(deviceMV.PowerSupplyOutputAssignedTo) == deviceMV.PowerSupplyOutputAssignedTo.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.Count - 1 && deviceMV.OrderOnCommunicationLink > deviceMV.PowerSupplyOutputAssignedTo.PowerSupplyDevice.OrderOnCommunicationLink)
            {
                // Example: devices at 7 and 9 with the supply at 5: device 9 is the maximum and
                // closes the group, while device 7 does not.
                if (deviceMV.PowerSupplyOutputAssignedTo.AssignedPowerDrawnDevices.Max<DeviceModelViewBase>((device) => device.OrderOnCommunicationLink) == deviceMV.OrderOnCommunicationLink)
                {
                    return true;
                }
            }
        }

        // Null or unrecognized rows, and devices with no assigned output, are never group ends.
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }
}
