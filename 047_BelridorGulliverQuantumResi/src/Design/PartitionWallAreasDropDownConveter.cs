/*
 * Builds the area list for a partition wall drop-down from the full area list, an area to leave
 * out and an area that must stay listed. With one value, or with the second value unset, the first
 * value passes through unchanged.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

internal class PartitionWallAreasDropDownConveter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        object returnValue = null;
        if (values.Length == 1 && values[0] != DependencyProperty.UnsetValue)
        {
            returnValue = values[0];
        }
        else if (values.Length >= 2)
        {
            if (values[0] != DependencyProperty.UnsetValue && values[1] == DependencyProperty.UnsetValue)
            {
                returnValue = values[0];
            }
            else if (values.Length > 2)
            {
                // A new list is built only when the first value is an area collection and the
                // second is set; exactly two set values, or a first value that is not an area
                // collection, give null.
                if (values[0] is IEnumerable<AreaModelView> areaModelViewList)
                {
                    if (values[1] != DependencyProperty.UnsetValue)
                    {
                        // Copying leaves the bound collection untouched; for areas A, B, C with B
                        // in the second value and D in the fourth, the result is A, C, D.
                        var newAreaModelViewList = new List<AreaModelView>(areaModelViewList);

                        if (values[1] is AreaModelView areaModelView)
                        {
                            newAreaModelViewList.Remove(areaModelView);
                        }

                        if (values.Length > 3)
                        {
                            if (values[3] is AreaModelView viewModelView)
                            {
                                // The fourth value is added only when it is missing, so no area
                                // appears twice.
                                if (!newAreaModelViewList.Contains(viewModelView))
                                {
                                    newAreaModelViewList.Add(viewModelView);
                                }
                            }
                        }
                        returnValue = newAreaModelViewList;
                    }
                }
            }
        }

        return returnValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
