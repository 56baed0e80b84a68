/*
 * Time clock kinds: Default 0 and VacationMode 1, by position.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum TimeClockType
    {
        Default,
        VacationMode
    }
}
