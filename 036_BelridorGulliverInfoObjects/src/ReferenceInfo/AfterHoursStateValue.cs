/*
 * After-hours states, numbered 0 to 3, each with its display text.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Active or inactive
    /// </summary>
    public enum AfterHoursStateValue
    {
        [I18NInformation((int)GeneralLanguageResourceIdApps.Config_Editor_Text_Inactive)]
        Inactive = 0,
        [I18NInformation((int)GeneralLanguageResourceIdApps.Config_Editor_Text_Active)]
        Active = 1,
        /// <summary>
        /// VacancyActive and AfterHoursActive add two active states, each with its own text, after
        /// the plain Inactive and Active pair.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.VacancyActive)]
        VacancyActive = 2,
        [I18NInformation((int)GeneralLanguageResourceIdApps.AfterHoursActive)]
        AfterHoursActive = 3,
        // members named by 007, written here; numbers not in the first commit
        AvailabilityEnabled = 4,
        // named by 033, written here; numbers not in the first commit
        EnableAfterHours = 5,
        EnableOccupancyVacancy = 6
    };
}
