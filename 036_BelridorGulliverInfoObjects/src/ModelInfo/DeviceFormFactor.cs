/*
 * Numbers the physical form factors a device can take, with 0 meaning none and the implicit
 * members running from 1 to 29.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Enumeration that defines the various Oblania Form Factors
    /// </summary>
    public enum DeviceFormFactor
    {
        None = 0,
        OblaniaA20,
        OblaniaS30,
        OblaniaS38,
        OblaniaD3,
        OblaniaD4R,
        OblaniaG2,
        OblaniaL3ILLE,
        OblaniaP4LLE,
        OblaniaL4RLLE,
        OblaniaN3,
        AutoDetectOblania,
        SunnataSwitch,
        SunnataKeypad,
        OblaniaX96,
        SunnataDimmer,
        AthenaWirelessNode,
        AthenaWirelessNodeWithSensor,
        SunnataHybridKeypad,
        Lumaris,
        SunnataFanControl,
        CCTOnlyTrimkit,
        CoastalSourcesOutdoorFixture,
        OblaniaDownLightCCT,
        InternationalOneColumnKeypad,
        InternationalTwoColumnKeypad,
        RaniaA20,
        RaniaS30,
        RaniaS38,
        D2R,
        /// <summary>
        /// The explicit values start here: 33, then 37 and 44, which leaves 30 to 32, 34 to 36 and
        /// 38 to 43 with no member.
        /// </summary>
        CoastalSourceViaNode = 33,
        Lumaris230VA20=37,
        RFIO_CONTACT_CLOSURE=44,
        // members named by 007, written here; numbers not in the first commit
        Undefined = 45,
        MaestroThreeSeriesCI17ZIGBEEwCTRL = 46,
        MaestroThreeSeriesCI17LUTRONCLEAR = 47,
        MaestroThreeSeriesCI17ZIGBEEwCTRLMB = 48,
        MaestroThreeSeriesCI17LUTRONCLEARMB = 49,
        MaestroOccupancyDualCircuitSwitch = 50,
        ViertiKeypads = 51,
        WideFieldCSD = 52,
        DinRailModule = 53,
        DinRailModuleDual = 54,
        QSInterface = 55,
        LoadController = 56
    }
}
