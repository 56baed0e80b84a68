/*
 * Flags for the backbox styles a device supports, combined with |. For example, USStyle|EuroStyle
 * gives 3. All is int.MaxValue, every non-sign bit set, so HasFlag tests for any style on All
 * return true, yet All never equals 3.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
/// <summary>
/// Represents the different device backbox style
/// Note that these values should never be renumbered, as other
/// Gulliver components (namely DataTransferManager) identify fixture modes
/// based on this numbering scheme.
/// </summary>
[Flags]
public enum DeviceBackboxStyles
{
    [I18NInformation((int)LocalizedStrings.Alias_None)]
    None = 0,
    [I18NInformation((int)LocalizedStrings.Alias_USStyle)]
    USStyle = 1,
    [I18NInformation((int)LocalizedStrings.Alias_EuroStyle)]
    EuroStyle = 2,
    All = int.MaxValue
}
}
