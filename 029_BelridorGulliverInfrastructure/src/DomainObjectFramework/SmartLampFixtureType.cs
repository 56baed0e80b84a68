/*
 * Typed set of smart lamp fixture kinds built on TypeSafeEnum. Each public static field is one
 * fixture. It carries an integer ID from the nested SmartLampFixtureId constants and, except for
 * None, an I18NInformation number. Lookups go by name through TypeSafeEnum.FromName, which
 * ParseFromName wraps so that failure becomes a false result, or by ID through a linear scan of
 * AllEnumValues. Field names and the constants they use do not always match, so always look up the
 * ID constant behind a field rather than going by its name. DTwoRemodeler is the only fixture that
 * also carries a FeatureFlagType attribute.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [BelridorLogging]
    public class SmartLampFixtureType : TypeSafeEnum
    {
        #region Fixtures

        /// <summary>
        /// Sentinel value that represents no value. This can be used when a device does not display a bulb type.
        /// </summary>
        public static readonly SmartLampFixtureType None = new SmartLampFixtureType((int)SmartLampFixtureId.NoneID);

        /// <summary>
        /// Each fixture below pairs an I18NInformation number with one ID constant; no two fixtures
        /// share a constant.
        /// </summary>
        [I18NInformation(32727)]
        public static readonly SmartLampFixtureType GTwo = new SmartLampFixtureType(SmartLampFixtureId.GTwoID);

        [I18NInformation(32728)]
        public static readonly SmartLampFixtureType LThreeI = new SmartLampFixtureType(SmartLampFixtureId.LThreeIID);

        [I18NInformation(32729)]
        public static readonly SmartLampFixtureType LFourR = new SmartLampFixtureType(SmartLampFixtureId.LFourRID);

        [I18NInformation(32730)]
        public static readonly SmartLampFixtureType PFour = new SmartLampFixtureType(SmartLampFixtureId.PFourID);

        [I18NInformation(32686)]
        public static readonly SmartLampFixtureType LightSource = new SmartLampFixtureType(SmartLampFixtureId.LightSourceID);

        [I18NInformation(32687)]
        public static readonly SmartLampFixtureType DFourR = new SmartLampFixtureType(SmartLampFixtureId.DFourRID);

        [I18NInformation(32688)]
        public static readonly SmartLampFixtureType TAS30 = new SmartLampFixtureType(SmartLampFixtureId.TAS30ID);

        [I18NInformation(32689)]
        public static readonly SmartLampFixtureType TAS38 = new SmartLampFixtureType(SmartLampFixtureId.TAS38ID);

        [I18NInformation(32690)]
        public static readonly SmartLampFixtureType S30 = new SmartLampFixtureType(SmartLampFixtureId.S30ID);

        [I18NInformation(32691)]
        public static readonly SmartLampFixtureType S38 = new SmartLampFixtureType(SmartLampFixtureId.S38ID);

        [I18NInformation(32692)]
        public static readonly SmartLampFixtureType A20 = new SmartLampFixtureType(SmartLampFixtureId.A20ID);

        [I18NInformation(32694)]
        public static readonly SmartLampFixtureType CustomPointSource = new SmartLampFixtureType(SmartLampFixtureId.CustomPointSourceID);

        [I18NInformation(33111)]
        public static readonly SmartLampFixtureType N3Linear = new SmartLampFixtureType(SmartLampFixtureId.N3LinearID);

        [I18NInformation(33668)]
        public static readonly SmartLampFixtureType KitKat = new SmartLampFixtureType(SmartLampFixtureId.KitKatID);

        [I18NInformation(34617)]
        public static readonly SmartLampFixtureType HerculesSensor = new SmartLampFixtureType(SmartLampFixtureId.HerculesSensorID);

        [I18NInformation(34668)]
        public static readonly SmartLampFixtureType LightBarSlim = new SmartLampFixtureType(SmartLampFixtureId.LightBarSlimID);

        [I18NInformation(37261)]
        public static readonly SmartLampFixtureType RobinBulb = new SmartLampFixtureType(SmartLampFixtureId.RobinBulbID);

        [I18NInformation(35751)]
        public static readonly SmartLampFixtureType Lorikeet = new SmartLampFixtureType(SmartLampFixtureId.LorikeetID);

        [I18NInformation(37260)]
        public static readonly SmartLampFixtureType LumarisWhiteTunable = new SmartLampFixtureType(SmartLampFixtureId.LumarisWhiteTunableID);

        /// <summary>
        /// Tupperware is backed by DTwoID, so its ID is 21 and FromID(21) returns this instance.
        /// </summary>
        [I18NInformation(36615)]
        public static readonly SmartLampFixtureType Tupperware = new SmartLampFixtureType(SmartLampFixtureId.DTwoID);

        [I18NInformation(36724)]
        public static readonly SmartLampFixtureType OmnikeetRGBWW = new SmartLampFixtureType(SmartLampFixtureId.OmnikeetRGBWWID);

        /// <summary>
        /// The only fixture tagged with a FeatureFlagType, here FeatureFlagType.EnabledVoltagesForDTwoRemodelerController.
        /// </summary>
        [I18NInformation(37479)]
        [FeatureFlagType(FeatureFlagType.EnabledVoltagesForDTwoRemodelerController)]
        public static readonly SmartLampFixtureType DTwoRemodeler = new SmartLampFixtureType(SmartLampFixtureId.DTwoRemodelerId);

        [I18NInformation(37659)]
        public static readonly SmartLampFixtureType CoastalSourcesOutdoorFixture = new SmartLampFixtureType(SmartLampFixtureId.CoastalSourcesOutdoorFixtureID);

        [I18NInformation(37727)]
        public static readonly SmartLampFixtureType OrlunaFixture = new SmartLampFixtureType(SmartLampFixtureId.OrlunaFixtureID);

        [I18NInformation(37840)]
        public static readonly SmartLampFixtureType OrlunaFloorWash = new SmartLampFixtureType(SmartLampFixtureId.OrlunaFloorWashID);
        #endregion

        /// <summary>
        /// The values are not contiguous: 20 has no constant, so FromID(20) finds no fixture and
        /// returns null.
        /// </summary>
        public static class SmartLampFixtureId
        {
            //NOTE: The numbers here have to match the number list in the initial database

            public const int NoneID = 0;
            public const int GTwoID = 1;
            public const int LThreeIID = 2;
            public const int LFourRID = 3;
            public const int PFourID = 4;
            public const int LightSourceID = 5;
            public const int DFourRID = 6;
            public const int TAS30ID = 7;
            public const int TAS38ID = 8;
            public const int S30ID = 9;
            public const int S38ID = 10;
            public const int A20ID = 11;
            public const int CustomPointSourceID = 12;
            public const int N3LinearID = 13;
            public const int KitKatID = 14;
            public const int HerculesSensorID = 15;
            public const int LightBarSlimID = 16;
            public const int RobinBulbID = 17;
            public const int LorikeetID = 18;
            public const int LumarisWhiteTunableID = 19;
            public const int DTwoID = 21;
            public const int OmnikeetRGBWWID = 22;
            public const int DTwoRemodelerId = 23;
            public const int CoastalSourcesOutdoorFixtureID = 24;
            public const int OrlunaFixtureID = 25;
            public const int OrlunaFloorWashID = 26;
        }

        /// <summary>
        /// Read-only after construction, so a fixture's ID cannot change once created.
        /// </summary>
        private readonly int id;

        /// <summary>
        /// Public, so an instance can be built for any ID, including one that has no static field.
        /// </summary>
        public SmartLampFixtureType(int ID)
        {
            this.id = ID;
        }

        public int ID
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Enumerates the fixture instances through TypeSafeEnum.GetValues; FromID scans this
        /// sequence on every call.
        /// </summary>
        public static IEnumerable<SmartLampFixtureType> AllEnumValues
        {
            get
            {
                return TypeSafeEnum.GetValues<SmartLampFixtureType>();
            }
        }


        /// <summary>
        /// Only OmnikeetRGBWW and LumarisWhiteTunable return true.
        /// </summary>
        public bool SupportsALaCarte
        {
            get
            {
                return
                    this == OmnikeetRGBWW ||
                    this == LumarisWhiteTunable;
            }
        }

        /// <summary>
        /// Every exception from FromName, such as one for an unknown name, is caught and turned
        /// into false with a null fixture, so nothing escapes this call.
        /// </summary>
        public static bool ParseFromName(string name, out SmartLampFixtureType fixture)
        {
            try
            {
                fixture = FromName<SmartLampFixtureType>(name);
                return true;
            }
            catch
            {
                fixture = null;
                return false;
            }
        }

        /// <summary>
        /// Unlike ParseFromName, any exception FromName raises reaches the caller.
        /// </summary>
        public static SmartLampFixtureType FromName(string name)
        {
            return TypeSafeEnum.FromName<SmartLampFixtureType>(name);
        }

        /// <summary>
        /// Linear search by ID: an ID with no instance, such as 20 or 99, returns null rather than
        /// throwing, and None is returned for 0.
        /// </summary>
        public static SmartLampFixtureType FromID(int id)
        {
            return AllEnumValues.FirstOrDefault(enumValue => enumValue.ID == id);
        }

        /// <summary>
        /// Expression-bodied, so the logger is fetched from BelridorLogging on each access rather
        /// than stored in a field.
        /// </summary>
        static ILogger<SmartLampFixtureType> Log => BelridorLogging<SmartLampFixtureType>.Log;
    }
}
