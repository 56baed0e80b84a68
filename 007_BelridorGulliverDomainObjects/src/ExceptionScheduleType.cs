/*
 * Exception schedule kinds; Unknown is zero and, unlike the two named kinds after it, carries no
 * text id.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Definition of the type of the Exception schedule type for Experia
    /// </summary>
    public enum ExceptionScheduleType
    {
        Unknown = 0,

        [I18NInformation(22152)]
        RepeatAnnually,

        [I18NInformation(22153)]
        DifferentForEachYear,
        // members named by 047, written here; numbers not in the first commit
        Holiday = 6,
        Weekend = 7
    }
}
