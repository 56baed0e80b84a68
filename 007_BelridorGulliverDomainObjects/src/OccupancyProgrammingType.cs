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
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AudioVideo = 2,
        Automatic = 3,
        Continuous = 4,
        EnableOnly = 5,
        Full = 6,
        NoProgram = 7,
        OccupancyScheduleWithPreShutOffEvaluation = 8,
        UntilVacant = 9,
        // members named by 047, written here; numbers not in the first commit
        GroupHybridMode = 11
    }
}
