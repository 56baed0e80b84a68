/*
 * Written here from the callers: the message key of the exception for a child that an area cannot move
 * (Area.MoveChildInternal), a string key equal to its own name as the I18N tables write them; and AssignedRFIs, the
 * property the area's RFI association list is named after (Area.Assignments.cs), the RFIs GetAssociatedRFIs returns.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area
    {
        private const string CLS_CPDF_AREA_MOVECHILDINTERNAL_INVALIDCHILD = "CLS_CPDF_AREA_MOVECHILDINTERNAL_INVALIDCHILD";

        /// <summary>
        /// The RFIs assigned to this area.
        /// </summary>
        public ReadOnlyCollection<RFI> AssignedRFIs => GetAssociatedRFIs();
    }
}
