/*
 * Written here from the caller: Project.ReValidateAllShades validates the drawn shades in the order of this index,
 * highest first, so that the shades of the prioritized sheet's leaf areas are validated before the others.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ShadeSwitchLeg
    {
        /// <summary>
        /// 1 for a shade in one of the prioritized leaf areas, else 0.
        /// </summary>
        internal int VerifiabilityIndexForValidateShades(List<Area> prioritizedLeafAreas)
        {
            return prioritizedLeafAreas.Contains(ParentArea) ? 1 : 0;
        }
    }
}
