/*
 * Bit-flag list of device platforms. Each member carries a display text resource, a Sorting number
 * and the ChannelTypes flags it is tied to, and AvailableForDevicePicker marks those offered in
 * the device picker. Because the enum is [Flags], one value can hold several platforms, tested
 * with bitwise AND or HasFlag. Sorting numbers do not follow bit order, so a list ordered by
 * Sorting differs from declaration order.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Enum of Device Platform Types
    /// </summary>
    [Flags]
    public enum ToolboxPlatformTypes
    {
        /// <summary>
        /// Zero means no platform, and HasFlag(None) is true for every value, so None must be
        /// tested by equality.
        /// </summary>
        None = 0,
        /// <summary>
        /// Channel combines ChannelTypes flags with bitwise OR, and Quantum has the same three
        /// channels as Athena.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MsgOnProjectInspectorPlatformQuantum),
         Sorting(1),
         Channel(ChannelTypes.Provisioning | ChannelTypes.BelridorConnect | ChannelTypes.Thermostat),
         AvailableForDevicePicker]
        Quantum = 1 << 0,
        [I18NInformation((int)GeneralLanguageResourceIdApps.StandaloneQs),
         Sorting(2),
         Channel(ChannelTypes.BelridorConnect),
         AvailableForDevicePicker]
        StandaloneQS = 1 << 1,
        /// <summary>
        /// myRoomPrime has bit 2 but Sorting 4, while myRoomPlus below has bit 3 and Sorting 3, so
        /// the two swap places when ordered by Sorting.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MyRoomPrime),
         Sorting(4),
         Channel(ChannelTypes.BelridorConnect | ChannelTypes.AdvancedProgramming),
         AvailableForDevicePicker]
        myRoomPrime = 1 << 2,

        [I18NInformation((int)GeneralLanguageResourceIdApps.MyRoomPlus),
         Sorting(3),
         Channel(ChannelTypes.BelridorConnect | ChannelTypes.AdvancedProgramming),
         AvailableForDevicePicker]
        myRoomPlus = 1 << 3,
        [I18NInformation((int)GeneralLanguageResourceIdApps.Etp),
         Sorting(5),
         Channel(ChannelTypes.Provisioning | ChannelTypes.BelridorConnect),
         AvailableForDevicePicker]
        ETP = 1 << 4,
        [I18NInformation((int)GeneralLanguageResourceIdApps.HomeWorksQS2),
         Sorting(6),
         Channel(ChannelTypes.HomeWorksIP)]
        HomeworksQS = 1 << 5,
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesSeeTouch),
         Sorting(7),
         Channel(ChannelTypes.RA2All)]
        RadioRA2 = 1 << 6,
        /// <summary>
        /// Wallbox has no I18NInformation attribute, so this declaration gives it no display text.
        /// </summary>
        [Sorting(9),
         Channel(ChannelTypes.Provisioning | ChannelTypes.Load | ChannelTypes.BelridorConnect | ChannelTypes.WallmountSensors | ChannelTypes.AdvancedProgramming | ChannelTypes.Thermostat),
         AvailableForDevicePicker]
        Wallbox = 1 << 7,
        /// <summary>
        /// HWI and G7000 carry only a Sorting number, with no text, no Channel and no picker
        /// marker.
        /// </summary>
        [Sorting(10)]
        HWI = 1 << 8,
        [Sorting(11)]
        G7000 = 1 << 9,
        [I18NInformation((int)GeneralLanguageResourceIdApps.Stanza),
         Sorting(12)]
        Stanza = 1 << 10,
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesVive),
         Sorting(8),
         Channel(ChannelTypes.Provisioning | ChannelTypes.BelridorConnect | ChannelTypes.WallmountSensors),
         AvailableForDevicePicker]
        Vive = 1 << 11,
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesMyRoomLegacy),
         Sorting(13),
         Channel(ChannelTypes.Sivoia | ChannelTypes.Shades),
         AvailableForDevicePicker]
        myRoomLegacy = 1 << 12,
        /// <summary>
        /// Athena holds bit 13, yet its Sorting of 18 places it after Limelight (17).
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.LsiPlatformAthenaAluminum),
         Sorting(18),
         Channel(ChannelTypes.Provisioning | ChannelTypes.BelridorConnect | ChannelTypes.Thermostat),
         AvailableForDevicePicker]
        Athena = 1 << 13,

        /// <summary>
        /// Bits 14 and 15 have no named member, and LSI starts again at bit 16.
        /// </summary>
        [Sorting(14),
         Channel(ChannelTypes.ContactClosureSystems)]
        LSI = 1 << 16,
        
        [Sorting(15),
         Channel(ChannelTypes.MobiusRMS)]
        Irvine = 1 << 17,

        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesOblania),
         Sorting(16),
         Channel(ChannelTypes.Oblania),
         AvailableForDevicePicker]
        Oblania = 1 << 18,
        /// <summary>
        /// Limelight has the widest Channel set here: the Wallbox set plus Oblania.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesLimelight),
         Sorting(17),
         Channel(ChannelTypes.Oblania | ChannelTypes.Provisioning | ChannelTypes.Load | ChannelTypes.BelridorConnect | ChannelTypes.WallmountSensors | ChannelTypes.AdvancedProgramming | ChannelTypes.Thermostat),
         AvailableForDevicePicker]
        Limelight = 1 << 19,

        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesMyRoomXC),
         Sorting(19),
         Channel(ChannelTypes.Load | ChannelTypes.BelridorConnect | ChannelTypes.AdvancedProgramming),
         AvailableForDevicePicker]
        MyRoomXC = 1 << 20,
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.ControlTypesMyRoomXCPlus),
         Sorting(20),
         Channel(ChannelTypes.Load | ChannelTypes.BelridorConnect | ChannelTypes.AdvancedProgramming),
         AvailableForDevicePicker]
        MyRoomXCPlusUpgrade = 1 << 21,

        /// <summary>
        /// All ORs the named members from Quantum to Athena with raw bits 14 and 15 and with
        /// MyRoomXC and MyRoomXCPlusUpgrade. That gives bits 0–15, 20 and 21: 0xFFFF + 0x100000 +
        /// 0x200000 = 0x30FFFF (3211263). LSI, Irvine, Oblania and Limelight (bits 16–19) are not
        /// part of it, so All.HasFlag(Oblania) is false.
        /// </summary>
        [Sorting(21)]
        All = Quantum | StandaloneQS | myRoomPrime | myRoomPlus | ETP | HomeworksQS | RadioRA2 | Wallbox | Stanza | HWI | G7000 | Vive | myRoomLegacy | Athena | 1 << 14 | 1 << 15 | MyRoomXC | MyRoomXCPlusUpgrade,
        // members named by 007, written here; numbers not in the first commit
        HWProcessors = 4194304,
        QSProcessors = 8388608,
        RA3 = 16777216,
        // named by 020 (LoopLayoutReportRenderer), written here; number not in the first commit
        ShadeDrive = 33554432,
        // named by 020 (GraphicalObjectsExtensionMethods' platform sets), written here; numbers not in the first commit
        ECO = 67108864,
        HomeWorks_QSX = 134217728,
        LuxoraTouchscreens = 268435456,
        HWSPECIALORDER = 536870912,
        // members named by 047, written here; numbers not in the first commit
        QuantumSystem = 0x40000000
    }
}
