/*
 * Panel kinds with fixed values 0 to 5, where only LPPanel through GPPanel carry text keys.
 * CCPPanel alone has a second key, flavored TextFlavor.Display.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PanelType
    {
        Unknown = 0,
        
        [I18NInformation(20514)]
        LPPanel =1,

        /// <summary>
        /// This entry should now read Controller Panel, 
        /// but for the sake of backward compatibility is retained as CCPPanel.
        /// </summary>
        [I18NInformation(20515)]
        [I18NInformation(TextFlavor.Display, 23030)]
        CCPPanel = 2,

        [I18NInformation(23032)]
        XPPanel = 3,

        [I18NInformation(23031)]
        GPPanel = 4,

        /// <summary>
        /// Used for Radioras 2 QS Loads
        /// </summary>
        QSDinPanel = 5,
        // members named by 007, written here; numbers not in the first commit
        Breaker = 6,
        Standard = 7,
        GeneralPurposeNRN = 8,
        PowerCenter100K = 9,
        PowerCenter65K = 10,
        EmergencyLightingPanel = 12,
        IOP = 13,
        DimmingModulesPanel = 14,
        HybridPanel = 15,
        GreenPlanetPanel = 16,
        AxV2 = 17,
        None = 18,
        GenericMultiZoneTest = 19,
        Grover = 20,
        DinRailPanel = 21,
        SATALink = 26,
        Lighting = 27,
        Other = 28,
        Comprehensive = 29,
        Generic = 30,
        // named by 058, written here; numbers not in the first commit
        GpLabeledPowerPanel = 31,
        GrafikeEyePanel = 32,
        LEDISR = 33,
        PowerPanel = 34,
        PrevueAEnclosurePanel = 35,
        W5_SA = 36,
        W5_SA100 = 37,
        W7_A = 38,
        XpLabeledPowerPanel = 39,
        XpLabeledShadePowerPanel = 40,
        // named by 033, written here; numbers not in the first commit
        Athena = 41,
        GPBehindDoor = 42,
        GP_LP = 43,
        LegacyPanelIcare = 45,
        MustangXLDS = 46,
        NotSet = 47,
        SwitchingOnly = 48,
        XPBehindDoor = 49,
        // members named by 047, written here; numbers not in the first commit
        CeneralControlPanel = 50,
        Commercial = 51,
        Enclosure = 52,
        InterfaceExpansionPanel = 53,
        LPDimmer = 54,
        PowerSupply = 55,
        QSNWK_W6S = 56,
        SingleAthena120Vac = 57

    }
}
