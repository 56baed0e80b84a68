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
        QuantumIntegrationApi = 1 << 26 // 67108864

    }
}
