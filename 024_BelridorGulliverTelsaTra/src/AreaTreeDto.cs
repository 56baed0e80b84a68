/*
 * Groups the flat list of areas for one selected place with the id of the root area. AreaDTO has
 * no child list, so the tree shape must be rebuilt from each area's Parent value.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class AreaTreeDTO
    {
        /// <summary>
        /// This is the ApplicationPlaceId that User has selected for planning.
        /// </summary>
        public Guid PlaceId { set; get; }

        /// <summary>
        /// This is the Ultimate Area.
        /// </summary>
        public Guid? Id { set; get; }

        /// <summary>
        /// Contains a list of all areas
        /// </summary>
        public List<AreaDTO> Areas { set; get; }
    }
}
