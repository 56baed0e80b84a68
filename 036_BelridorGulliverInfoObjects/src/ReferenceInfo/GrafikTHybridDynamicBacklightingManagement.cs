/*
 * Switches dynamic backlighting management off with 0 or on with 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum GrafikTHybridDynamicBacklightingManagement
    {
        [I18NInformation(2330)]
        Disable = 0x00,
        [I18NInformation(2325)]
        Enable = 0x01,
        // named by 033, written here; numbers not in the first commit
        Off = 0x2,
        On = 0x3
    }
}
