/*
 * Release channels. GetPackageType builds expected package names from these member names, so
 * renaming a member changes which packages match; the attributes tie members to I18N entries.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.AppAutoUpdater.Enum
{
    /// <summary>
    /// MSIX Package Channel Type
    /// </summary>
    public enum MSIXPackageType
    {
        None = 0,
        [I18NInformation(36809)]
        OnTeamAlpha = 1,
        [I18NInformation(36810)]
        OffTeamAlpha = 2,
        [I18NInformation(23145)]
        Beta = 4,
        Gamma = 8,
        [I18NInformation(23164)]
        Dev = 16,
        [I18NInformation(37601)]
        FixedVersion = 32,
        Quantum = 64,
        MSI = 128,
    }
}
