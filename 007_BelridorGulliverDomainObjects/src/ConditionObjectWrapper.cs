/*
 * Wraps one project object picked in a condition tree with its ConditionType, and optionally a
 * runtime property, an evaluation operator and a parent wrapper. The constructor looks up the
 * generator for the type in ConditionType.ConditionTypeToGeneratorMap, and GetItems hands this
 * wrapper back to that generator to get the next level of the tree. GetAllRuntimeProperties asks
 * ConditionInfo which properties the type and object type allow, then removes or adds some per
 * object. The default property and the default operator are derived from that list and from
 * ConditionInfo. Equality goes by object and type, except for time periods, which compare runtime
 * properties.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// a wrapper class for a generic condition object
    /// </summary>
    public class ConditionObjectWrapper: IConditionObjectWrapper
    {
        /// <summary>
        /// instance of the generator class to be used for generating the list of condition
        /// </summary>
        IConditionGenerator generator;
        /// <summary>
        /// the associated condition object
        /// </summary>
        public IConditionObject ConditionObject
        {
            get;
            private set;
        }

        /// <summary>
        /// the condition type
        /// </summary>
        public ConditionType ConditionType
        {
            get;
            private set;
        }

        /// <summary>
        /// the parent of this condition object
        /// </summary>
        public ConditionObjectWrapper Parent
        {
            get;
            private set;
        }
        /// <summary>
        /// evaluation operator
        /// </summary>
        EvaluationOperator evaluationOperator;

        /// <summary>
        /// Null unless a constructor with a property was used or internal code sets it. While null,
        /// GetDefaultRuntimeProperty falls back to the first allowed property. A TimePeriod wrapper
        /// needs it set, because both GetAllRuntimeProperties and Equals read its value.
        /// </summary>
        public RuntimePropertyNumberEnum?  CurrentRuntimeProperty { get; internal set; }

        /// <summary>
        /// constructor accepting condition object and condition type
        /// </summary>
        /// <param name="conditionObject">the condition object to construct the wrapper for</param>
        /// <param name="conditionType">the condition type to create the wrapper for</param>
        public ConditionObjectWrapper(IConditionObject conditionObject, ConditionType conditionType)
        {
            // Both arguments are checked before anything else, since the generator lookup below
            // indexes the map by conditionType.
            if (conditionObject == null || conditionType == null)
            {
                throw new BelridorException("Condition Object or condition type Cannot be null.");
            }

            ConditionObject = conditionObject;
            ConditionType = conditionType;
            // The Dictionary indexer throws KeyNotFoundException for a type with no map entry,
            // such as GreenMode, so such a type cannot be wrapped.
            generator = ConditionType.ConditionTypeToGeneratorMap[conditionType];
        }

        /// <summary>
        /// constructor accepting condition object, condition type and property
        /// </summary>
        /// <param name="conditionObject">the condition object to construct the wrapper for</param>
        /// <param name="conditionType">the condition type to create the wrapper for</param>
        /// <param name="runtimePropertyNumberEnum">the property associated with this condition object</param>
        public ConditionObjectWrapper(IConditionObject conditionObject, ConditionType conditionType, RuntimePropertyNumberEnum runtimePropertyNumberEnum) : this(conditionObject, conditionType)
        {
            // Runs after the chained constructor, so the null checks and the generator lookup have
            // already happened.
            CurrentRuntimeProperty = runtimePropertyNumberEnum;
        }

        /// <summary>
        /// constructor accepting condition object, condition type, property and operator
        /// </summary>
        /// <param name="conditionObject">the condition object to construct the wrapper for</param>
        /// <param name="conditionType">the condition type to create the wrapper for</param>
        /// <param name="runtimePropertyNumberEnum">the property associated with this condition object</param>
        /// <param name="evaluationOperator">the operator associated with the condition</param>
        public ConditionObjectWrapper(IConditionObject conditionObject, ConditionType conditionType, RuntimePropertyNumberEnum runtimePropertyNumberEnum, EvaluationOperator evaluationOperator) : this(conditionObject, conditionType, runtimePropertyNumberEnum)
        {
            // When the other constructors are used, this field keeps its default value;
            // GetDefaultEvaluationOperator treats EvaluationOperator.None as unset and then
            // derives an operator.
            this.evaluationOperator = evaluationOperator;
        }

        /// <summary>
        /// construct ConditionObjectWrapper using IConditionObject, parent and ConditionType
        /// </summary>
        /// <param name="conditionObject">IConditionObject</param>
        /// <param name="parent">parent object's instance of ConditionObjectWrapper</param>
        /// <param name="conditionType">type of condition which helps to identify exact object type</param>
        public ConditionObjectWrapper(IConditionObject conditionObject, ConditionObjectWrapper parent, ConditionType conditionType) : this (conditionObject, conditionType)
        {
            // Parent is set only by this constructor; ContactClosureInputGenerator uses it to link
            // each sensor connection wrapper to its device wrapper.
            Parent = parent;
        }

        /// <summary>
        /// Get the list of children for the current condition object wrapper
        /// </summary>
        /// <returns></returns>
        public List<IConditionObjectWrapper> GetItems()
        {
            // The generator receives this wrapper as its item, which lets it tell a chosen object
            // apart from the top level, where ConditionType passes itself instead.
            return generator.Generate(this).OfType<IConditionObjectWrapper> ().ToList ();
        }

        /// <summary>
        /// get the default runtime property to be used for the current condition
        /// </summary>
        /// <returns>the RuntimePropertyNumberEnum</returns>
        public RuntimePropertyNumberEnum GetDefaultRuntimeProperty()
        {
            // An explicitly given property wins. Otherwise the first entry of the allowed list is
            // used, and the List indexer throws if filtering left that list empty.
            if( CurrentRuntimeProperty != null ){
                return (RuntimePropertyNumberEnum)CurrentRuntimeProperty.Value;
            }

            return GetAllRuntimeProperties()[0];
        }

        /// <summary>
        /// returns a list of all RuntimePropertyNumberEnums supported by the object associated with this Condition
        /// </summary>
        /// <returns>a list of RuntimePropertyNumberEnum</returns>
        public List<RuntimePropertyNumberEnum> GetAllRuntimeProperties()
        {
            List<RuntimePropertyNumberEnum> listRuntimeProperties = new List<RuntimePropertyNumberEnum>();
            // A time period has no object-type entry in ConditionInfo, so its only property is the
            // one it was built with; the cast throws InvalidOperationException when
            // CurrentRuntimeProperty is null.
            if( ConditionType == ConditionType.TimePeriod ){
                listRuntimeProperties.Add((RuntimePropertyNumberEnum)CurrentRuntimeProperty);
            }
            else{

                // The key pairs the condition type with the wrapped object's ObjectType. The cast
                // throws InvalidCastException if the object does not derive from
                // ProjectDomainObjectBase.
                ConditionInfo.ConditionAndObjectType condition = new ConditionInfo.ConditionAndObjectType (ConditionType, ((ProjectDomainObjectBase)ConditionObject).ObjectType);
                listRuntimeProperties.AddRange (ConditionInfo.GetRuntimeproperties (condition));
            }

            // Runs for every type, but it only changes the list for HVAC, Devices and
            // RoomProperties.
            FilterRuntimeProperties (listRuntimeProperties);
            return listRuntimeProperties;
        }

        /// <summary>
        /// filter the runtime properties sets . For HVAC certain control type does not support programing for certain properties.
        /// </summary>
        private void FilterRuntimeProperties(List<RuntimePropertyNumberEnum> runtimePropertyList)
        {
            // HVAC support is judged from the zone's first assigned fixture. Each property that
            // fixture cannot program is removed; List.Remove does nothing if the property was not
            // in the list.
            if( ConditionType == ConditionType.HVAC )
            {
                Fixture fixture = ((HVACZone)ConditionObject).GetFirstAssignedFixture();

                if( !fixture.IsValidForOperatingModeProgramming )
                {
                    runtimePropertyList.Remove (RuntimePropertyNumberEnum.HVACOperatingModeProperty);
                }
                if( !fixture.IsValidForFanModeProgramming)
                {
                    runtimePropertyList.Remove( RuntimePropertyNumberEnum.HVACFanModeProperty );
                }
                if( !fixture.IsValidForCoolSetPointProgramming)
                {
                    runtimePropertyList.Remove( RuntimePropertyNumberEnum.HVACCoolSetPoint );
                }
                if( !fixture.IsValidForHeatSetPointProgramming)
                {
                    runtimePropertyList.Remove( RuntimePropertyNumberEnum.HVACHeatSetPoint );
                }
            }
            else if( ConditionType == ConditionType.Devices )
            {
                // For devices the list grows instead of shrinking. The two intensity properties
                // are added only when the station supports active and inactive intensity and does
                // not set those values automatically. Because they are appended at the end, the
                // first entry, and so the default property, stays the same unless the list was
                // empty.
                ControlStationDevice cs = ConditionObject as ControlStationDevice;

                if( cs != null &&  cs.SupportsActiveInactiveIntensity && !cs.AutoSetIntensityValues)
                {
                    runtimePropertyList.Add( RuntimePropertyNumberEnum.ActiveIntensityProperty );
                    runtimePropertyList.Add( RuntimePropertyNumberEnum.InactiveIntensityProperty );
                }
            }
            else if( ConditionType == ConditionType.RoomProperties)
            {
                // The 'as' cast leaves other object kinds untouched. Occupancy status is dropped
                // only for a rentable space with presence detection turned off.
                RentableSpace rentableSpace = ConditionObject as RentableSpace;
                if (rentableSpace != null && !rentableSpace.IsPresenceDetectionEnabled)
                {
                    runtimePropertyList.Remove(RuntimePropertyNumberEnum.OccupancyStatusProperty);
                }
            }
        }

        /// <summary>
        /// returns the default evaluation operator - if not set returns the first operator supported based on the default operator.
        /// </summary>
        /// <returns>default evaluation operator</returns>
        public EvaluationOperator GetDefaultEvaluationOperator()
        {
            var evalOperator = evaluationOperator;
            // An operator given at construction is returned unchanged. Only None triggers a lookup
            // based on the default runtime property.
            if (evalOperator == EvaluationOperator.None)
            {
                evalOperator = GetDefaultEvaluationOperator(GetDefaultRuntimeProperty());
            }
            return evalOperator;
        }

        /// <summary>
        /// Returns the stored field as it is, without the fallback that
        /// GetDefaultEvaluationOperator applies.
        /// </summary>
        public EvaluationOperator CurrentEvaluationOperator { get { return evaluationOperator; } }

        /// <summary>
        /// returns the first operator supported based on the runtime property
        /// </summary>
        /// <param name="runtimeProperty">runtime property</param>
        /// <returns>default operator</returns>
        public EvaluationOperator GetDefaultEvaluationOperator(RuntimePropertyNumberEnum runtimeProperty)
        {
            EvaluationOperator evalOperator;

            //Zone with Switch Control Type do not require any operator to be selected.
            if (ConditionType.Equals(ConditionType.LightingZone))
            {
                if (((Zone)ConditionObject).ControlType.Equals(ControlType.Switch))
                {
                        evalOperator = EvaluationOperator.Equal;
                }
                else
                {
                    evalOperator = GetOperatorBasedOnRuntimeProperty();
                }
            }
            else
            {
                evalOperator = GetOperatorBasedOnRuntimeProperty();
            }
            return evalOperator;

            // A local function that reads both ConditionType and the runtimeProperty argument; it
            // throws if ConditionInfo returns an empty operator list.
            EvaluationOperator GetOperatorBasedOnRuntimeProperty()
            {
                return ConditionInfo.GetEvaluationOperators(new ConditionInfo.ConditionTypeAndRuntimeProperty(ConditionType, runtimeProperty))[0];
            }
        }

        /// <summary>
        /// overloaded equals method for condition object
        /// </summary>
        /// <param name="obj">the instance of ConditionObjectWrapper to compare to</param>
        /// <returns>true if equals, otherwise false</returns>
        public override bool Equals(object obj)
        {
            bool ret = false;
            // The exact runtime types must match, so a subclass instance never equals a base
            // instance.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            ConditionObjectWrapper cObj = (ConditionObjectWrapper) obj;
            // For time periods only the runtime properties are compared, and the wrapped objects
            // are not. Value throws InvalidOperationException when either side has no property
            // set.
            if(ConditionType == ConditionType.TimePeriod)
            {
                if (cObj.CurrentRuntimeProperty.Value == CurrentRuntimeProperty.Value)
                {
                    return true;
                }
            }
            else if (ConditionObject.Equals (cObj.ConditionObject) && ConditionType.Equals (cObj.ConditionType))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// override for get hash code
        /// </summary>
        /// <returns>the hash code for this object</returns>
        public override int GetHashCode ()
        {
            // Time periods hash by runtime property, matching Equals; others combine the object
            // hash and the type hash with XOR.
            if (ConditionType == ConditionType.TimePeriod)
            {
                return CurrentRuntimeProperty.GetHashCode();
            }
            return ConditionObject.GetHashCode() ^ ConditionType.GetHashCode();
        }

        /// <summary>
        /// gets the second operand values which is a list of indivdual values or ranges
        /// </summary>
        /// <param name="property">the runtime property</param>
        /// <returns>the second operand values</returns>
        public ConditionOperandValueBase GetSecondOperandValues(RuntimePropertyNumberEnum property)
        {
            // Delegates to the wrapped object and passes the condition type, so one object can
            // answer differently for each kind.
            return ConditionObject.GetConditionOperandValue(property, ConditionType);
        }
    }
}
