/*
 * Builds two lookup tables once, when the class is first used, and answers queries against them.
 * The first maps a pair of condition type and object type to the runtime properties a condition on
 * that object may check. The second maps a pair of condition type and runtime property to the
 * allowed comparison operators, each with a display label. The operator table has no object type
 * in its key, so the properties returned for (HVAC, HVAC) and for (HVAC, HVACZone) lead to the
 * same operator entries. Two small structs serve as dictionary keys with value equality over both
 * fields. The Add methods let other code add entries at run time but never replace an existing
 * one.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// All state is static and shared by every caller in the process. Nothing in this class removes
    /// or resets an entry once it has been added.
    /// </summary>
    public static class ConditionInfo
    {
        /// <summary>
        /// Key of the property table. Its fields are private and have no accessors, so a value can
        /// be built and compared but not read back. Equality and hashing over both fields let two
        /// separately built keys with the same pair find the same dictionary entry.
        /// </summary>
        public struct ConditionAndObjectType
        {
            private ConditionType conditionType;
            private ObjectType objectType;

            public ConditionAndObjectType(ConditionType conditionType, ObjectType objectType)
            {
                this.conditionType = conditionType;
                this.objectType = objectType;
            }

            /// <summary>
            /// Value equality: true only when obj is a boxed ConditionAndObjectType and both fields
            /// match through their own Equals. Null or any other type, including the sibling key
            /// struct, yields false. Dictionary lookups depend on this method together with
            /// GetHashCode, so the two must stay consistent if a field is ever added.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool isEqual = false;
                // GetType on a boxed struct returns its exact type. This check is what guarantees
                // that the unboxing cast below succeeds.
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }

                // The cast unboxes a copy of obj, and it cannot fail once the type check above has
                // passed.
                ConditionAndObjectType condTypeAnd = (ConditionAndObjectType)obj;
                if (conditionType.Equals(condTypeAnd.conditionType) && objectType.Equals(condTypeAnd.objectType))
                {
                    isEqual = true;
                }

                return isEqual;
            }

            /// <summary>
            /// Combines the two hash codes with XOR. XOR is symmetric and cancels equal inputs, so
            /// distinct pairs can share a hash. That only costs extra Equals calls inside the
            /// dictionary and never produces a wrong match, because Equals decides. Equal keys
            /// always hash alike, since both sides hash the same two fields.
            /// </summary>
            public override int GetHashCode()
            {
                return conditionType.GetHashCode() ^ objectType.GetHashCode();
            }
        }

        /// <summary>
        /// Key of the operator table. It pairs a condition type with a runtime property but not
        /// with an object type, so every object type registered under one condition type shares the
        /// same operator entry for a given property. Equality and hashing follow the same scheme as
        /// ConditionAndObjectType.
        /// </summary>
        public struct ConditionTypeAndRuntimeProperty
        {
            private ConditionType conditionType;
            private RuntimePropertyNumberEnum runtimeProperty;

            public ConditionTypeAndRuntimeProperty(ConditionType conditionType, RuntimePropertyNumberEnum runtimeProperty)
            {
                this.conditionType = conditionType;
                this.runtimeProperty = runtimeProperty;
            }

            /// <summary>
            /// Same rule as the other key: the exact type must match first, then both fields are
            /// compared. Null or a different type gives false, including a ConditionAndObjectType.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool isEqual = false;
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }

                ConditionTypeAndRuntimeProperty condTypeAndRuntimeProp = (ConditionTypeAndRuntimeProperty)obj;
                if (conditionType.Equals(condTypeAndRuntimeProp.conditionType) && runtimeProperty.Equals(condTypeAndRuntimeProp.runtimeProperty))
                {
                    isEqual = true;
                }

                return isEqual;
            }

            /// <summary>
            /// XOR of the two hash codes. Equal keys hash alike, and any collision is settled by
            /// Equals above.
            /// </summary>
            public override int GetHashCode()
            {
                return conditionType.GetHashCode() ^ runtimeProperty.GetHashCode();
            }
        }

        /// <summary>
        /// Property table: for each (condition type, object type) pair, the list of runtime
        /// properties a condition may check. Lists are stored and handed out by reference, so the
        /// list GetRuntimeproperties returns is the same object kept here.
        /// </summary>
        private static Dictionary<ConditionAndObjectType, List<RuntimePropertyNumberEnum>> conditionPropertiesDictionary = new Dictionary<ConditionAndObjectType, List<RuntimePropertyNumberEnum>>();

        /// <summary>
        /// Operator table: for each (condition type, runtime property) pair, an inner dictionary
        /// from each allowed operator to its display label. Because the operator is the inner key,
        /// each operator can appear at most once per entry.
        /// </summary>
        private static Dictionary<ConditionTypeAndRuntimeProperty, Dictionary<EvaluationOperator, string>> conditionOperatorsDictionary = new Dictionary<ConditionTypeAndRuntimeProperty, Dictionary<EvaluationOperator, string>>();
        /// <summary>
        /// Runs once, before the first use of any member, and only after the field initializers
        /// above have created the empty dictionaries the fill methods write into. If either fill
        /// throws, for instance on a duplicate key or a failing label lookup, the runtime reports a
        /// TypeInitializationException on that access and on every later access to the class.
        /// </summary>
        static ConditionInfo()
        {
            // The two fills write to separate tables and read nothing from each other, so swapping
            // their order would not change the result.
            FillRuntimeProperties();
            FillEvaluationOperators();
        }

        /// <summary>
        /// Registers the built-in property lists with Dictionary.Add, which throws
        /// ArgumentException if the key is already present. Each pair must therefore appear only
        /// once here, and because this runs inside the static constructor, a repeated pair would
        /// make the whole class unusable. One condition type may be registered with several object
        /// types, and each such pair is its own key.
        /// </summary>
        private static void FillRuntimeProperties()
        {
            // Each step builds a fresh key and a fresh list. The local variables only carry values
            // from one step to the next, and the dictionary keeps the list object created in that
            // step.
            ConditionAndObjectType conditionAndObjectType = new ConditionAndObjectType(ConditionType.Variable, ObjectType.Variable);
            List<RuntimePropertyNumberEnum> runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Value };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.TimePeriod, ObjectType.TimePeriod);
            // TimePeriod offers three properties, so a TimePeriod condition can check FromTime,
            // Weekday or Date. Each of the three has its own IsFrom entry in the operator table.
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.FromTime, RuntimePropertyNumberEnum.Weekday, RuntimePropertyNumberEnum.Date };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Occupancy, ObjectType.Occupancy);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Occupancy_ConditionOccupiedState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.CCI, ObjectType.CCI);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.CCI_LastButtonPressed };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // The object type need not match the condition type; here a CCO condition is
            // registered against a Keypad object.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.CCO, ObjectType.Keypad);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.CCO_Led };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // LedState checks Led_Values on a Led object. Its only operator, Equal, carries a
            // localized label set in the operator table.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.LedState, ObjectType.Led);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Led_Values };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.LightingArea, ObjectType.LightingArea);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.LightingArea_DimLevel };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // LightingZone is registered twice, once for Keypad and once for SpotfireLightingZone.
            // Both lists hold only Keypad_ButtonState, and both resolve to the single
            // (LightingZone, Keypad_ButtonState) operator entry.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.LightingZone, ObjectType.Keypad);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Keypad_ButtonState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.LightingZone, ObjectType.SpotfireLightingZone);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Keypad_ButtonState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.ShadeGroup, ObjectType.ShadeGroup);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.ShadeGroup_DynamicLevel };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.TimeClock, ObjectType.TimeClock);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.TimeClockEvent_EvaluationOperator };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);
            
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Sequences, ObjectType.Sequence);
            // Sequences lists two properties, Sequences_State and Sequence_State, and each has its
            // own Equal/NotEqual entry in the operator table.
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Sequences_State, RuntimePropertyNumberEnum.Sequence_State};
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // DMX, Fan, Motor and Receptacles also check Keypad_ButtonState on a Keypad, but the
            // operator table gives them different operators. DMX gets IsFrom, while Fan, Motor and
            // Receptacles get Equal and NotEqual.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.DMX, ObjectType.Keypad);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Keypad_ButtonState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Fan, ObjectType.Keypad);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Keypad_ButtonState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Motor, ObjectType.Keypad);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Keypad_ButtonState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // HVAC and HVACZone objects get identical six-property lists. They are built as two
            // separate list instances, so a change to one list does not reach the other.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.HVAC, ObjectType.HVAC);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.HVAC_CurrentMode, RuntimePropertyNumberEnum.HVAC_EffectiveMode, RuntimePropertyNumberEnum.HVAC_FanMode, RuntimePropertyNumberEnum.HVAC_CurrentAvgTemp, RuntimePropertyNumberEnum.HVAC_AreCoolAndHeatWorking, RuntimePropertyNumberEnum.HVAC_WeekdayOccupancy };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.HVAC, ObjectType.HVACZone);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.HVAC_CurrentMode, RuntimePropertyNumberEnum.HVAC_EffectiveMode, RuntimePropertyNumberEnum.HVAC_FanMode, RuntimePropertyNumberEnum.HVAC_CurrentAvgTemp, RuntimePropertyNumberEnum.HVAC_AreCoolAndHeatWorking, RuntimePropertyNumberEnum.HVAC_WeekdayOccupancy };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // VacationMode reuses the TimeClock object type and the
            // TimeClockEvent_EvaluationOperator property. It still has its own operator entry,
            // because the operator key includes the condition type.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.VacationMode, ObjectType.TimeClock);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.TimeClockEvent_EvaluationOperator };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // SecurityMode checks Sequence_State, the same property a Sequences condition uses,
            // and has its own Equal/NotEqual entry.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.SecurityMode, ObjectType.SecurityMode);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Sequence_State };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // Devices is registered for three object types, Device, OccupancyGroup and
            // ButtonGroup, and each list holds only Device_State.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Devices, ObjectType.Device);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Device_State };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Devices, ObjectType.OccupancyGroup);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Device_State };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Devices, ObjectType.ButtonGroup);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Device_State };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.PartitionWall, ObjectType.PartitionWall);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.PartitionWall_State };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // ShadowSensors and TemperatureSensors both read Value on a Sensor object. Under these
            // two condition types Value also allows IsFrom, whereas the same property under
            // Variable allows only Equal and NotEqual.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.ShadowSensors, ObjectType.Sensor);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Value };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.TemperatureSensors, ObjectType.Sensor);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Value };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            conditionAndObjectType = new ConditionAndObjectType(ConditionType.Receptacles, ObjectType.Keypad);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Keypad_ButtonState };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);

            // RoomProperties targets the Project object and lists seven room flags. In the
            // operator table each of these flags allows only Equal.
            conditionAndObjectType = new ConditionAndObjectType(ConditionType.RoomProperties, ObjectType.Project);
            runtimePropertyList = new List<RuntimePropertyNumberEnum>() { RuntimePropertyNumberEnum.Project_RoomIsEquipped, RuntimePropertyNumberEnum.Project_RoomIsOccupancyDetecting, RuntimePropertyNumberEnum.Project_RoomHasTemperatureSensor, RuntimePropertyNumberEnum.Project_RoomHasHVAC, RuntimePropertyNumberEnum.Project_RoomHasShade, RuntimePropertyNumberEnum.Project_RoomHasDaylightSensor, RuntimePropertyNumberEnum.Project_RoomHasKeypad };
            conditionPropertiesDictionary.Add(conditionAndObjectType, runtimePropertyList);
        }

        /// <summary>
        /// Registers each operator set together with its labels. Most labels come from
        /// BelridorEnum.GetValueString for the operator itself, and two entries use strings from
        /// VisualIdManager instead. All labels are fetched once, here, and stored; later reads
        /// return these stored strings without asking either source again. A repeated key, or the
        /// same operator twice inside one initializer, throws ArgumentException and fails the
        /// static constructor.
        /// </summary>
        private static void FillEvaluationOperators()
        {
            ConditionTypeAndRuntimeProperty conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Variable, RuntimePropertyNumberEnum.Value);
            // Worked example: GetEvaluationOperatorsWithDisplayString for (Variable, Value) yields
            // two pairs, Equal with GetValueString(Equal) and NotEqual with
            // GetValueString(NotEqual). GetEvaluationOperators for the same key yields just Equal
            // and NotEqual.
            Dictionary<EvaluationOperator, string> evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() {  { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.TimePeriod, RuntimePropertyNumberEnum.FromTime);
            // The time period properties allow only IsFrom, so a condition on the start time, the
            // weekday or the date offers a single comparison.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.TimePeriod, RuntimePropertyNumberEnum.Weekday);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.TimePeriod, RuntimePropertyNumberEnum.Date);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Occupancy, RuntimePropertyNumberEnum.Occupancy_ConditionOccupiedState);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.CCI, RuntimePropertyNumberEnum.CCI_LastButtonPressed);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.CCO, RuntimePropertyNumberEnum.CCO_Led);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.LedState, RuntimePropertyNumberEnum.Led_Values);
            // For LedState the Equal label comes from the I18N key SharedCondition_EqualStr
            // through VisualIdManager, not from the operator's own value string.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, VisualIdManager.GetManager().GetString(I18NStringKey.SharedCondition_EqualStr) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.LightingArea, RuntimePropertyNumberEnum.LightingArea_DimLevel);
            // The operators stay Equal and NotEqual for evaluation, but their labels come from the
            // keys Condition_LightingArea_IsfullyOn and Condition_LightingArea_IsfullyOff. The
            // text shown for this entry therefore differs from the generic operator names.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, VisualIdManager.GetManager().GetString(I18NStringKey.Condition_LightingArea_IsfullyOn) }, { EvaluationOperator.NotEqual, VisualIdManager.GetManager().GetString(I18NStringKey.Condition_LightingArea_IsfullyOff) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.LightingZone, RuntimePropertyNumberEnum.Keypad_ButtonState);
            // Under LightingZone, Keypad_ButtonState allows only IsFrom, whereas Fan, Motor and
            // Receptacles below map the same property to Equal and NotEqual. The condition type in
            // the key is what keeps these entries apart.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.ShadeGroup, RuntimePropertyNumberEnum.ShadeGroup_DynamicLevel);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.TimeClock, RuntimePropertyNumberEnum.TimeClockEvent_EvaluationOperator);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Sequences, RuntimePropertyNumberEnum.Sequence_State);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Sequences, RuntimePropertyNumberEnum.Sequences_State);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.DMX, RuntimePropertyNumberEnum.Keypad_ButtonState);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Fan, RuntimePropertyNumberEnum.Keypad_ButtonState);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Motor, RuntimePropertyNumberEnum.Keypad_ButtonState);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_OperatingMode);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_CurrentMode);
            // Among the HVAC properties, the three mode values allow only IsFrom. Temperature,
            // cool/heat activity and weekday occupancy allow Equal and NotEqual.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_EffectiveMode);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_FanMode);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_CurrentAvgTemp);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_AreCoolAndHeatWorking);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.HVAC, RuntimePropertyNumberEnum.HVAC_WeekdayOccupancy);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.VacationMode, RuntimePropertyNumberEnum.TimeClockEvent_EvaluationOperator);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.SecurityMode, RuntimePropertyNumberEnum.Sequence_State);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            // Device_State, the only property listed for Devices conditions, allows Equal and
            // NotEqual.
            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Devices, RuntimePropertyNumberEnum.Device_State);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            // Device_Level offers three operators. The dictionary built here is also registered,
            // unchanged, for Device_ButtonState in the next step.
            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Devices, RuntimePropertyNumberEnum.Device_Level);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) },
            { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) }};
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Devices, RuntimePropertyNumberEnum.Device_ButtonState);
            // No new dictionary is built here, so this key holds the exact same instance as
            // Device_Level. Both keys therefore list Equal, NotEqual and IsFrom with identical
            // labels.
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.PartitionWall, RuntimePropertyNumberEnum.PartitionWall_State);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.ShadowSensors, RuntimePropertyNumberEnum.Value);
            // Sensor values allow a range comparison, IsFrom, in addition to Equal and NotEqual.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) },
                { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) }};
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.TemperatureSensors, RuntimePropertyNumberEnum.Value);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) },
                { EvaluationOperator.IsFrom, BelridorEnum.GetValueString(EvaluationOperator.IsFrom) }};
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.Receptacles, RuntimePropertyNumberEnum.Keypad_ButtonState);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }, { EvaluationOperator.NotEqual, BelridorEnum.GetValueString(EvaluationOperator.NotEqual) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomIsEquipped);
            // Room flags allow only Equal, and none of them offers NotEqual.
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }};
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomIsOccupancyDetecting);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) }};
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomHasKeypad);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomHasShade);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomHasDaylightSensor);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomHasTemperatureSensor);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);

            conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(ConditionType.RoomProperties, RuntimePropertyNumberEnum.Project_RoomHasHVAC);
            evaluationOperatorAndDisplayStringList = new Dictionary<EvaluationOperator, string>() { { EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal) } };
            conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);
        }

        /// <summary>
        /// Looks up the property list for a key. An unregistered pair makes the Dictionary indexer
        /// throw KeyNotFoundException; no empty list is substituted. The stored list itself is
        /// returned, so adding to or removing from it changes what every later caller gets for that
        /// key. For example, (HVAC, HVACZone) returns the six HVAC properties registered above.
        /// </summary>
        public static List<RuntimePropertyNumberEnum> GetRuntimeproperties(ConditionAndObjectType conditionAndObjectType)
        {
            return conditionPropertiesDictionary[conditionAndObjectType];
        }
        /// <summary>
        /// Returns the allowed operators, without labels, as a new List built from the entry's
        /// keys, so editing the result leaves the table untouched. An unknown (condition type,
        /// property) pair throws KeyNotFoundException. For example, (ShadowSensors, Value) gives
        /// Equal, NotEqual and IsFrom.
        /// </summary>
        public static List<EvaluationOperator> GetEvaluationOperators(ConditionTypeAndRuntimeProperty conditionTypeAndRuntimeProperty)
        {
            return conditionOperatorsDictionary[conditionTypeAndRuntimeProperty].Keys.ToList();
        }

        /// <summary>
        /// Returns each operator with its stored label as a new list of key/value pairs, a snapshot
        /// of the entry at call time. Unknown keys throw KeyNotFoundException, as in
        /// GetEvaluationOperators. For (LightingArea, LightingArea_DimLevel) the labels are the two
        /// LightingArea strings fetched at startup, not the generic operator text.
        /// </summary>
        public static IList<KeyValuePair<EvaluationOperator, string>> GetEvaluationOperatorsWithDisplayString(ConditionTypeAndRuntimeProperty conditionTypeAndRuntimeProperty)
        {
            return conditionOperatorsDictionary[conditionTypeAndRuntimeProperty].ToList();
        }

        /// <summary>
        /// Registers an extra property list only when the pair has no entry yet. For an existing
        /// pair, including a built-in one, the call does nothing and reports nothing, so it cannot
        /// replace or extend a list. The caller's list object is stored as it is, so later changes
        /// to it show through GetRuntimeproperties, and a null list is stored and later returned as
        /// null. No locking is done, so these calls must not overlap with other access to the table
        /// from another thread.
        /// </summary>
        public static void AddRuntimeProperty(ConditionType conditionType, ObjectType objectType, List<RuntimePropertyNumberEnum> runtimeProperties)
        {
            ConditionAndObjectType conditionAndObjectType = new ConditionAndObjectType(conditionType, objectType);
            // Checking ContainsKey first keeps Add from throwing ArgumentException on a repeated
            // pair, so the first registration of a pair always wins.
            if (!conditionPropertiesDictionary.ContainsKey(conditionAndObjectType))
            {
                conditionPropertiesDictionary.Add(conditionAndObjectType, runtimeProperties);
            }
        }               

        /// <summary>
        /// Same add-if-absent rule for the operator table: an existing (condition type, property)
        /// pair keeps its operators and labels, and the call returns silently. The caller's
        /// dictionary is stored by reference, so operators the caller later adds to it appear in
        /// subsequent GetEvaluationOperators results. Labels are taken as given, with no lookup
        /// through BelridorEnum or VisualIdManager.
        /// </summary>
        public static void AddEvaluationOperator(ConditionType conditionType, RuntimePropertyNumberEnum runtimeProperty, Dictionary<EvaluationOperator, string> evaluationOperatorAndDisplayStringList)
        {
            ConditionTypeAndRuntimeProperty conditionTypeAndRuntimeProperty = new ConditionTypeAndRuntimeProperty(conditionType, runtimeProperty);
            if (!conditionOperatorsDictionary.ContainsKey(conditionTypeAndRuntimeProperty))
            {
                conditionOperatorsDictionary.Add(conditionTypeAndRuntimeProperty, evaluationOperatorAndDisplayStringList);
            }
        }        
    }
}
