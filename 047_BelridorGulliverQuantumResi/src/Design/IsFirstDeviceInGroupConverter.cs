/*
 * Decides whether a row starts a visual group of devices powered by one power supply, in a list
 * ordered by position on the communication link. A power supply output row starts the group when
 * it is the supply's first output, some output of the supply powers devices, and this output's
 * devices all come after the supply (or it powers none). A powered device row starts the group
 * when it lies before its supply and has the lowest order on its output.
 * CheckIfGroupExistsAboveCurrentElement then vetoes the result when the row just above closes a
 * group.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;



namespace Belridor.Gulliver.QuantumResi.Design;

public class IsFirstDeviceInGroupConverter : IMultiValueConverter
{
    /// <summary>
    /// Reused to judge whether the previous row ends a group.
    /// </summary>
    private IsLastDeviceInGroupConverter isLastDeviceInGroupConverter = new IsLastDeviceInGroupConverter();

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        var itemsSource = values[0] as ObservableCollection<ModelViewBase>;

        var deviceMV = values[1] as DeviceModelViewBase;
        if (deviceMV == null)
        {
            var powerSupplyOutput = values[1] as PowerSupplyOutputModelView;
            if (powerSupplyOutput != null)
            {
                // Example: a supply at order 5 whose first output powers devices at 7 and 9 gives
                // min 7 > 5, so the output row heads the devices below it.
                if (powerSupplyOutput.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.SelectMany(pso => pso.AssignedPowerDrawnDevices).Count() > 0 && powerSupplyOutput.PowerSupplyDevice.PowerSupplyOutputModelViewCollection.IndexOf(powerSupplyOutput) == 0)
                {
                    if (powerSupplyOutput.AssignedPowerDrawnDevices.Count > 0)
                    {
                        if (powerSupplyOutput.AssignedPowerDrawnDevices.Min(device => device.OrderOnCommunicationLink) > powerSupplyOutput.PowerSupplyDevice.OrderOnCommunicationLink)
                        {
                            return !CheckIfGroupExistsAboveCurrentElement(itemsSource, powerSupplyOutput);
                        }
                    }
                    else
                    {
                        return !CheckIfGroupExistsAboveCurrentElement(itemsSource, powerSupplyOutput);
                    }

                }
            }
        }
        else if(deviceMV.PowerSupplyOutputAssignedTo != null)
        {
            // Example: devices at 2 and 3 on an output whose supply is at 5 are both before the
            // supply; only device 2, the minimum, starts the group.
            if (deviceMV.OrderOnCommunicationLink < deviceMV.PowerSupplyOutputAssignedTo.PowerSupplyDevice.OrderOnCommunicationLink && deviceMV.PowerSupplyOutputAssignedTo.AssignedPowerDrawnDevices.Count > 0)
            {
                if (deviceMV.PowerSupplyOutputAssignedTo.AssignedPowerDrawnDevices.Min(device => device.OrderOnCommunicationLink) == deviceMV.OrderOnCommunicationLink)
                {
                    return !CheckIfGroupExistsAboveCurrentElement(itemsSource, deviceMV);
                }
            }
        }
        return false;
    }


    public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Asks IsLastDeviceInGroupConverter about the row above. When the index is 0, 1 or -1,
    /// modelView stays null, that converter returns false, and the caller's negation yields true.
    /// </summary>
    private bool CheckIfGroupExistsAboveCurrentElement(ObservableCollection<ModelViewBase> itemsSource, ModelViewBase modelViewBase)
    {
        ModelViewBase modelView= null;
        var index = itemsSource.IndexOf(modelViewBase);
        if(index > 1)
        {
            modelView = itemsSource[index - 1];
        }

        // The cast is valid because IsLastDeviceInGroupConverter.Convert returns a boxed bool on
        // every path.
        return (bool)this.isLastDeviceInGroupConverter.Convert(new Object[] { itemsSource, modelView }, typeof(object), null, System.Globalization.CultureInfo.CurrentCulture);
    }
}
