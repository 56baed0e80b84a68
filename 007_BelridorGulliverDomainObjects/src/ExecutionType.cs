/*
 * Actions a value button can run, Activate, Raise, Lower and Stop, each with a localized text id;
 * Unknown is zero.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines Execution Type for Value Button
    /// </summary>
    public enum ExecutionType
    {
        [I18NInformation(893)]
        Unknown = 0,

        [I18NInformation(20372)]
        Activate,

        [I18NInformation(20373)]
        Raise,

        [I18NInformation(20374)]
        Lower,

        [I18NInformation(20375)]
        Stop,
        // members named by 047, written here; numbers not in the first commit
        ApplyPreset = 5,
        None = 6
    }
}
