/*
 * Orders RFIStatus values by the SortingAttribute on each enum member and leaves out members
 * without one. GetSortOrder reads the attribute through reflection and returns -1 when it is
 * missing. PossibleRFIStatus uses that -1 to filter, then sorts in ascending order.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Extension Methods for RFIStatus
    /// </summary>
    public static class RFIStatusExtenstionMethods
    {
        /// <summary>
        /// Gets the Sort Order for RFI Status
        /// </summary>
        public static int GetSortOrder(this RFIStatus rFIStatus)
        {
            int sorting = -1;
            // Finds the enum member by its name and reads only the attributes declared on it,
            // since inherit is false.
            object[] sortingAttribute = typeof(RFIStatus).GetMember(rFIStatus.ToString())[0].GetCustomAttributes(typeof(SortingAttribute), false);
            if (sortingAttribute.Length > 0)
            {
                sorting = ((SortingAttribute)sortingAttribute[0]).SortOrder;
            }

            return sorting;
        }

        /// <summary>
        /// Gets Possible RFI Statuses
        /// </summary>
        public static IEnumerable<RFIStatus> PossibleRFIStatus
        {
            get
            {
                // Re-evaluated on every enumeration. Members with equal sort orders keep their
                // Enum.GetValues order, because orderby is stable.
                return from x in Enum.GetValues(typeof(RFIStatus)).OfType<RFIStatus>()
                       where GetSortOrder(x) != -1
                       orderby GetSortOrder(x)
                       select x;
            }
        }
    }
}
