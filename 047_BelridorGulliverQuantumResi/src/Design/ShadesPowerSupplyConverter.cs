/*
 * Converts a shade group into the list of power supply names shown for it. It walks from each
 * associated zone's first switch leg to the device of the controller that leg is assigned to. It
 * then collects the distinct display names of the supplies whose outputs feed those enclosure
 * devices. When nothing is found, a localized placeholder is returned instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
  public class ShadesPowerSupplyConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ShadeGroupModelView shadeGroupModelView = value as ShadeGroupModelView;
      IList<string> shadePowerSupplies = new List<string>();
      // Names are gathered only when every shade in the group is assigned to a supply, so a partly
      // assigned group or a non-group value yields just the placeholder.
      if (shadeGroupModelView != null && shadeGroupModelView.AreAllShadesAssignedToPowerSupply)
      {
        foreach (ShadeZoneModelView assocShadeZoneMV in shadeGroupModelView.AssociatedZoneModelViewCollection)
        {
          EnclosureDeviceModelView enclosureDeviceMV = assocShadeZoneMV.FirstSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView as EnclosureDeviceModelView;
          // The Contains check keeps each supply once, so three zones fed by two supplies give two
          // names.
          if (enclosureDeviceMV != null && enclosureDeviceMV.PowerSupplyOutputAssignedTo != null &&
              !shadePowerSupplies.Contains(enclosureDeviceMV.PowerSupplyOutputAssignedTo.PowerSupplyDevice.DisplayName))
            shadePowerSupplies.Add(enclosureDeviceMV.PowerSupplyOutputAssignedTo.PowerSupplyDevice.DisplayName);
        }
      }
      // This step means the list is never empty, which also covers zones whose device is not an
      // enclosure or has no power supply output.
      if (shadePowerSupplies.Count == 0)
        shadePowerSupplies.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QSIText_NoPowerSupplySelected));

      return shadePowerSupplies;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
