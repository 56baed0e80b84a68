/*
 * Decides whether an area belongs in a cloud quote, based on the user's floor and sheet filters. A
 * floor is kept only if it has a filter entry that is not marked excluded. A sheet is kept only if
 * its parent floor's entry and its own child entry are both included. Any other area, or a floor
 * or sheet when no filters are given, is kept unless it is an instance area. A null area is never
 * kept.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;

using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class CloudQTTAreaDataFilter : ICloudAreaDataFilter
    {
        public bool IsIncluded(Area area, IEnumerable<DesignOptionQuoteFilterDto> filterDtos)
        {
            bool isIncluded = false;
            if (area != null)
            {
                if (filterDtos != null && area.IsFloor())
                {
                    isIncluded = filterDtos.Any(floor => floor.Id == area.Id && IsFilterIncluded(floor));
                }
                else if (filterDtos != null && area.IsSheet())
                {
                    // Example: floor F is included but its sheet S has IsIncluded false, so S is
                    // left out. If F itself is excluded, every sheet under it is left out.
                    var floor = filterDtos.FirstOrDefault(floor => floor.Id == area.GetParentFloor().Id && IsFilterIncluded(floor));
                    if (floor != null)
                    {
                        isIncluded = floor.Children.Any(childSheet => childSheet.Id == area.Id && IsFilterIncluded(childSheet));
                    }
                }
                else if (!area.IsInstanceArea)
                {
                    isIncluded = true;
                }
            }
            return isIncluded;
        }

        /// <summary>
        /// A filter entry with IsIncluded unset counts as included. Only an explicit false excludes
        /// the area.
        /// </summary>
        private bool IsFilterIncluded(DesignOptionQuoteFilterDto filterDto)
        {
            if (filterDto.IsIncluded.HasValue)
            {
                return filterDto.IsIncluded.Value;
            }
            return true;
        }
    }
}
