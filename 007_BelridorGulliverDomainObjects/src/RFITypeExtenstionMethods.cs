/*
 * Orders RFIType values by the SortingAttribute on each enum member and skips members that have
 * none. GetSortOrder finds the attribute by reflection and returns -1 when it is absent.
 * PossibleRFITypes drops those values and sorts the rest in ascending order.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Gets Possible RFI Types
    /// </summary>
    public static class RFITypeExtenstionMethods
    {
        /// <summary>
        /// Gets the Sort Order for RFI Type
        /// </summary>
        public static int GetSortOrder(this RFIType rFIType)
        {
            int sorting = -1;
            // The member is found by its enum name; inherited attributes are not searched.
            object[] sortingAttribute = typeof(RFIType).GetMember(rFIType.ToString())[0].GetCustomAttributes(typeof(SortingAttribute), false);
            if (sortingAttribute.Length > 0)
            {
                sorting = ((SortingAttribute)sortingAttribute[0]).SortOrder;
            }

            return sorting;
        }

        /// <summary>
        /// Gets Possible RFI Types
        /// </summary>
        public static IEnumerable<RFIType> PossibleRFITypes
        {
            get
            {
                // Equal sort orders keep declaration order from Enum.GetValues, because orderby is
                // stable; the query runs again on each enumeration.
                return from x in Enum.GetValues(typeof(RFIType)).OfType<RFIType>()
                       where GetSortOrder(x) != -1
                       orderby GetSortOrder(x)
                       select x;
            }
        }
    }
}
