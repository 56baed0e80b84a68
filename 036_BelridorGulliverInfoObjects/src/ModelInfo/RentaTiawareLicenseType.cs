/*
 * Records the software licences chosen for a project as bit flags in one int, so any set of
 * licences is combined with | and tested with & or HasFlag. Each member is one distinct bit, from
 * 1 << 0 to 1 << 26, and None, at 0, means no licence. For example, Lights | Shades is 16 | 32 =
 * 48, and 48 & Shades is nonzero.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Negotiates whether software option is selected based on Meta data.
    /// </summary>
    [Flags]
    public enum RentaTiawareLicenseType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// Reporting
        /// </summary>
        Reporting = 1 << 0,
        /// <summary>
        /// GreenGlance
        /// </summary>
        GreenGlance = 1 << 1,
        /// <summary>
        /// GraphicalFloorPlan
        /// </summary>
        GraphicalFloorPlan = 1 << 2,
        /// <summary>
        /// PersonnaPC
        /// </summary>
        PersonnaPC = 1 << 3,
        /// <summary>
        /// Lights
        /// </summary>
        Lights = 1 << 4,
        /// <summary>
        /// Shades
        /// </summary>
        Shades = 1 << 5,
        /// <summary>
        /// DaliEmergency
        /// </summary>
        DaliEmergency = 1 << 6,
        /// <summary>
        /// Bacnet
        /// </summary>
        Bacnet = 1 << 7, //128

        /// <summary>
        /// Mobile control
        /// </summary>
        MobileControl = 1 << 8, // 256

        /// <summary>
        /// BMS - Building Management System
        /// </summary>
        BMS = 1 << 9, // 512

        /// <summary>
        /// Property Management System
        /// </summary>
        [I18NInformation(31281)]
        PMS = 1 << 10, // 1024

        /// <summary>
        /// Previous had licenses
        /// </summary>
        ObsoleteLicenses = 1 << 11,
        /// <summary>
        /// From here on, some members have neither a doc comment nor a text number; only PMS, the
        /// door-lock members and the PMS_ members carry a text number.
        /// </summary>
        MyRoomPrime = 1 << 12, // 4096
        MyRoomPlus = 1 << 13, // 8192
        HotSOS = 1 << 14, // 16384

        [I18NInformation(28180)]
        DoorLock_KabaSaflok = 1 << 15, // 32768

        [I18NInformation(5729)]
        DoorLock_Salto = 1 << 16, // 65536

        [I18NInformation(20644)]
        DoorLock_VingCard = 1 << 17, // 131072

        MyRoomVue = 1 << 18, //262144
        FixturesOnFloorPlan = 1 << 19, // 524288
        SpaceUtilization = 1 << 20, // 1048576

        EnterpriseVue = 1 << 21, // 2097152

        ViveVue = 1 << 22, //4194304

        [I18NInformation(31282)]
        PMS_Infor = 1 << 23, // 8388608

        [I18NInformation(31283)]
        PMS_Protel = 1 << 24, // 16777216

        [I18NInformation(31284)]
        PMS_Hilton = 1<< 25, //= 33554432

        /// <summary>
        /// The highest bit in use is 26, so an int value still has bits 27 to 30 free before the
        /// sign bit.
        /// </summary>
        QuantumIntegrationApi = 1 << 26, // 67108864
        // Appended members: bits 27 and 28 are Biometrics and BiometricsMyRoom, the only ones the program adds
        // that pin no first-commit licence. Bits 29 to 31 are set by nothing: members tested with != 0, walked or
        // removed are made of them alone (MobileProgrammingLargeSystem, Floorplan, PremiumVue and PremiumVuePlus,
        // only removed and tested, share one value); every other appended member carries bit 30, so none reads as held.
        // members named by 007, written here; numbers not in the first commit
        ExtendedMyRoom = 1073741913,
        QuantumVue = (1 << 29) | (1 << 31),
        GPD = 1 << 29,
        GPDWithAmazonAlexa = 1 << 30,
        GPDWithGoogleMatter = 1 << 31,
        GPDWithGoogleMatterAndAmazonAlexa = (1 << 30) | (1 << 31),
        ContactorControl = 1073741914,
        DALILEDDrivers = 1073741915,
        ExpandedQuantumSuite = 1073741836,
        MobileProgrammingLargeSystem = (1 << 29) | (1 << 30) | (1 << 31),
        Floorplan = (1 << 29) | (1 << 30) | (1 << 31),
        SALTO_DCU64 = 1073741843,
        SALTO_DCU10 = 1073741844,
        SmartPointDCU = 1073741845,
        PMSFlex = 1073741847,
        PMSLightForIP = 1073741848,
        PMSUnlimited = 1073741849,
        PremiumVue = (1 << 29) | (1 << 30) | (1 << 31),
        Biometrics = 1 << 27,
        BiometricsMyRoom = 1 << 28,
        PremiumVuePlus = (1 << 29) | (1 << 30) | (1 << 31),
        MyRoomStartUpPackageLicense = 1073741856,
        ViveStartUpPackageLicense = 1073741857,
        ViveOnlineSoftwareLicense = 1073741858,
        ViveLocaliSoftwareLicense = 1073741859,
        LQSDualContactorModule = 1073741860,
        LibraryStandard = 1073741861,
        MyRoomStandard = 1073741862,
        QuantumPulseStandard = 1073741863,
        RemoteWPCConnect = 1073741864,
        SoftwareTechnologyAgreement = 1073741865,
        ViveSoftwareSubscriptionLicense = 1073741866,
        QuantumPulseEssentials = 1073741867,
        AthenaRepeaterBridgesCCPackSoftwareLicense = 1073741870,
        RepeaterSoftwareLicense = 1073741871,
        QuantumBase = 1073741878,
        QuantumBelridorVue = 1073741879,
        ShadeEditing = 1073741880,
        QuantumConnect = 1073741881,
        QuantumUtility = 1073741882,
        QuantumClone = 1073741883,
        QuantumMyRoomConnect = 1073741884,
        Basic = 1073741887,
        // members named by 007, written here; numbers not in the first commit
        QuantumRemoteExcludingMobility = (1 << 29) | (1 << 30),
        QuantumMyWayWithRemote = 1073741889,
        // named by 058, written here; numbers not in the first commit
        DoorLockAllegion = 1073741890,
        DoorLockVinguard = 1073741891,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        AbstractSceneControl = 1073741895,
        BACnetRemoteActivation = 1073741896,
        BaseSceneControl = 1073741897,
        BelridorAthenaTouchEssential = 1073741898,
        BelridorMicrosoftTeamsEditionSoftwareLicense = 1073741899,
        CertifiedQuantumProfessional = 1073741900,
        EveryWhereAdvancedSceneControl = 1073741901,
        EveryWhereBaseSceneControl = 1073741902,
        HumanExperiencePanel = 1073741903,
        IlluminateSceneControl = 1073741904,
        MyRoomPlusAdvanceLightingControl = 1073741905,
        NetworkEssential = 1073741906,
        QuantumEssential = 1073741908,
        RadioRa3HubSWLicense = 1073741909,
        RemoteActivationPCServer = 1073741910,
        SoftwareLicenseBuiltInGraphicalFloorplanDesign = 1073741911,
        WebsiteDesignLicense = 1073741912
    }
}
