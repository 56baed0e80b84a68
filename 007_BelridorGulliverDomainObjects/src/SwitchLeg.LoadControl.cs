/*
 * Written here from its one caller, Area.CloneAssociations's paste of integrated controllers and their loads;
 * inferred: the leg's load type is a lighting load, as 036's IsLightingLoadController classifies load types.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class SwitchLeg
    {
        /// <summary>
        /// True when the leg's load type needs lighting load properties.
        /// </summary>
        public bool IsLoadControl => LoadType.RequiredLoadTypePropertiesType().IsLighting();
    }
}
