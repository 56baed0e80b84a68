/*
 * Turns a bound area, zone or load into a Visibility that shows whether in-fixture daylighting
 * applies to it. Only values[0] is read. An area qualifies by its descendant in-fixture count, a
 * zone when any associated daylightable load supports it, and any other daylightable item by its
 * own support.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class InFixtureDaylightingLoadVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool returnValue = false;
            // Outside a daylighting sensor project the result is always Collapsed, and the NOT
            // parameter is never checked.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.IsDaylightingSensorProject())
            {
                AreaModelView areaMV = values[0] as AreaModelView;
                if (areaMV != null && areaMV.DescendantInFixtureDaylightingZonableCount > 0)
                    returnValue = true;
                else
                {
                    ZoneModelView zoneMV = values[0] as ZoneModelView;
                    if (zoneMV != null &&
                        zoneMV.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Any(
                        zn => zn.SupportsInFixtureDaylighting()))
                        returnValue = true;
                    else
                    {
                        IDaylightableModelView fixtureMV = values[0] as IDaylightableModelView;
                        if ((fixtureMV != null && fixtureMV.SupportsInFixtureDaylighting()))
                            returnValue = true;
                    }
                }

                string flag = parameter as string;
                // The parameter is upper-cased first, so "not" and "Not" also invert. For example,
                // an area with 2 in-fixture descendants and the parameter "not" gives Collapsed.
                if (flag != null && flag.ToUpper().Equals("NOT"))
                {
                    returnValue = !returnValue;
                }
            }

            return returnValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { System.Windows.Data.Binding.DoNothing};
        }
    }
}
