/*
 * Bit masks for port monitoring, stored as ulong but using only the low 32 bits. Named bits run
 * from ReplyState at bit 31 down to ModeMon at bit 15, and callers combine them with bitwise OR.
 * The enum has no Flags attribute, so ToString on a combination that is not itself declared prints
 * its number.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PortMonitoringFlags : ulong
    {
    /* A: lower order 8bits are standards.
         * B: higher order 24 bits start off as modifiers for standard MON_types:
         *    bit 22 and above enable extended sys monitoring
         */

        ReplyState          = 0x80000000, /* Enable monitoring of reply state mode. */
        PromptState         = 0x40000000, /* Enable monitoring of prompt state mode. */
        DiagMonitoring      = 0x20000000, /* Enable monitoring of diag messages */
        EventMonitoring     = 0x10000000, /* Enable monitoring of event messages */
        ButtonMon           = 0x8000000, /* enable keypad button monitoring */
        LedMon              = 0x4000000, /* enable keypad led monitoring */
        ZoneMon             = 0x2000000, /* enable zone-related output monitoring */
        OccMon              = 0x1000000, /* enable sensor-related output monitoring */
        PhotoMon            = 0x800000, /* enable photocell/daylight-sensor-related output monitoring */
        SceneMon            = 0x400000, /*enable scene monitoring*/
        TimeclockMon        = 0x200000, /* enable time clock monitoring */
        SysVarMon           = 0x100000, /* enable system variable monitoring */
        DeviceMon           = 0x80000, /* enable device monitoring */

        /// <summary>
        /// All sets bits 0 through 31 only; no upper 32 bits of the ulong are named, so All covers
        /// every named mask.
        /// </summary>
        All                 = 0xffffffff,
        AddressMon          = 0x40000, /* extended monitor info bit, enables address monitoring */
        SequenceMon         = 0x20000, /* extended monitor info bit, enables sequence monitoring */
        HVACMon             = 0x10000, /* extended monitor info bit, enables HVAC monitoring */
        ModeMon             = 0x8000 , /* extended monitor info bit, enables Mode monitoring */

        /// <summary>
        /// Combines eleven named bits with a raw 0x501 whose bits no named member covers, for a
        /// total of 0xCF698501. It leaves out DiagMonitoring, EventMonitoring, PhotoMon, SysVarMon,
        /// AddressMon and SequenceMon.
        /// </summary>
        DefaultPortMonitoringFlags  = ReplyState | PromptState | ButtonMon | LedMon | ZoneMon | OccMon | SceneMon | TimeclockMon | DeviceMon | HVACMon | ModeMon | 0x501
    }
}
