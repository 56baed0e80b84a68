/*
 * Multi-value converter that reports whether an area contains any integrable device. A leaf area
 * is checked directly; otherwise its non-instance leaf areas are checked one by one until the
 * first one that has such a device.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ControlStationAndEnclosureTypeDeviceCountConvertor : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool IsDevicePresent = false;
            // Anything other than an AreaModelView in values[0] gives false, and an area with no
            // such leaves also gives false.
            if (values[0] is AreaModelView)
            {
                AreaModelView areaModelView = (AreaModelView)values[0];
                if (areaModelView.IsLeaf)
                {
                    IsDevicePresent = IsDeviceExist(areaModelView);
                }
                else
                {
                    // The loop stops at the first match, so IsDevicePresent is true only if some
                    // leaf has an integrable device.
                    foreach (AreaModelView item in areaModelView.ChildLeafAreaModelViewList.Where(area=> !area.IsInstanceArea))
                    {
                        IsDevicePresent = IsDeviceExist(item);
                        if (IsDevicePresent)
                        {
                            break;
                        }
                    }
                }
            }
            return IsDevicePresent;
        }

        private bool IsDeviceExist(AreaModelView areaModelView)
        {
            return areaModelView.DeviceModelViewCollection.Any(p => p.IsIntegrableDevice);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
