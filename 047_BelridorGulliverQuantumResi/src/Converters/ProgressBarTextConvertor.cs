/*
 * Produces the power booster progress message when every affected device is a power booster, and
 * null otherwise so that no message text is shown.
 */
using System;
using System.Linq;
using System.Windows.Data;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    internal class ProgressBarTextConvertor : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DeviceModelViewCollection)
            {
                DeviceModelViewCollection devices = value as DeviceModelViewCollection;
                // A device collection qualifies only when it holds exactly one device and that
                // device is a PowerBooster; the message is then formatted with a count of 1.
                if (devices.Count == 1 && devices[0].DeviceFamilyType == Infrastructure.DomainObjectFramework.DeviceFamily.PowerBooster)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.LightTunePowerBoosterLightTuneMessage, 1);
                }
            }
            else if (value is PowerSupplyOutputModelViewCollection)
            {
                PowerSupplyOutputModelViewCollection psoCollection = value as PowerSupplyOutputModelViewCollection;
                // Each output must have exactly one assigned device, and that device must be a
                // PowerBooster. The count is the number of outputs, so three such outputs give 3,
                // and an empty collection passes All and gives 0.
                if (psoCollection.All(pso => pso.AssignedPowerDrawnDevices.Count == 1 && pso.AssignedPowerDrawnDevices[0].DeviceFamilyType == Infrastructure.DomainObjectFramework.DeviceFamily.PowerBooster))
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKey.LightTunePowerBoosterLightTuneMessage, psoCollection.Count);
                }
            }
            return null;
        }

        public object? ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
