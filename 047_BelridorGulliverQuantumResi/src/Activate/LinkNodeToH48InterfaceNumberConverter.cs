/*
 * Fills the HW48 interface-number column. For beep-puck and output-control nodes assigned within
 * an enclosure, it shows the address on the link of the enclosure's first HW48Settings link node.
 * All other nodes get an empty string.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class LinkNodeToH48InterfaceNumberConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      LinkNodeModelView linkNode = value as LinkNodeModelView;
      uint? interfaceNumber = null;

      if (linkNode != null)
      {
        if (linkNode.LinkType == LinkType.HW48BeepPuck ||
            linkNode.LinkType == LinkType.HW48OutputControl)
        {
          if (linkNode.LinkAssignedTo != null)
          {
            EnclosureDeviceModelView enclosureModelView = linkNode.LinkAssignedTo.OwnerLinkNode.DeviceModelView as EnclosureDeviceModelView;
            if (enclosureModelView != null)
            {
              // Uses the first HW48Settings node, so an enclosure with several such nodes shows
              // only the first one's address.
              var hw48SettingsNode = enclosureModelView.LinkNodeModelViewCollection.Where(p => p.LinkType == LinkType.HW48Settings).FirstOrDefault();
              if (hw48SettingsNode != null)
                interfaceNumber = hw48SettingsNode.AddressOnLink;
            }
          }
        }
      }

      // Returns a boxed uint or a string, and the bound TextBlock shows both as text.
      return interfaceNumber.HasValue ? interfaceNumber.Value : string.Empty; ;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
