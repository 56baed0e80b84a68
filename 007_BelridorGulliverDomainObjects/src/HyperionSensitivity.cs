/*
 * Conservative is zero and Typical is minus six, so Typical is the lower value.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.I18N;

    public enum HyperionSensitivity
    {
        [I18NInformation(26697)]
        Conservative = 0,

        [I18NInformation(23123)]
        Typical = -6,
    }
}
