/*
 * Gives sunrise and sunset fixed codes and localized names through I18NInformation attributes.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    public enum AstronomicEventType
    {
        /// <summary>
        /// Written as 0000, but the value is plain 0.
        /// </summary>
        Unknown = 0000,

        [I18NInformation(I18NStringIDs.Sunrise)]
        Sunrise = 2000,

        [I18NInformation(I18NStringIDs.Sunset)]
        Sunset = 2001,
        // members named by 007, written here; numbers not in the first commit
        None = 2002,
        // members named by 007, written here; numbers not in the first commit
        SecondaryClockSunrise = 2003,
        SecondaryClockSunset = 2004,
        // named by 047's OverrideSettingsViewModel (as EventType.X, the time-of-day codes that take the European
        // standard), written here; numbers not in the first commit: no stored code has them yet, so the branch stays dormant
        Midnight = 2005,
        Noon = 2006
    }
}
