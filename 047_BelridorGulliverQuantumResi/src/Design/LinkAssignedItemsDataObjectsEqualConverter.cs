/*
 * Compares two bound values, treating two device lists as equal when every element of each is
 * contained in the other, regardless of order. If that test does not succeed, it falls back to
 * values[0].Equals(values[1]). Any number of values other than two gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// This is used to compare collections.
/// In this we need more of a field by field comparison instead of Object comparison
/// </summary>
public class LinkAssignedItemsDataObjectsEqualConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if(values.Length == 2)
        {
            IList<DeviceModelViewBase> source = values[0] as IList<DeviceModelViewBase>;
            if(source != null && source.Count > 0)
            {
                IList<DeviceModelViewBase> target = values[1] as IList<DeviceModelViewBase>;
                if(target != null)
                {
                    // Each count looks only at membership, so duplicates do not matter: [A, A, B]
                    // against [A, B] gives 0 + 0 and compares equal.
                    var notExistsInSource = source.Where(src => !target.Contains(src)).Count();
                    var notExistsInTarget = target.Where(tg => !source.Contains(tg)).Count();

                    if((notExistsInSource + notExistsInTarget) == 0)
                    {
                        return true;
                    }
                }
            }
            // Reached when the source is empty or not a device list, or when the lists differ; two
            // separate empty lists are equal only if Equals says so.
            if(values[0] != null && values[0].Equals(values[1]))
            {
                return true;
            }
        }
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
