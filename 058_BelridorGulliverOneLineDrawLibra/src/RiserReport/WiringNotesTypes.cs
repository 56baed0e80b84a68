/*
 * Flag set of wiring notes. Each member after None is one bit, from 1 through 1 << 15, so any mix
 * fits in the low 16 bits of the int, and all sixteen set give 65535. None is 0 and is the
 * default.
 */
using System;

namespace Belridor.Gulliver.OneLineDrawLibrary.RiserReport
{
    [Flags]
    public enum WiringNotesTypes
    {
        None = 0b_0000_0000_0000_0000,
        QSLink = 0b_0000_0000_0000_0001,
        PanelLink = 0b_0000_0000_0000_0010,
        QuantumNetwork = 0b_0000_0000_0000_0100,
        ConceptDrawing = 0b_0000_0000_0000_1000,
        LEDCompatibilityNote = 0b_0000_0000_0001_0000,
        MyRoomPrime = 0b_0000_0000_0010_0000,
        MyRoomPlus = 0b_0000_0000_0100_0000,
        GuestRoomControlsProvider = 0b_0000_0000_1000_0000,
        EcosystemLoop = 0b_0000_0001_0000_0000,
        ThermostatLink = 0b_0000_0010_0000_0000,
        T_SeriesLoop = 0b_0000_0100_0000_0000,
        PlaceHolderLinks = 0b_0000_1000_0000_0000,
        Oblania = 0b_0001_0000_0000_0000,
        AthenaQS = 0b_0010_0000_0000_0000,
        CCX = 0b_0100_0000_0000_0000,
        /// <summary>
        /// This member takes the highest of the sixteen bits, so a new member needs the value 1
        /// &lt;&lt; 16 or higher.
        /// </summary>
        POE = 0b_1000_0000_0000_0000,
        // members named by 047's riser report, written here; numbers not in the first commit
        GeneralNotes = 1 << 16,
        Generic = 1 << 17,
        LegendHWQSQTPMultiDrop = 1 << 18,
        LegendMyRoomPlusLink = 1 << 19,
        LegendRF3LinkDrivingPairs = 1 << 20,
        LegendCrossover = 1 << 21,
        LegendGrafikEyeStandalone = 1 << 22,
        LegendPowPakStandAlone = 1 << 23,
        LegendPowPakCrossover = 1 << 24
    }
}
