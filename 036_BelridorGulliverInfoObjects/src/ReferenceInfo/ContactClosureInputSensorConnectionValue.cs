/*
 * Gives the two states of a contact closure input, Open as 0 and Close as 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum ContactClosureInputSensorConnectionValue
    {
        [I18NInformation(1698)]
        Open = 0x00,
        [I18NInformation(1699)]
        Close = 0x01,
        // members named by 007, written here; numbers not in the first commit
        Closed = 0x2
    }
}
