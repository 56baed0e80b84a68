/*
 * Holds two things. FixtureControllerInfo is an immutable holder pairing a model with a fixture
 * controller type, mount type and description. FixtureDimensionTypeExtensionMethods maps each
 * FixtureDimensionType to its matching type-safe enum class, returning one instance by id, all
 * values for a fixture family, or the families that use that dimension. FixtureDimension is the
 * shared base of those classes and gives each value an integer ID, a short code and the families
 * it belongs to.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture Controller to hold the ModelInfo and FixtureControllerType mapping
    /// </summary>
    public class FixtureControllerInfo
    {
        #region Variables
        /// <summary>
        /// All four fields are fixed by the constructor and exposed only through getters. Null
        /// arguments are stored as given.
        /// </summary>
        private ModelInfo fixtureControllerModelInfo;
        private FixtureControllerType fixtureControllerType;
        private FixtureControllerMountType fixtureControllerMountType;
        private string fixtureControllerDescription;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to initialize Fixture Controller.
        /// </summary>
        /// <param name="fixtureControllerModelInfo"></param>
        /// <param name="fixtureControllerType"></param>
        /// <param name="fixtureControllerMountType"></param>
        /// <param name="fixtureControllerDescription"></param>
        public FixtureControllerInfo(ModelInfo fixtureControllerModelInfo, FixtureControllerType fixtureControllerType, FixtureControllerMountType fixtureControllerMountType, string fixtureControllerDescription)
        {
            this.fixtureControllerModelInfo = fixtureControllerModelInfo;
            this.fixtureControllerType = fixtureControllerType;
            this.fixtureControllerMountType = fixtureControllerMountType;
            this.fixtureControllerDescription = fixtureControllerDescription;
        }

        #endregion

        #region Properties

        #region FixtureControllerModelInfo

        /// <summary>
        /// Get ModelInfo for Fixture Controller
        /// </summary>
        public ModelInfo FixtureControllerModelInfo
        {
            get
            {
                return this.fixtureControllerModelInfo;
            }
        }

        #endregion

        #region FixtureControllerType

        /// <summary>
        /// Get fixture controller type for Fixture Controller
        /// </summary>
        public FixtureControllerType FixtureControllerType
        {
            get
            {
                return this.fixtureControllerType;
            }
        }

        #endregion

        #region FixtureControllerMountType

        /// <summary>
        /// Get fixture controller mount type for Fixture Controller
        /// </summary>
        public FixtureControllerMountType FixtureControllerMountType
        {
            get
            {
                return this.fixtureControllerMountType;
            }
        }

        #endregion

        #region FixtureControllerDescription

        /// <summary>
        /// Get description for Fixture Controller mapping with Model Info and Fixture Controller Type
        /// </summary>
        public string FixtureControllerDescription
        {
            get
            {
                return this.fixtureControllerDescription;
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Fixture Dimension Type Extension Methods
    /// </summary>
    public static class FixtureDimensionTypeExtensionMethods
    {
        /// <summary>
        /// Get given dimension instance.
        /// </summary>
        /// <param name="fixtureDimensionType">fixtureDimensionType</param>
        /// <param name="id">id</param>
        public static FixtureDimension GetFixtureDimensionTypeInstance(this FixtureDimensionType fixtureDimensionType, Int32 id)
        {
            // Each dimension delegates to its own class's FromID. Color, Region, LoadType and
            // Shield have no case here and return null, as does an unmatched id for FixtureFamily;
            // for example, FixtureFamily.FromID(99) gives null.
            switch (fixtureDimensionType)
            {
                case FixtureDimensionType.Controls:
                    return FixtureDefaultControls.FromID(id);
                case FixtureDimensionType.Family:
                    return FixtureFamily.FromID(id);
                case FixtureDimensionType.FixtureType:
                    return FixtureType.FromID(id);
                case FixtureDimensionType.LampQuantity:
                    return FixtureLamps.FromID(id);
                case FixtureDimensionType.LampType:
                    return FixtureLampType.FromID(id);
                case FixtureDimensionType.Lens:
                    return FixtureLens.FromID(id);
                case FixtureDimensionType.MountingType:
                    return FixtureMountingType.FromID(id);
                case FixtureDimensionType.Options:
                    return FixtureOptions.FromID(id);
                case FixtureDimensionType.Size:
                    return FixtureSize.FromID(id);
                case FixtureDimensionType.Wattage:
                    return FixtureWattageType.FromID(id);
                case FixtureDimensionType.LumenOutput:
                    return LumenOutputType.FromID(id);
                case FixtureDimensionType.ColorTemperature:
                    return ColorTemperatureType.FromID(id);
            }

            return null;
        }

        /// <summary>
        /// Get given dimension values.
        /// </summary>
        /// <param name="fixtureDimensionType">fixtureDimensionType</param>
        /// <param name="family">family</param>
        public static FixtureDimension[] GetFixtureDimensionValues(this FixtureDimensionType fixtureDimensionType, FixtureFamily family)
        {
            // Family has no case here, so asking Family for its values returns null rather than
            // FixtureFamily.Values. Color, Region, LoadType and Shield are handled here even
            // though GetFixtureDimensionTypeInstance lacks them.
            switch (fixtureDimensionType)
            {
                case FixtureDimensionType.Controls:
                    return FixtureDefaultControls.GetValues(family);
                case FixtureDimensionType.FixtureType:
                    return FixtureType.GetValues(family);
                case FixtureDimensionType.LampQuantity:
                    return FixtureLamps.GetValues(family);
                case FixtureDimensionType.LampType:
                    return FixtureLampType.GetValues(family);
                case FixtureDimensionType.Lens:
                    return FixtureLens.GetValues(family);
                case FixtureDimensionType.MountingType:
                    return FixtureMountingType.GetValues(family);
                case FixtureDimensionType.Options:
                    return FixtureOptions.GetValues(family);
                case FixtureDimensionType.Size:
                    return FixtureSize.GetValues(family);
                case FixtureDimensionType.Wattage:
                    return FixtureWattageType.GetValues(family);
                case FixtureDimensionType.LumenOutput:
                    return LumenOutputType.GetValues(family);
                case FixtureDimensionType.ColorTemperature:
                    return ColorTemperatureType.GetValues(family);
                case FixtureDimensionType.Color:
                    return FixtureColorType.GetValues(family);
                case FixtureDimensionType.Region:
                    return FixtureRegionType.GetValues(family);
                case FixtureDimensionType.LoadType:
                    return FixtureLoadType.GetValues(family);
                case FixtureDimensionType.Shield:
                    return FixtureShieldType.GetValues(family);
            }

            return null;
        }

        /// <summary>
        /// Returns the list of Fixture Family which uses the given dimensionType.
        /// </summary>
        /// <param name="fixtureDimensionType">FixtureDimensionType</param>
        public static System.Collections.Generic.List<FixtureFamily> GetFamily(this FixtureDimensionType fixtureDimensionType)
        {
            // Always returns a list holding exactly one family, never an empty list.
            System.Collections.Generic.List<FixtureFamily> retList = new System.Collections.Generic.List<FixtureFamily>();
            switch (fixtureDimensionType)
            {
                case FixtureDimensionType.FixtureType:
                case FixtureDimensionType.Size:
                case FixtureDimensionType.LampType:
                case FixtureDimensionType.Wattage:
                case FixtureDimensionType.Lens:
                case FixtureDimensionType.LampQuantity:
                case FixtureDimensionType.MountingType:
                case FixtureDimensionType.Controls:
                case FixtureDimensionType.Options:
                case FixtureDimensionType.Color:
                case FixtureDimensionType.Region:
                    // Eleven dimensions map to Stairwell; for example, Wattage gives [Stairwell].
                    retList.Add(FixtureFamily.Stairwell);
                    break;
                case FixtureDimensionType.LumenOutput:
                case FixtureDimensionType.ColorTemperature:
                    // LumenOutput and ColorTemperature map to Cree.
                    retList.Add(FixtureFamily.Cree);
                    break;
                default:
                    // Family, LoadType, Shield and any other dimension not listed above give
                    // [None].
                    retList.Add(FixtureFamily.None);
                    break;
            }

            return retList;
        }
    }

    /// <summary>
    /// Class to implement Typesafeenum class for UI binding purpose.
    /// </summary>
    public abstract class FixtureDimension : Belridor.Gulliver.Infrastructure.Utilities.TypeSafeEnum
    {
        /// <summary>
        /// Each concrete dimension class reports which FixtureDimensionType it belongs to, which
        /// ties a value back to the switches above.
        /// </summary>
        public abstract FixtureDimensionType GetDimensionType();

        /// <summary>
        /// Constructor to create FixtureDimension based on given id and Code.
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="code">code</param>
        protected FixtureDimension(Int32 id, string code)
        {
            // This constructor leaves DimensionFamily null unless a subclass overrides the
            // property, as FixtureFamily does.
            ID = id;
            Code = code;
        }

        protected FixtureDimension(Int32 id, string code, params FixtureFamily[] families)
        {
            ID = id;
            Code = code;
            // params lets callers list any number of families. Passing none stores an empty array,
            // not null.
            this.DimensionFamily = families;
        }

        #region Properties

        /// <summary>
        /// ID
        /// </summary>
        public Int32 ID { get; private set; }

        /// <summary>
        /// Code
        /// </summary>
        public string Code { get; private set; }
        
        /// <summary>
        /// Virtual so that FixtureFamily can return itself instead. The private setter is reached
        /// only through the params constructor.
        /// </summary>
        public virtual FixtureFamily[] DimensionFamily { get; private set; }
        
        #endregion
    }
}
