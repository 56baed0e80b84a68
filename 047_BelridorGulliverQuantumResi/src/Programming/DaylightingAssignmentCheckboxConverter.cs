/*
 * Works out a three-state daylighting checkbox value from the first bound value, which may be an
 * area, a collection of loads or a single load. True means checked, null indeterminate and false
 * unchecked. A value of any other type stays false, and ConvertBack sends nothing back to the
 * source.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DaylightingAssignmentCheckboxConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool? isLoadDaylightable = false;

            // An area is checked when every daylightable load is assigned either to a row or to
            // IFS. It is indeterminate when it has in-fixture programmed zonables, or when it or
            // one of its leaf children has an indeterminate design type.
            AreaModelView areaModelView = values[0] as AreaModelView;
            if (areaModelView != null)
            {
                // All Daylightable Loads are assigned to a Dynamic Daylighting Row
                // All Daylightable loads are assigned to IFS.
                if (areaModelView.AreAllDaylightableLoadsAssignedToRow() ||
                    areaModelView.AreAllSupportedDaylightableAssignedToIFS())
                {
                    isLoadDaylightable = true;
                }
                else if (areaModelView.DescendantInFixtureDaylightingProgrammedZonableCount > 0 ||
                        areaModelView.DaylightingDesignType == DaylightingDesignType.Indeterminate ||
                        areaModelView.ChildLeafAreaModelViewList.Any(a => a.DaylightingDesignType == DaylightingDesignType.Indeterminate))
                {
                    isLoadDaylightable = null;
                }
            }
            else
            {
                var loads = values[0] as ZonableModelViewCollection;
                if (loads != null)
                {
                    // Devices  with DaylightingDesignType in none or  Indeterminate or SwitchLegs
                    // not supporting daylighting (e.g FC Sensor downlights)  are excluded from Daylightable load list.   
                    var noOFDaylightableLoads = loads.OfType<IDaylightableModelView>()
                                                     .Count(dl => dl.DaylightingDesignType  == DaylightingDesignType.NoDaylighting ||
                                                                               dl.DaylightingDesignType  == DaylightingDesignType.Indeterminate ||
                                                                               !dl.SupportsDaylighting());
                    // The counted loads are the excluded ones, so the box is checked only when
                    // every load is excluded. Example: of 5 loads, 2 excluded gives null, 5 gives
                    // true and 0 gives false. An empty collection compares 0 with 0 and so gives
                    // true.
                    if (noOFDaylightableLoads == loads.Count())
                    {
                        isLoadDaylightable = true;
                    }
                    else if (noOFDaylightableLoads > 0)
                    {
                        isLoadDaylightable = null;
                    }
                }
                else
                    {
                    var daylightableLoad = values[0] as IDaylightableModelView;
                    if (daylightableLoad != null)
                    {
                        // A single load is checked when its design type is NoDaylighting or Indeterminate,
                        // and any other type leaves it unchecked.
                        if (daylightableLoad.DaylightingDesignType == DaylightingDesignType.Indeterminate || 
                          daylightableLoad.DaylightingDesignType == DaylightingDesignType.NoDaylighting)
                        {
                            isLoadDaylightable = true;
                        }
                    }
                }
            }
            return isLoadDaylightable;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }
    }
}
