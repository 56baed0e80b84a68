/*
 * Chooses bold or normal text for a device or smart lamp row, where bold marks an assignment to
 * the link or Ethernet in values[1]. Devices with power supply outputs, outside QuantumResi or
 * RadioRa3 products and on links that have power supply associations, are judged by their first
 * power supply link association. Other devices are judged by their responsible link node, and
 * smart lamps by their link node. For an Ethernet target, the Ethernet model view decides, and
 * unresolved bindings or unmatched items stay normal.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class LinkAssignmentDeviceFontWeightConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (values[0] == DependencyProperty.UnsetValue || values[0] == null)
        {
            return FontWeights.Normal;
        }

        if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
        {
            return FontWeights.Normal;
        }

        DeviceModelViewBase deviceModelView = values[0] as DeviceModelViewBase;
        // The device cast is tested first, so the smart lamp branch only handles items that are
        // not devices.
        SmartLampModelView smartLampMV = values[0] as SmartLampModelView;

        LinkModelView linkModelView = values[1] as LinkModelView;


        if (linkModelView != null)
        {
            // Show all assigned devices with bold text
            if (deviceModelView != null)
            {
                // Check to see if the device is a power supply type device (needs to be bolded if it is assigned)
                if (deviceModelView.PowerSupplyOutputModelViewCollection.Count != 0 && 
                    !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && 
                    linkModelView.PowerSupplyLinkAssociations.Count != 0
                   )
                {
                    // Only the first association is compared; a supply with no association, or one
                    // pointing at another link, stays normal.
                    return deviceModelView.PowerSupplyLinkAssociationModelViewCollection.Count != 0 && deviceModelView.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo == linkModelView
                                ? FontWeights.Bold : FontWeights.Normal;
                }

                // Else we are dealing with a regular device
                return deviceModelView.LinkNodeResponsibleForLinkAssignment != null && deviceModelView.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo !=null && 
                        deviceModelView.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo == linkModelView ? FontWeights.Bold : FontWeights.Normal;
            }
            else if(smartLampMV !=null)
            {
                // The cast assumes the lamp's LinkNodeModelView is a LinkNodeModelView.
                return ((LinkNodeModelView)smartLampMV.LinkNodeModelView).LinkAssignedTo == linkModelView ? FontWeights.Bold : FontWeights.Normal;
            }
        }
        else
        {
            EthernetModelView ethernetModelView = values[1] as EthernetModelView;
            if(ethernetModelView != null)
            {
                // deviceModelView is null here when values[0] is a smart lamp or another type, and
                // it is passed through as is.
                return ethernetModelView.IsAssignedOnThisEthernetNode(deviceModelView) ?
                    FontWeights.Bold : FontWeights.Normal;
            }
        }

        return FontWeights.Normal;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        // Returns one DoNothing per bound source, so nothing is written back.
        return new object[] { Binding.DoNothing, Binding.DoNothing, Binding.DoNothing };
    }
}
