/*
 * Stored as a byte, with a localized text id per member; zero, the default, is the any-level mode.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum HyperionBehavior : byte
    {
        /// <summary>
        /// Hyperion will move shades to any level
        /// </summary>
        [I18NInformation(23285)]
        ShadesGoToAnyLevels = 0,

        /// <summary>
        /// Hyperion will move shades to preset levels only
        /// </summary>
        [I18NInformation(23286)]
        ShadesGoToPresetLevels = 1,
    }
}
