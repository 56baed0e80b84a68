/*
 * Two-state byte setting for automatic ballast replacement; each state carries a localized text id
 * through I18NInformation.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.I18N;

    public enum AutoBallastReplacementEnum : byte
    {
        /// <summary>Off (16646)</summary>
        [I18NInformation(16646)]
        Off = 0x00,

        /// <summary>On (16645)</summary>
        [I18NInformation(16645)]
        On = 0x01
    }
}
