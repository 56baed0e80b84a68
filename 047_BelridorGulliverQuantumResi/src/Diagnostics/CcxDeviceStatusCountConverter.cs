/*
 * Counts how many wireless devices in a bound collection have the link-health level named by the
 * converter parameter, and returns that count as text for a dashboard cell. Any input it cannot
 * use yields "-".
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class CcxDeviceStatusCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var converterParameter = parameter as string;
			if (!(value is IEnumerable) || converterParameter == null)
			{
				return "-";
			}

			// The parameter must name a CcxLinkHealthStatus member, such as "Poor", and TryParse
			// is case-sensitive here.
			if (!Enum.TryParse(converterParameter, out CcxLinkHealthStatus statusType))
			{
				return "-";
			}

			if (value is IEnumerable<LeapDeviceIdentifyData> items)
			{
				var pegasusDevices = items.Select(data => data.ActivatableParent).OfType<IPegasusFirmwareUpgradableObject>().ToList();

                // An empty list also passes TrueForAll, so having no devices, or no link data at
                // all, shows "-" instead of "0".
                if (pegasusDevices.TrueForAll(x => x.CcxLinkStatus == null))
				{
					return "-";
				}

				// Devices without a link status never match the requested level.
				return pegasusDevices.Count(x => x.CcxLinkStatus?.CcxStrength == statusType).ToString();
			}

			return "-";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
			throw new NotImplementedException();
		}
	}
}
