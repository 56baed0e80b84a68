/*
 * Multi-binding converter that gives a check state for an area against a set of areas. It returns
 * true when the area is fully contained, false when none of it is, and null when only some of a
 * parent area's leaves are. values[0] is the area and values[1] the set. An optional values[2] is
 * an area whose associated leaf areas are left out of the comparison.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Converter to check whether an area is contained in a collection of areas
    /// </summary>
    public class IsAreaContainedInCollectionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns whether the area is contained in the collection of areas
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // False is the result whenever the area or the set is missing or of the wrong type;
            // values must hold at least two entries.
            bool? exists = false;
            AreaModelView selectedArea = values[0] as AreaModelView;
            ICollection<AreaModelView> collectionOfAreas = values[1] as ICollection<AreaModelView>;
            AreaModelView dependentArea = null;

            if (values.Count() > 2)
            {
                dependentArea = values[2] as AreaModelView;
            }

            if (selectedArea != null && collectionOfAreas != null)
            {
                exists = IsAreaContained(selectedArea, collectionOfAreas, dependentArea);
            }

            return exists;
        }

        /// <summary>
        /// Conversion back is not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: returns Binding.DoNothing so the sources are left unchanged.
            return new object[] { System.Windows.Data.Binding.DoNothing };
        }

        private bool? IsAreaContained(AreaModelView areaToCheck, ICollection<AreaModelView> collectionOfAreas, AreaModelView dependentArea)
        {
            bool? returnValue = default;

            //If area is leaf area
            if (areaToCheck.IsLeaf)
            {
                returnValue = collectionOfAreas.Contains(areaToCheck);

            }
            else ////if not leaf area
            {
                // For a parent, only its leaf areas that are not instance areas are compared.
                var listOfAreaToCheck = areaToCheck.GetAllLeafAreas(false).Where(area => area.IsInstanceArea == false)
                                                                          .ToList();

                //Add filter to exclude the given area.
                if (dependentArea != null)
                {
                    // Leaves associated with the given area's occupancy group are dropped, so they
                    // affect neither the true nor the false result.
                    listOfAreaToCheck = listOfAreaToCheck.Where(leafArea => dependentArea.OccupancyGroupModelView.AssociatedArea.Contains(leafArea) == false)
                                                         .ToList();
                }

                // With leaves A, B and C, a set holding all three gives true and a set holding
                // none gives false. Holding only A leaves the result at its default of null. A
                // parent with no leaves left to compare gives false.
                bool match = listOfAreaToCheck.Any(leafArea => collectionOfAreas.Contains(leafArea));
                if (match)
                {
                    bool isAllContains = true;
                    foreach (AreaModelView selectedArea in listOfAreaToCheck)
                    {
                        if (collectionOfAreas.Contains(selectedArea) == false)
                        {
                            isAllContains = false;
                            break;
                        }
                    }
                    if (isAllContains)
                    {
                        returnValue = isAllContains;
                    }
                }
                else
                {
                    returnValue = match;
                }
            }
            return returnValue;
        }
    }
}
