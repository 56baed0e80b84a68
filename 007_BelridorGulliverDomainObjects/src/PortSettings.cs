/*
 * Host interface protocols and serial parity. QSInterfaceBaudRate has None at -1 without display
 * text, so HI1_Protocol is 0 and the default.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum QSInterfaceBaudRate
    {
        None = -1,

        [I18NInformation(ResourceConstants.HI_INTERFACE_1)]
        HI1_Protocol,

        [I18NInformation(ResourceConstants.HI_INTERFACE_2)]
        HI2_Protocol,
        // members named by 047, written here; numbers not in the first commit
        UnSpecified = 2
    }

    public enum Parity
    {
        Unknown = 0,
        None = 1,
        Even = 2,
        Odd = 3
    }
}
