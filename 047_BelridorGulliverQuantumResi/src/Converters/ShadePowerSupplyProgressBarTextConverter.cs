/*
 * Produces a localized hint to add power supplies when every output in the bound collection feeds
 * exactly one device and that device is a shade. Otherwise it returns null, so no text is shown;
 * only the first bound value is read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class ShadePowerSupplyProgressBarTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is PowerSupplyOutputModelViewCollection)
            {
                var pso = values[0] as PowerSupplyOutputModelViewCollection;

                // All is true for an empty collection, so an empty collection also yields the
                // message, with a count of 0.
                if (pso.All(x => x.AssignedPowerDrawnDevices.Count == 1 && x.AssignedPowerDrawnDevices[0].DeviceFamilyType == DeviceFamily.Shade))
                {
                    // The output count fills the message; for example, three outputs that each
                    // feed one shade give a count of 3.
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_ADD_POWER_SUPPLY_TO_FIT_ALL_TO_SHADES, pso.Count);
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
