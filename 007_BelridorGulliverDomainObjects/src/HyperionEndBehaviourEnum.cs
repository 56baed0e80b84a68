/*
 * What shades do when Hyperion ends, held in a byte with text ids; OpenAll is zero and UnAffected
 * comes last at 4.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum HyperionEndBehaviourEnum : byte
    {
        [I18NInformation(6577)]
        OpenAll = 0,

        [I18NInformation(6578)]
        CloseSheerOnly,

        [I18NInformation(6579)]
        CloseSheerAndOpenBlackouts,

        [I18NInformation(23846)]
        ShadeEndOfDayPresets,

        [I18NInformation(6580)]
        UnAffected,
    }
}
