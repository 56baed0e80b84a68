/*
 * Load shed status stored as a byte; Unknown is zero and, unlike Disabled and Enabled, carries no
 * localized display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public enum LoadShedStatus : byte
    {
        Unknown = 0,
        [I18NInformation(2945/*Message already localized capital letter Disabled*/)]
        Disabled = 1,
        [I18NInformation(2944/*Message already localized capital letter Enabled*/)]
        Enabled = 2,
    }
}
