/*
 * Keeps the live values of one space type's settings, such as level limits, occupied and
 * unoccupied levels, timeouts and occupancy state, each held in a ControllableRuntimeProperty
 * bound to this object. Outgoing changes enter through write-only setters or the two Set…Level
 * methods, which pass values to the property wrappers. Values reported back enter through Update,
 * which sorts them by runtime or configuration property number and converts them before handing
 * them to UpdateValueByServer. GetPropertyName maps the same numbers back to the wrapper names.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Every setting is a wrapper created in the constructor, so all members assume the constructor
    /// has run and that the fields are never null.
    /// </summary>
    public class SpaceTypeRuntimeDomainObject : RuntimeDomainObjectBase
    {

        /// <summary>
        /// The high and low ends are non-nullable, so their setters assign them without a null
        /// check.
        /// </summary>
        private ControllableRuntimeProperty<ushort> highEnd;
        private ControllableRuntimeProperty<ushort> lowEnd;
        /// <summary>
        /// The two levels are nullable and take the extra leading true flag and an activity type in
        /// the constructor; they are the only fields with either.
        /// </summary>
        private ControllableRuntimeProperty<ushort?> occupiedLevel;
        private ControllableRuntimeProperty<ushort?> unoccupiedLevel;
        private ControllableRuntimeProperty<ushort?> sensorTimeout;
        private ControllableRuntimeProperty<byte?> afterHoursTimeout;
        private ControllableRuntimeProperty<byte?> blinkWarnTimeout;
        private ControllableRuntimeProperty<OccupancyActiveStateEnum> occupancyActiveState;

        /// <summary>
        /// Each constant serves as both the runtime property name and the PropertyNameInDO, except
        /// for occupancy active state, which uses a separate domain-object name.
        /// </summary>
        private const string HIGHENDPROPERTYNAME                        = "HighEnd";
        private const string LOWENDPROPERTYNAME                         = "LowEnd";
        private const string OCCUPIEDLEVELPROPERTYNAME                  = "OccupiedLevel";
        private const string UNOCCUPIEDLEVELPROPERTYNAME                = "UnoccupiedLevel";
        private const string SENSORTIMEOUTPROPERTYNAME                  = "SensorTimeout";
        private const string AFTERHOURSTIMEOUTPROPERTYNAME              = "AfterHoursTimeout";
        private const string BLINKWARNTIMEOUTPROPERTYNAME               = "BlinkWarnTimeout";
        private const string OCCUPANCYACTIVESTATEPROPERTYNAME           = "OccupancyActiveState";
        /// <summary>
        /// The occupancy active state is read from and written to the domain object under this
        /// name, not under OCCUPANCYACTIVESTATEPROPERTYNAME.
        /// </summary>
        private const string OCCUPANCYACTIVESTATEATDOMAINOBJECTPROPERTYNAME = "OccupancyProgrammingType";

        /// <summary>
        /// Internal, so only code in the same assembly can create the object; every wrapper is
        /// created with SendToAllSystems set to true.
        /// </summary>
        internal SpaceTypeRuntimeDomainObject(SpaceType domainObject) : base(domainObject)
        {
            // The parameter is already typed SpaceType, so the assert can only fail on null, and
            // it runs only after base(domainObject) has received the argument.
            Trace.Assert(domainObject != null, "DomainObject should be of type SpaceType");

            // HighEnd and LowEnd carry configuration property numbers, so GetPropertyName finds
            // them in its configuration branch.
            highEnd = new ControllableRuntimeProperty<ushort>(HIGHENDPROPERTYNAME,
                ConfigurationPropertyNumberEnum.HighEnd, this)
            {
                PropertyNameInDO = HIGHENDPROPERTYNAME,
                SendToAllSystems = true
            };

            lowEnd = new ControllableRuntimeProperty<ushort>(LOWENDPROPERTYNAME,
                ConfigurationPropertyNumberEnum.LowEnd, this)
            {
                PropertyNameInDO = LOWENDPROPERTYNAME,
                SendToAllSystems = true
            };

            // The level properties use RuntimePropertyNumberEnum numbers, which send reports for
            // them through the runtime branch of Update and GetPropertyName.
            occupiedLevel = new ControllableRuntimeProperty<ushort?>(true, OCCUPIEDLEVELPROPERTYNAME,
                RuntimePropertyNumberEnum.OccupiedLevel, this, ActivityType.OccupiedLevel)
            {
                PropertyNameInDO = OCCUPIEDLEVELPROPERTYNAME,
                SendToAllSystems = true
            };

            unoccupiedLevel = new ControllableRuntimeProperty<ushort?>(true, UNOCCUPIEDLEVELPROPERTYNAME,
                RuntimePropertyNumberEnum.UnoccupiedLevel, this, ActivityType.UnoccupiedLevel)
            {
                PropertyNameInDO = UNOCCUPIEDLEVELPROPERTYNAME,
                SendToAllSystems = true
            };

            // The three timeouts use configuration numbers and have no activity type, unlike the
            // levels.
            sensorTimeout = new ControllableRuntimeProperty<ushort?>(SENSORTIMEOUTPROPERTYNAME,
                ConfigurationPropertyNumberEnum.SensorTimeout, this)
            {
                PropertyNameInDO = SENSORTIMEOUTPROPERTYNAME,
                SendToAllSystems = true
            };

            afterHoursTimeout = new ControllableRuntimeProperty<byte?>(AFTERHOURSTIMEOUTPROPERTYNAME,
                ConfigurationPropertyNumberEnum.AfterHoursTimeout, this)
            {
                PropertyNameInDO = AFTERHOURSTIMEOUTPROPERTYNAME,
                SendToAllSystems = true
            };

            blinkWarnTimeout = new ControllableRuntimeProperty<byte?>(BLINKWARNTIMEOUTPROPERTYNAME,
                ConfigurationPropertyNumberEnum.BlinkWarnTimeout, this)
            {
                PropertyNameInDO = BLINKWARNTIMEOUTPROPERTYNAME,
                SendToAllSystems = true
            };

            // A runtime property with no activity type and no leading flag; the PropertyNameInDO
            // differs from the PropertyName given first.
            occupancyActiveState = new ControllableRuntimeProperty<OccupancyActiveStateEnum>(OCCUPANCYACTIVESTATEPROPERTYNAME,
                RuntimePropertyNumberEnum.OccupancyActiveState, this)
            {
                PropertyNameInDO = OCCUPANCYACTIVESTATEATDOMAINOBJECTPROPERTYNAME,
                SendToAllSystems = true
            };
        }
        /// <summary>
        /// All public properties here are write-only, and values are read through the wrappers, not
        /// through this class.
        /// </summary>
        public ushort HighEnd
        {
            set
            {
                highEnd.PropertyValue = value;
            }
        }

        public ushort LowEnd
        {
            set
            {
                lowEnd.PropertyValue = value;
            }
        }

        /// <summary>
        /// A null value is ignored rather than cleared. A non-null value goes through
        /// SetOccupiedLevel with withEvaluation false, so it takes the SetPropertyValue path and
        /// not the waiting one.
        /// </summary>
        public ushort? OccupiedLevel
        {
            set
            {
                if (value != null)
                {
                    SetOccupiedLevel(value, false);
                }
            }
        }

        /// <summary>
        /// Same as OccupiedLevel; passing value.Value rather than value makes no difference because
        /// null has already been screened out.
        /// </summary>
        public ushort? UnOccupiedLevel
        {
            set
            {
                if (value != null)
                {
                    SetUnoccupiedLevel(value.Value, false);
                }
            }
        }

        /// <summary>
        /// A null is dropped here, so a timeout can become null only through a report handled in
        /// Update.
        /// </summary>
        public ushort? SensorTimeOut
        {
            set
            {
                if (value != null)
                {
                    sensorTimeout.PropertyValue = value;
                }
            }
        }

        public byte? BlinkWarnTimeOut
        {
            set
            {
                if (value != null)
                {
                    blinkWarnTimeout.PropertyValue = value;
                }
            }
        }

        public byte? AfterHoursTimeOut
        {
            set
            {
                if (value != null)
                {
                    afterHoursTimeout.PropertyValue = value;
                }
            }
        }

        /// <summary>
        /// Set with no null check, because the enum type cannot be null.
        /// </summary>
        public OccupancyActiveStateEnum OccupancyActiveState
        {
            set
            {
                occupancyActiveState.PropertyValue = value;
            }
        }


        /// <summary>
        /// Dispatches on IsRuntimeProperty, then on the number from the identifier. The cast to
        /// WildcardMonitorIdentifier throws InvalidCastException for any other identifier type, and
        /// numbers with no case here throw InvalidOperationException, including HighEnd and LowEnd.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            if (value.MonitorIdentifier.IsRuntimeProperty == true)
            {
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.OccupiedLevel:
                        // A null report is passed through as null, so the wrapper receives a
                        // cleared value rather than having the update skipped.
                        ushort? occupiedLevelValue = null;
                        if (value.ParameterValue != null)
                        {
                            // Convert.ToUInt16 throws OverflowException for values outside
                            // 0–65535. The result goes through
                            // GetProcessorLevelAs32BitUnsignedInteger and is narrowed back to
                            // ushort before it reaches the wrapper.
                            occupiedLevelValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue));
                        }

                        this.occupiedLevel.UpdateValueByServer(occupiedLevelValue);
                        break;

                    case RuntimePropertyNumberEnum.UnoccupiedLevel:
                        ushort? unoccupiedLevelValue = null;
                        if (value.ParameterValue != null)
                        {
                            // Same conversion as for the occupied level, so both levels reach
                            // their wrappers in the same form.
                            unoccupiedLevelValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue));
                        }
                        this.unoccupiedLevel.UpdateValueByServer(unoccupiedLevelValue);
                        break;

                    case RuntimePropertyNumberEnum.OccupancyActiveState:
                        // Unlike the other cases there is no null check. A null ParameterValue
                        // throws NullReferenceException on unboxing, and a boxed value of an
                        // unrelated type throws InvalidCastException.
                        this.occupancyActiveState.UpdateValueByServer((OccupancyActiveStateEnum)value.ParameterValue);
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.SensorTimeout:
                        ushort? sensorTimeoutValue = null;
                        if (value.ParameterValue != null)
                        {
                            // Timeouts are stored as reported, with no level conversion, only a
                            // check that the value fits in a ushort.
                            sensorTimeoutValue = Convert.ToUInt16(value.ParameterValue);
                        }

                        this.sensorTimeout.UpdateValueByServer(sensorTimeoutValue);
                        break;

                    case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                        byte? afterHoursTimeoutValue = null;
                        if (value.ParameterValue != null)
                        {
                            // Convert.ToByte throws OverflowException above 255; for example, a
                            // reported 300 never reaches the wrapper.
                            afterHoursTimeoutValue = Convert.ToByte(value.ParameterValue);
                        }

                        this.afterHoursTimeout.UpdateValueByServer(afterHoursTimeoutValue);
                        break;

                    case ConfigurationPropertyNumberEnum.BlinkWarnTimeout:
                        byte? blinkWarnTimeoutValue = null;
                        if (value.ParameterValue != null)
                        {
                            // Same byte range rule as the after-hours timeout.
                            blinkWarnTimeoutValue = Convert.ToByte(value.ParameterValue);
                        }

                        this.blinkWarnTimeout.UpdateValueByServer(blinkWarnTimeoutValue);
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// The reverse of the constructor's numbering. The configuration branch also covers HighEnd
        /// and LowEnd, which Update rejects, so a name can be found for numbers whose reports would
        /// throw.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            // The flag picks which enum the number is read as, because the same numeric value can
            // mean different properties in the two enums.
            if (isRuntimeProperty == true)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.OccupiedLevel:
                        return occupiedLevel.PropertyName;
                    case RuntimePropertyNumberEnum.UnoccupiedLevel:
                        return unoccupiedLevel.PropertyName;
                    case RuntimePropertyNumberEnum.OccupancyActiveState:
                        return occupancyActiveState.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch ((ConfigurationPropertyNumberEnum)propertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.SensorTimeout:
                        return sensorTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                        return afterHoursTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.BlinkWarnTimeout:
                        return blinkWarnTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.HighEnd:
                        return highEnd.PropertyName;
                    case ConfigurationPropertyNumberEnum.LowEnd:
                        return lowEnd.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Sets occupied level of space type.
        /// <para>This method can be used instead of setting <see cref="OccupiedLevel"/> property directly. 
        /// It differs from setting <see cref="OccupiedLevel"/> property because it offers care of propagation of property value to the backend
        /// before marking it as active (<paramref name="withEvaluation"/> set to <see langword="true"/>) and provides caller with a way to skip 
        /// propagation to backend (<paramref name="withEvaluation"/> set to <see langword="false"/>) before marking it as active in synchronous manner.
        /// </para>
        /// </summary>
        /// <param name="level">The new level of the space type's occupied state.</param>
        /// <param name="withEvaluation">If true it indicates that the property will be updated only on 
        /// successful response from the backend, otherwise the property will be updated locally.</param>
        public void SetOccupiedLevel(ushort? level, bool withEvaluation)
        {
            // level.Value throws InvalidOperationException on null. The property setter screens
            // out null, but direct callers must pass a value. Both the computed processor level
            // and the original level are handed to the wrapper.
            ushort? processorLevel = Utilities.CalculateProcessorLevel(level.Value);
            // The waiting path ties the update to the backend response, as the summary describes;
            // OccupiedLevel always takes the other branch.
            if (withEvaluation == true)
            {
                occupiedLevel.SetPropertyValueWithWait(processorLevel, level);
            }
            else
            {
                occupiedLevel.SetPropertyValue(processorLevel, level);
            }
        }

        /// <summary>
        /// Sets unoccupied level of space type.
        /// <para>This method can be used instead of setting <see cref="UnOccupiedLevel"/> property directly. 
        /// It differs from setting <see cref="UnOccupiedLevel"/> property because it offers care of propagation of property value to the backend
        /// before marking it as active (<paramref name="withEvaluation"/> set to <see langword="true"/>) and provides caller with a way to skip 
        /// propagation to backend (<paramref name="withEvaluation"/> set to <see langword="false"/>) before marking it as active in synchronous manner.
        /// </para>
        /// </summary>
        /// <param name="level">The new level of the space type's unoccupied state.</param>
        /// <param name="withEvaluation">If true it indicates that the property will be updated only on 
        /// successful response from the backend, otherwise the property will be updated locally.</param>
        public void SetUnoccupiedLevel(ushort? level, bool withEvaluation)
        {
            // Same rules as SetOccupiedLevel: a null level throws here, and the wrapper receives
            // both the processor level and the original level.
            ushort? processorLevel = Utilities.CalculateProcessorLevel(level.Value);
            if (withEvaluation == true)
            {
                // Chosen only when a caller asks for evaluation, because the UnOccupiedLevel
                // setter always passes false.
                unoccupiedLevel.SetPropertyValueWithWait(processorLevel, level);
            }
            else
            {
                unoccupiedLevel.SetPropertyValue(processorLevel, level);
            }
        }
    }
}
