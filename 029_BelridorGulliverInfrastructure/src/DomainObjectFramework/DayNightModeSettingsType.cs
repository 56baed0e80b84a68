/*
 * Two modes for fixture settings. Day is 0, so an unset mode reads as Day. Each value carries an
 * I18NInformation id used for its display name.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
/// <summary>
/// Represents the different modes for object settings, whether the object
/// is a fixture or a fixture set.
/// Note that these values should never be renumbered, as other
/// Gulliver components (namely DataTransferManager) identify fixture modes
/// based on this numbering scheme.
/// </summary>
public enum DayNightModeSettingsType
{
    [I18NInformation((int)LocalizedStrings.Alias_Day)]
    Day = 0,
    [I18NInformation((int)LocalizedStrings.Alias_Night)]
    Night = 1
}
}
