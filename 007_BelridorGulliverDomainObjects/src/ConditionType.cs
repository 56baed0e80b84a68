/*
 * Defines the fixed set of condition kinds as TypeSafeEnum instances. Each one carries a
 * localization id, and some carry the product types or the feature flag they belong to. A static
 * dictionary ties each kind to the singleton generator that lists its objects. A ConditionType is
 * also the root node of the selection tree: GetItems and GetNextLevelItems call that generator
 * with the type itself as the item, which the generators treat as "nothing selected yet".
 * GetLeafConditionObjectWrapper walks first children down to the deepest level. HasItems and
 * CanApplyAndWithSameCondition hold per-kind rules for building the tree and for combining
 * conditions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// this class represent the type of a particular condition.
    /// </summary>
    public class ConditionType: TypeSafeEnum, IConditionObjectWrapper, ILazyDataSource
    {
        #region Initialization of condition generators

        /// <summary>
        /// the generator associated with the Variable condition type
        /// </summary>
        [I18NInformation(13277)]
        public static ConditionType Variable = new ConditionType();
        /// <summary>
        /// the generator associated with the Time Period condition type
        /// </summary>
        [I18NInformation(20439)]
        public static ConditionType TimePeriod = new ConditionType();
        /// <summary>
        /// the generator associated with the Occupancy condition type
        /// </summary>
        [I18NInformation(13520)]
        public static ConditionType Occupancy = new ConditionType();
        /// <summary>
        /// the generator associated with the Contact Closure Input condition type
        /// </summary>
        [I18NInformation(20440)]
        public static ConditionType CCI = new ConditionType();
        /// <summary>
        /// the generator associated with the Contact Closure Output condition type
        /// </summary>
        [I18NInformation(20441)]
        public static ConditionType CCO = new ConditionType();
        /// <summary>
        /// the generator associated with the LED State condition type
        /// </summary>
        [I18NInformation(20442)]
        public static ConditionType LedState = new ConditionType();
        /// <summary>
        /// the generator associated with the Lighting Area Zone condition Type
        /// </summary>
        [I18NInformation(20443)]
        public static ConditionType LightingArea = new ConditionType();
        /// <summary>
        /// the generator associated with the Lighting Zone condition Type
        /// </summary>
        [I18NInformation(20444)]
        public static ConditionType LightingZone = new ConditionType();
        /// <summary>
        /// the generator associated with the Shade Group condition Type
        /// </summary>
        [I18NInformation(3631)]
        public static ConditionType ShadeGroup = new ConditionType();
        /// <summary>
        /// the generator associated with the TimeClock condition Type
        /// </summary>
        [I18NInformation(6252)]
        public static ConditionType TimeClock = new ConditionType();
        /// <summary>
        /// the generator associated with the Sequence condition Type
        /// </summary>
        [I18NInformation(20436)]
        public static ConditionType Sequences = new ConditionType();
        /// <summary>
        /// the generator associated with the DMX condition Type
        /// </summary>
        [I18NInformation(20435)]
        public static ConditionType DMX = new ConditionType();
        /// <summary>
        /// the generator associated with the Fan condition Type
        /// </summary>
        [I18NInformation(20434)]
        public static ConditionType Fan = new ConditionType();
        /// <summary>
        /// the generator associated with the Motor condition Type
        /// </summary>
        [I18NInformation(20433)]
        public static ConditionType Motor = new ConditionType();
        /// <summary>
        /// the generator associated with the HVAC condition Type
        /// </summary>
        [I18NInformation(20432)]
        public static ConditionType HVAC = new ConditionType();

        /// <summary>
        /// the generator associated with the Green Mode condition type
        /// </summary>
        [I18NInformation(14259)]
        [System.Obsolete("Green Mode is no longer supported.")]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRa2Main, ProductType.QsWiredSystem })]
        public static ConditionType GreenMode = new ConditionType();
        /// <summary>
        /// the generator associated with the Vacation Mode condition type
        /// </summary>
        [I18NInformation(17186)]
        [ValidProductTypes (ProductTypes = new ProductType[] { ProductType.RadioRa2Main, ProductType.QsWiredSystem })]
        public static ConditionType VacationMode = new ConditionType();
        /// <summary>
        /// the generator associated with the Security Mode condition type
        /// </summary>
        [I18NInformation(21210)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRa2Main, ProductType.QsWiredSystem })]
        public static ConditionType SecurityMode = new ConditionType();
        /// <summary>
        /// the generator associated with the Devices condition type
        /// </summary>
        [I18NInformation(4273)]
        public static ConditionType Devices = new ConditionType();
        /// <summary>
        /// the generator associated with the Partition Wall condition type
        /// </summary>
        [I18NInformation(1638)]
        public static ConditionType PartitionWall = new ConditionType();
        /// <summary>
        /// the generator associated with the  Shadow Sensor  type
        /// </summary>
        [I18NInformation(25077)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRa2Main, ProductType.QsWiredSystem })]
        public static ConditionType ShadowSensors = new ConditionType();
        /// <summary>
        /// the generator associated with the Temperature Sensors condition type
        /// </summary>
        [I18NInformation(16298)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRa2Main, ProductType.QsWiredSystem })]
        public static ConditionType TemperatureSensors = new ConditionType();
        /// <summary>
        /// the generator associated with the Receptacle condition type
        /// </summary>
        [I18NInformation(25667)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.HomeworksQSProcessor,ProductType.HomeworksQSProcessorMedia, ProductType.HomeworksQSProcessorEssentialOnly})]
        public static ConditionType Receptacles = new ConditionType();
        /// <summary>
        /// the generator associated with room properties condition Type
        /// </summary>
        [I18NInformation(36508)]
        [FeatureFlagTypeAttribute(FeatureFlagType.HConnectRPS)]
        public static ConditionType RoomProperties = new ConditionType();

        #endregion

        #region Mapping between the ConditionType and ConditionGenerator

        /// <summary>
        /// the mapping between the ConditionType and the ConditionGenerator to be used to get the children for the condition type
        /// </summary>
        public static Dictionary<ConditionType, IConditionGenerator> ConditionTypeToGeneratorMap =
             new Dictionary<ConditionType, IConditionGenerator>()
        {
            { Variable, VariableConditionGenerator.Instance},
            { TimePeriod, TimePeriodGenerator.Instance},
            { Occupancy, OccupancyConditionGenerator.Instance},
            { CCI, ContactClosureInputGenerator.Instance},
            { CCO, ContactClosureOutputGenerator.Instance},
            { LedState, LedStateConditionGenerator.Instance},
            { LightingArea, LightingAreaConditionGenerator.Instance},
            { LightingZone, LightingZoneConditionGenerator.Instance},
            { ShadeGroup, ShadeGroupConditionGenerator.Instance},
            { TimeClock, TimeClockConditionGenerator.Instance},
            { Sequences, SequenceConditionGenerator.Instance},
            { DMX, DMXConditionGenerator.Instance},
            { Fan, FanConditionGenerator.Instance},
            { Motor, MotorConditionGenerator.Instance},
            { HVAC, HVACConditionGenerator.Instance},
            { VacationMode, VacationModeGenerator.Instance},
            { SecurityMode, SecurityModeConditionGenerator.Instance},
            { Devices, DeviceConditionGenerator.Instance},
            { PartitionWall, PartitionWallConditionGenerator.Instance},
            { TemperatureSensors, TempratureSensorConditionGenerator.Instance},
            { ShadowSensors, ShadowSensorConditionGenerator.Instance},
            { Receptacles, ReceptacleConditionGenerator.Instance},
            { RoomProperties, RoomPropertiesConditionGenerator.Instance}

        };

        #endregion

        /// <summary>
        /// returns a list of all condition types supported by the project / product type
        /// </summary>
        /// <returns>a list of condition types (instances)</returns>
        public static List<ConditionType> GetAllConditions()
        {
            // The values come from the TypeSafeEnum helper for the current product. ToList copies
            // them into a new list, so callers may change it without affecting later calls.
            return GetValuesForCurrentProduct<ConditionType>().ToList();
        }

        /// <summary>
        /// Get the list of children for the current condition object wrapper
        /// </summary>
        /// <returns></returns>
        public List<IConditionObjectWrapper> GetItems()
        {
            // The type itself is passed as the item, so generators return the top-level objects
            // for this kind; for example, the device generator returns devices only when the item
            // is a ConditionType. GreenMode has no map entry, so calling this on it throws
            // KeyNotFoundException.
            return ConditionTypeToGeneratorMap [this].Generate (this).OfType<IConditionObjectWrapper> ().ToList ();
        }

        /// <summary>
        /// value of the enum
        /// </summary>
        public int EnumValue
        {
            // The ordinal is kept by the TypeSafeEnum base; FromOrdinal reverses it.
            get { return ordinal; }
        }

        /// <summary>
        /// gets the condition type based on the ordinal value
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public static ConditionType FromOrdinal(int ordinal)
        {
            // Delegates to the generic TypeSafeEnum lookup for this class.
            return FromOrdinal<ConditionType>(ordinal);
        }

        /// <summary>
        /// gets the leaf condition object wrapper - which is the first child of the wrapper
        /// </summary>
        /// <param name="conditionObjectWrapper">the parent conditionobjectwrapper</param>
        /// <returns>the leaf condition object wrapper</returns>
        internal static ConditionObjectWrapper GetLeafConditionObjectWrapper(ConditionObjectWrapper conditionObjectWrapper)
        {
            // Cast throws InvalidCastException if a generator returns an IConditionObjectWrapper
            // that is not a ConditionObjectWrapper. The array is materialized once so Count and
            // the indexer do not run the generator again.
            IList<ConditionObjectWrapper> ret = conditionObjectWrapper.GetItems().Cast<ConditionObjectWrapper>().ToArray();
            if (ret.Count > 0)
            {
                // Recursion always follows the first child. For example, if a wrapper has children
                // A and B, and A has child C with no children, the result is C. Depth equals the
                // depth of the tree.
                conditionObjectWrapper = GetLeafConditionObjectWrapper(ret[0]);
            }
            // A wrapper with no children is its own leaf.
            return conditionObjectWrapper;
        }

        /// <summary>
        /// Lets a lazily loading tree fetch this node's children on demand; it returns the same
        /// list as GetItems, typed as IList.
        /// </summary>
        public IList GetNextLevelItems()
        {
            return GetItems();
        }

        public bool HasItems
        {
            get {
                // Vacation and security mode are treated as leaves with nothing below them. Every
                // other kind reports children even when its generator would return an empty list.
                if (this == VacationMode || this == SecurityMode) {
                    return false;
                }
                return true;
            }
        }

        public bool CanApplyAndWithSameCondition()
        {
            bool ret = false;

            // Only HVAC, CCI and LED state conditions can be combined with AND with another
            // condition of the same kind; every other kind returns false.
            if((this == HVAC) || (this == CCI) || (this == LedState))
            {
                ret = true;
            }

            return ret;
        }
    }
}
