/*
 * Defines four catalogs of fixture ordering choices: accessory options, colour finish, region and
 * load type. Each is a FixtureDimension subclass with a private constructor, so the static fields
 * declared in the class are its only instances. Every class has the same lookups. Values lists all
 * instances, GetValues(family) keeps those whose family list includes the given family, and
 * FromCode and FromID search Values for exactly one match. GetDimensionType tells code that holds
 * a base FixtureDimension which of the four catalogs a value belongs to.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

using System.Collections.Immutable;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Each static field passes its ID, its code and the fixture families it applies to; the class
    /// has no other source of instances.
    /// </summary>
    [I18NNameAttribute(17343)]
    public class FixtureOptions : FixtureDimension
    {
        private FixtureOptions(int id, string code, params FixtureFamily[] fixtureFamilies)
            : base(id, code, fixtureFamilies)
        {
        }

        /// <summary>
        /// ToArray builds a new array on every read, so a caller can change it without affecting
        /// later reads, and FromCode and FromID rebuild it on every lookup.
        /// </summary>
        public static FixtureOptions[] Values
        {
            get
            {
                return TypeSafeEnum.GetValues<FixtureOptions>().ToArray();
            }
        }

        /// <summary>
        /// An instance declared with no families, such as SatinAluminiumReflector, never appears
        /// here, although FromCode and FromID still find it. Example: GetValues(FixtureFamily.Cree)
        /// returns only None.
        /// </summary>
        public static FixtureOptions[] GetValues(FixtureFamily family)
        {
            return TypeSafeEnum.GetValues<FixtureOptions>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// The comparison is exact, case-sensitive string equality. A null or unknown code returns
        /// null, and SingleOrDefault throws InvalidOperationException if two instances share a
        /// code.
        /// </summary>
        public static FixtureOptions FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This matches the declared ID, not the position in Values, and an unmatched ID returns
        /// null.
        /// </summary>
        public static FixtureOptions FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.Options;
        }

        [I18NInformationAttribute(192)]
        public static FixtureOptions None = new FixtureOptions(1, "XX",FixtureFamily.Stairwell,FixtureFamily.Cree, FixtureFamily.LinearRecessed,FixtureFamily.VideoTeleconference);

        [I18NInformationAttribute(1249)]
        public static FixtureOptions Emergency = new FixtureOptions(2, "EX",FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        [I18NInformationAttribute(21398)]
        public static FixtureOptions SatinAluminiumReflector = new FixtureOptions(3, "SA");
        
        /// <summary>
        /// The four driver options from here down share the same five families, and no other option
        /// lists them, so GetValues for TRI, SLI, LPEC, ASC or LPASC returns exactly these four.
        /// </summary>
        [I18NInformationAttribute(29735)]
        public static FixtureOptions Driver0_10 = new FixtureOptions(4, "0-10Driver", FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
        
        [I18NInformationAttribute(29736)]
        public static FixtureOptions L3D = new FixtureOptions(5, "L3D", FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
        
        [I18NInformationAttribute(29737)]
        public static FixtureOptions LDE1 = new FixtureOptions(6, "LDE1", FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
        
        [I18NInformationAttribute(29738)]
        public static FixtureOptions LDE5 = new FixtureOptions(7, "LDE5", FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
    }

    /// <summary>
    /// This follows the same lookup pattern as FixtureOptions. Because MatteWhite is the only
    /// instance, GetValues returns an empty array for any family except Stairwell, LinearRecessed
    /// and VideoTeleconference.
    /// </summary>
    [I18NNameAttribute(11904)]
    public class FixtureColorType : FixtureDimension
    {
        private FixtureColorType(int id, string code, params FixtureFamily[] fixtureFamilies)
            : base(id, code, fixtureFamilies)
        {
        }

        public static FixtureColorType[] Values
        {
            get
            {
                return TypeSafeEnum.GetValues<FixtureColorType>().ToArray();
            }
        }

        public static FixtureColorType[] GetValues(FixtureFamily family)
        {
            return TypeSafeEnum.GetValues<FixtureColorType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        public static FixtureColorType FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static FixtureColorType FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.Color;
        }

        [I18NInformationAttribute(17907)]
        public static FixtureColorType MatteWhite = new FixtureColorType(1, "WH",FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);
    }

    /// <summary>
    /// NorthAmerica is the only region, so FromCode("U") returns it and any other code returns
    /// null.
    /// </summary>
    [I18NNameAttribute(435)]
    public class FixtureRegionType : FixtureDimension
    {
        private FixtureRegionType(int id, string code, params FixtureFamily[] fixtureFamilies)
            : base(id, code, fixtureFamilies)
        {
        }

        public static FixtureRegionType[] Values
        {
            get
            {
                return TypeSafeEnum.GetValues<FixtureRegionType>().ToArray();
            }
        }

        public static FixtureRegionType[] GetValues(FixtureFamily family)
        {
            return TypeSafeEnum.GetValues<FixtureRegionType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        public static FixtureRegionType FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static FixtureRegionType FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.Region;
        }

        [I18NInformationAttribute(17907)]
        public static FixtureRegionType NorthAmerica = new FixtureRegionType(1, "U",FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);
    }

    /// <summary>
    /// Load-type IDs are sparse (2, 27, 112, 113, 116), so FromID(3) returns null and does not step
    /// to a neighbouring value.
    /// </summary>
    [I18NNameAttribute(137)]
    public class FixtureLoadType : FixtureDimension
    {
        private FixtureLoadType(int id, string code, params FixtureFamily[] fixtureFamilies)
            : base(id, code,fixtureFamilies)
        {
        }

        public static FixtureLoadType[] Values
        {
            get
            {
                return TypeSafeEnum.GetValues<FixtureLoadType>().ToArray();
            }
        }

        /// <summary>
        /// Example: GetValues(FixtureFamily.LinearRecessed) returns Flourescent3Wire, LEDEcosystem,
        /// LED3Wire and FlourescentEcosystem, but not LEDZeroToTenVolt.
        /// </summary>
        public static FixtureLoadType[] GetValues(FixtureFamily family)
        {
            return TypeSafeEnum.GetValues<FixtureLoadType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        public static FixtureLoadType FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static FixtureLoadType FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.LoadType;
        }

        [I18NInformationAttribute(19033)]
        public static FixtureLoadType Flourescent3Wire = new FixtureLoadType(2, "FL3Wire",FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// LEDEcosystem is the only load type listed for Cree, and the only one shared by Cree and
        /// the TRI, SLI, LPEC, ASC and LPASC families.
        /// </summary>
        [I18NInformationAttribute(13696)]
        public static FixtureLoadType LEDEcosystem = new FixtureLoadType(116, "LEDEco",FixtureFamily.Cree, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference,FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
        
        [I18NInformationAttribute(19040)]
        public static FixtureLoadType LED3Wire = new FixtureLoadType(113, "LED3Wire",FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);
        
        [I18NInformationAttribute(170)]
        public static FixtureLoadType FlourescentEcosystem = new FixtureLoadType(27, "FLEco", FixtureFamily.LinearRecessed);
        
        [I18NInformationAttribute(19039)]
        public static FixtureLoadType LEDZeroToTenVolt = new FixtureLoadType(112, "LEDZeroToTenVolt", FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
    }
}
