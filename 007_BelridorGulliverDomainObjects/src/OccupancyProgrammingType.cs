/*
 * Selects occupancy (0, the default) or vacancy (1) programming, each keyed to presence group
 * display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum OccupancyProgrammingType
    {
        [I18NInformationAttribute(ResourceConstants.OCCUPANCY_SCREEN_PRESENCE_GROUP_TYPE_OCCUPANCY)]
        Occupancy,

        [I18NInformationAttribute(ResourceConstants.OCCUPANCY_SCREEN_PRESENCE_GROUP_TYPE_VACANCY)]
        Vacancy,
    }
}
