/*
 * Trim colours numbered 0 to 2 in declaration order, so reordering them changes their numeric
 * values.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum OblaniaLightBarTrim
    {
        [I18NInformation(192)]
        None,
        [I18NInformation(6042)]
        White,
        [I18NInformation(6048)]
        Black,
        // members named by 007, written here; numbers not in the first commit
        NoTrim
    }
}
