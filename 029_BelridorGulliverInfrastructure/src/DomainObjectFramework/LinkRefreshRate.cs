/*
 * DMX refresh rates: NoRefreshRate is pinned to 0, and the two packet rates follow as 1 and 2.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum LinkRefreshRate
    {        
        [I18NInformation(1262)]
        NoRefreshRate = 0,
        [I18NInformation(30215)]
        DMX_out22_PacketPerSecond,
        [I18NInformation(30216)]
        DMX_out44_PacketPerSecond,
        // members named by 007, written here; numbers not in the first commit
        RECOMMENDED = 3,
        Fast = 4,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Undefined = 5
    }
}
