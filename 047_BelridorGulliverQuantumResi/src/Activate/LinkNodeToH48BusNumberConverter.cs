/*
 * Fills the HW48 bus-number column. Output-control nodes show a localized text. Beep-puck nodes
 * show the 1-based position of their owning link node among the enclosure's beep-puck nodes.
 * Everything else shows an empty string, so the cell holds either a string or an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class LinkNodeToH48BusNumberConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      LinkNodeModelView linkNode = value as LinkNodeModelView;
      if (linkNode != null)
      {
        if (linkNode.LinkType == LinkType.HW48OutputControl)
        {
          return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String20366, I18NManager.CurrentUICulture);
        }
        if (linkNode.LinkType == LinkType.HW48BeepPuck)
        {
          if (linkNode.LinkAssignedTo != null)
          {
            // Only an owner whose device is an enclosure gives a number. Otherwise the code falls
            // through to the empty string.
            EnclosureDeviceModelView enclosureModelView = linkNode.LinkAssignedTo.OwnerLinkNode.DeviceModelView as EnclosureDeviceModelView;
            if (enclosureModelView != null)
            {
              List<LinkNodeModelView> hw48LN = enclosureModelView.LinkNodeModelViewCollection.Where(p => p.LinkType == LinkType.HW48BeepPuck).ToList();
              // Example: an owner that is the second beep-puck node gives 2. An owner not in the
              // list gives IndexOf -1 plus 1, which is 0.
              return hw48LN.IndexOf(linkNode.LinkAssignedTo.OwnerLinkNode) + 1;
            }
          }
        }
      }
      return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
