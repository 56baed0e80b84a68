/*
 * Reads the SortingAttribute rank of each LSIOptionType member by reflection and lists, in rank
 * order, only the members that carry one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class LSIOptionTypeExtenstionMethods
    {
        public static int GetSortOrder(this LSIOptionType optionType)
        {
            // -1 marks a member without a SortingAttribute.
            int sortOrder = -1;

            // optionType must be a named member; an unnamed value gives an empty array, and
            // indexing it throws.
            var memeberInfo = typeof(LSIOptionType).GetMember(optionType.ToString());
            object[] sortAttributes = memeberInfo[0].GetCustomAttributes(typeof(Gulliver.Infrastructure.SortingAttribute), false);
            if (sortAttributes.Length > 0)
            {
                sortOrder = ((Gulliver.Infrastructure.SortingAttribute)sortAttributes[0]).SortOrder;
            }

            return sortOrder;
        }

        public static IEnumerable<LSIOptionType> PossibleOptionTypes
        {
            get
            {
                // This lazy query runs again on each enumeration, and equal ranks keep
                // Enum.GetValues order because OrderBy is stable.
                IEnumerable<LSIOptionType> optionTypes = Enum.GetValues(typeof(LSIOptionType))
                    .OfType<LSIOptionType>()
                    .Where(x => x.GetSortOrder() != -1)
                    .OrderBy(x => x.GetSortOrder());
                return optionTypes;
            }
        }
    }
}
