/*
 * One-way converter that builds a localized display name for a device type. It puts the type's
 * class display value and its hardware revision, written in hex, into a resource string.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
   public class DeviceTypeToDescriptionConverter : IValueConverter
   {
      /// <summary>
      /// Fetched once in the static constructor and shared by every converter instance.
      /// </summary>
      private static IBelridorI18NReaderInstance I18Manager;

      static DeviceTypeToDescriptionConverter()
      {
         I18Manager = BelridorI18NReader.GetReader().GetInstance();
      }

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         string returnValue = string.Empty;
         // An unset binding value gives an empty string, not a formatted name.
         if (value != DependencyProperty.UnsetValue)
         {
            var deviceFirmwareUpdateTypeModelView = value as DeviceFirmwareUpdateTypeModelView;
            // The value must be a DeviceFirmwareUpdateTypeModelView. The X2 format pads the
            // revision to two uppercase hex digits, so a revision of 10 becomes "0x0A".
            returnValue = I18Manager.GetString(I18NStringKey.FirmwareUpgradeDeviceName, new Object[] { deviceFirmwareUpdateTypeModelView.DeviceClassTypeDisplayValue, string.Format("0x{0:X2}", deviceFirmwareUpdateTypeModelView.HardwareRevision)});

         }
         return returnValue;
      }

      #region IValueConverter Members

      object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Editing never writes back to the source.
         return Binding.DoNothing;
      }

      #endregion
   }
}
