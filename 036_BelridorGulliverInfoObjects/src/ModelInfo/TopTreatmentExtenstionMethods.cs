/*
 * Lists the top treatments offered for a shade type, ordered by the SortingAttribute on each
 * TopTreatment member. In the general list, members without the attribute count as unsupported.
 * SawDust shades get a fixed pair instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class TopTreatmentExtenstionMethods
    {
        /// <summary>
        /// Reads the attribute by reflection on the member whose name matches the value. A member
        /// marked with SortOrder 2 returns 2; one without the attribute returns -1.
        /// </summary>
        public static int GetSortOrder(this TopTreatment topTreatment)
        {
            int order = -1;

            var memInfo = typeof(TopTreatment).GetMember(topTreatment.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(SortingAttribute), false);
            if (attributes.Length > 0)
            {
                order = ((SortingAttribute)attributes[0]).SortOrder;
            }

            return order;
        }

        /// <summary>
        /// Drops every member that returns -1, then orders the rest by ascending SortOrder.
        /// </summary>
        public static IEnumerable<TopTreatment> GetSupportedTopTreatments()
        {
            return Enum.GetValues(typeof(TopTreatment)).OfType<TopTreatment>()
                .Where(x => x.GetSortOrder() != -1)
                .OrderBy(x => x.GetSortOrder());
        }
        /// <summary>
        /// Fascia and Unspecified are chosen by name whether or not they carry the attribute; one
        /// lacking it sorts first with -1.
        /// </summary>
        public static IEnumerable<TopTreatment> GetSupportedTopTreatmentsForSawDust()
        {
            return Enum.GetValues(typeof(TopTreatment)).OfType<TopTreatment>()
                .Where(x => x == TopTreatment.Fascia || x == TopTreatment.Unspecified)
                .OrderBy(x => x.GetSortOrder());
        }


        /// <summary>
        /// Only SawDust is handled separately; every other shade type gets the general list.
        /// </summary>
        public static IEnumerable<TopTreatment> GetSupportedTopTreatments(this ShadeType shadeType)
        {
            IEnumerable<TopTreatment> tops = null;
            switch (shadeType)
            {
                case ShadeType.SawDust:
                    tops = TopTreatmentExtenstionMethods.GetSupportedTopTreatmentsForSawDust();
                    break;
                default:
                    {
                        tops = TopTreatmentExtenstionMethods.GetSupportedTopTreatments();
                        break;
                    }
            }
            return tops;
        }
    }
}
