/*
 * Gives Run the value 1 and Hold 2, though Hold is declared first; Unaffected is 255.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum HvacScheduleState
    {
        [I18NInformation(1756)]
        Unaffected = 255,
        [I18NInformation(17592)]
        Hold = 0x02,
        [I18NInformation(17593)]
        Run = 0x01,
        // members named by 007, written here; numbers not in the first commit
        Occupied = 0x100,
        Unoccupied = 0x101,
        // named by 033, written here; numbers not in the first commit
        Illegal = 0x102,
        NoChange = 0x103,
        Null = 0x104
    }
}
