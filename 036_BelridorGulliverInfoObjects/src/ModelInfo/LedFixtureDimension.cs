/*
 * Maps each fixture option dimension to its concrete value type and caches the value lists. The
 * extension methods turn a LedFixtureDimensionType into one value by ID, or into all of its
 * values, and pass availableVoltages only to the control-method and voltage lists.
 * LedFixtureDimensionDefinition keeps one static instance per dimension, which builds its values
 * on the first request and keeps them until ClearValues empties the cache. LedFixtureDimension is
 * the shared base of every value type and carries the ID and code.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Switch tables from a dimension type to its concrete value type. A new dimension needs a case
    /// in both methods, or it falls through to null.
    /// </summary>
    public static class LedFixtureDimensionTypeExtensionMethods
    {
        /// <summary>
        /// Resolves an ID through the FromID of the matching type. Dimension types that are not
        /// listed return null.
        /// </summary>
        public static LedFixtureDimension GetLedFixtureDimensionTypeInstance(this LedFixtureDimensionType ledFixtureDimensionType, int id)
        {
            switch (ledFixtureDimensionType)
            {
                case LedFixtureDimensionType.Family:
                    return LedFixtureFamilyType.FromID(id);
                case LedFixtureDimensionType.Series:
                    return LedFixtureSeriesType.FromID(id);
                case LedFixtureDimensionType.Flange:
                    return LedFixtureFlangeType.FromID(id);
                case LedFixtureDimensionType.Size:
                    return LedFixtureSizeType.FromID(id);
                case LedFixtureDimensionType.Aperture:
                    return LedFixtureApertureType.FromID(id);
                case LedFixtureDimensionType.Housing:
                    return LedFixtureHousingType.FromID(id);
                case LedFixtureDimensionType.ColorTemp:
                    return LedFixtureColorTempType.FromID(id);
                case LedFixtureDimensionType.Beam:
                    return LedFixtureBeamType.FromID(id);
                case LedFixtureDimensionType.ControlMethod:
                    return LedFixtureControlMethodType.FromID(id);
                case LedFixtureDimensionType.HangingOptions:
                    return LedFixtureHangingOptionType.FromID(id);
                case LedFixtureDimensionType.CeilingThickness:
                    return LedFixtureCeilingThicknessType.FromID(id);
                case LedFixtureDimensionType.Color:
                    return LedFixtureColorType.FromID(id);
                case LedFixtureDimensionType.Lens:
                    return LedFixtureLensType.FromID(id);
                case LedFixtureDimensionType.Options:
                    return LedFixtureOptionType.FromID(id);
                case LedFixtureDimensionType.Voltage:
                    return LedFixtureVoltageType.FromID(id);
                case LedFixtureDimensionType.LampWattage:
                    return LedFixtureLampWattageType.FromID(id);
                case LedFixtureDimensionType.TrimOptions:
                    return LedFixtureTrimOptionType.FromID(id);
                case LedFixtureDimensionType.TrimStyle:
                    return LedFixtureTrimStyleType.FromID(id);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns every value of the dimension. Only control methods and voltages receive
        /// availableVoltages.
        /// </summary>
        public static LedFixtureDimension[] GetLedFixtureDimensionTypeValues(this LedFixtureDimensionType ledFixtureDimensionType, List<VoltageTypes> availableVoltages)
        {
            switch (ledFixtureDimensionType)
            {
                case LedFixtureDimensionType.Family:
                    return LedFixtureFamilyType.Values;
                case LedFixtureDimensionType.Series:
                    return LedFixtureSeriesType.Values;
                case LedFixtureDimensionType.Flange:
                    return LedFixtureFlangeType.Values;
                case LedFixtureDimensionType.Size:
                    return LedFixtureSizeType.Values;
                case LedFixtureDimensionType.Aperture:
                    return LedFixtureApertureType.Values;
                case LedFixtureDimensionType.Housing:
                    return LedFixtureHousingType.Values;
                case LedFixtureDimensionType.ColorTemp:
                    return LedFixtureColorTempType.Values;
                case LedFixtureDimensionType.Beam:
                    return LedFixtureBeamType.Values;
                case LedFixtureDimensionType.ControlMethod:
                    // Takes availableVoltages, so the result can depend on it; the other cases
                    // read a Values property that takes no input.
                    return LedFixtureControlMethodType.Values(availableVoltages);
                case LedFixtureDimensionType.HangingOptions:
                    return LedFixtureHangingOptionType.Values;
                case LedFixtureDimensionType.CeilingThickness:
                    return LedFixtureCeilingThicknessType.Values;
                case LedFixtureDimensionType.Color:
                    return LedFixtureColorType.Values;
                case LedFixtureDimensionType.Lens:
                    return LedFixtureLensType.Values;
                case LedFixtureDimensionType.Options:
                    return LedFixtureOptionType.Values;
                case LedFixtureDimensionType.Voltage:
                    return LedFixtureVoltageType.Values(availableVoltages);
                case LedFixtureDimensionType.LampWattage:
                    return LedFixtureLampWattageType.Values;
                case LedFixtureDimensionType.TrimOptions:
                    return LedFixtureTrimOptionType.Values;
                case LedFixtureDimensionType.TrimStyle:
                    return LedFixtureTrimStyleType.Values;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// One shared instance per dimension, holding a list of its values that is built on first
    /// request.
    /// </summary>
    public class LedFixtureDimensionDefinition
    {
        /// <summary>
        /// The cached values; an empty list means the cache has not been built.
        /// </summary>
        private List<LedFixtureDimension> values;

        /// <summary>
        /// Private, so the static instances below are the only ones.
        /// </summary>
        private LedFixtureDimensionDefinition(LedFixtureDimensionType ledFixtureDimensionType)
        {
            this.LedFixtureDimensionType = ledFixtureDimensionType;
            values = new List<LedFixtureDimension>();
        }

        #region --Public Static Fields--
        public static readonly LedFixtureDimensionDefinition Family = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Family);
        public static readonly LedFixtureDimensionDefinition Series = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Series);
        public static readonly LedFixtureDimensionDefinition Flange = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Flange);
        public static readonly LedFixtureDimensionDefinition Size = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Size);
        public static readonly LedFixtureDimensionDefinition Aperture = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Aperture);
        public static readonly LedFixtureDimensionDefinition Housing = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Housing);
        public static readonly LedFixtureDimensionDefinition ColorTemp = new LedFixtureDimensionDefinition(LedFixtureDimensionType.ColorTemp);
        public static readonly LedFixtureDimensionDefinition Beam = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Beam);
        public static readonly LedFixtureDimensionDefinition ControlMethod = new LedFixtureDimensionDefinition(LedFixtureDimensionType.ControlMethod);
        public static readonly LedFixtureDimensionDefinition HangingOptions = new LedFixtureDimensionDefinition(LedFixtureDimensionType.HangingOptions);
        public static readonly LedFixtureDimensionDefinition CeilingThickness = new LedFixtureDimensionDefinition(LedFixtureDimensionType.CeilingThickness);
        public static readonly LedFixtureDimensionDefinition Color = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Color);
        public static readonly LedFixtureDimensionDefinition Lens = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Lens);
        public static readonly LedFixtureDimensionDefinition Options = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Options);
        /// <summary>
        /// Named Wattage, but bound to the LampWattage dimension type.
        /// </summary>
        public static readonly LedFixtureDimensionDefinition Wattage = new LedFixtureDimensionDefinition(LedFixtureDimensionType.LampWattage);
        public static readonly LedFixtureDimensionDefinition Voltage = new LedFixtureDimensionDefinition(LedFixtureDimensionType.Voltage);
        public static readonly LedFixtureDimensionDefinition TrimOptions = new LedFixtureDimensionDefinition(LedFixtureDimensionType.TrimOptions);
        public static readonly LedFixtureDimensionDefinition TrimStyle = new LedFixtureDimensionDefinition(LedFixtureDimensionType.TrimStyle);
        #endregion


        /// <summary>
        /// Set only by the constructor; it decides which dimension GetLedFixtureDimensionTypeValues
        /// lists.
        /// </summary>
        public LedFixtureDimensionType LedFixtureDimensionType { get; private set; }

        /// <summary>
        /// Only the call that fills the cache reads availableVoltages. Later calls with different
        /// voltages get the earlier result until ClearValues runs. A dimension with no values stays
        /// empty, so it is rebuilt on every call. Every static instance uses a type that
        /// GetLedFixtureDimensionTypeValues handles, so the null default is not reached from here.
        /// </summary>
        public IEnumerable<LedFixtureDimension> Values(List<VoltageTypes> availableVoltages)
        {
            if (values.Count == 0)
            {
                values = this.LedFixtureDimensionType.GetLedFixtureDimensionTypeValues(availableVoltages).ToList();
            }
            // Returns the cached list itself, not a copy.
            return values;
        }
        
        /// <summary>
        /// Empties the list in place, so a list already returned by Values becomes empty as well.
        /// The next call to Values builds a new list from the voltages given at that time.
        /// </summary>
        public void ClearValues()
        {
            values.Clear(); 
        }
    }

    /// <summary>
    /// Base of every option value; each subclass fixes which dimension it belongs to.
    /// </summary>
    public abstract class LedFixtureDimension : TypeSafeEnum
    {
        /// <summary>
        /// Callers such as ControlMethodInfo check this before they cast a value to its concrete
        /// type.
        /// </summary>
        public abstract LedFixtureDimensionType GetDimensionType();

        /// <summary>
        /// The ID and code are set only here and have private setters, so a value does not change
        /// after it is built.
        /// </summary>
        protected LedFixtureDimension(int id, string code)
        {
            this.ID = id;
            this.Code = code;
        }

        #region --Public Properties--
        public int ID { get; private set; }
        public string Code { get; private set; }

        #endregion

        #region --Public Methods--
        /// <summary>
        /// The base accepts every fixture; subclasses may override this to limit which fixtures the
        /// value fits.
        /// </summary>
        public virtual bool Matches(ILedFixture ledFixture)
        {
            return true;
        }

        #endregion
    }
}
