/*
 * Filters a device collection down to the devices whose controlling-processor link node, or whose
 * communications link, is selected in the link-assignment context, and returns them as a list
 * sorted by OrderOnCommunicationLink.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AssignedDeviceAccordingToOrderOnLinkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The communications link's selection is read only when it has an entry for that
            // context, while the link node's is read directly; OrderBy is stable, so devices with
            // equal order keep their collection order.
            return (value as DeviceModelViewCollection).Where(p => (p.LinkNodeOnControllingProcessor != null && p.LinkNodeOnControllingProcessor.IsSelected[QuantumResiUIContext.LinkAssignment]) || ((p.LinkToCommunicationsMasterDevice.IsSelected.ContainsContext(QuantumResiUIContext.LinkAssignment) && p.LinkToCommunicationsMasterDevice.IsSelected[QuantumResiUIContext.LinkAssignment]))).OrderBy(device => device.OrderOnCommunicationLink).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
