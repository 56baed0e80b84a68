/*
 * Saves one preset assignment, a single command aimed at a zone, sensor association or other
 * assignable object, into the controller's record. It also supports loading, copying, undo and
 * HVAC unit adjustment for that assignment. WriteProperties is the main path: it writes identity
 * and parent fields, then chooses by command type how the child parameter list and the HVAC
 * helpers are packed into four command parameter slots, often as two bytes per slot. Several
 * helpers swap in a processor-side object, command type or value for the designer-side one.
 * CancelChanges and GetDirtyPropertiesFromBackupDictionary both read the same propertyDictionary
 * backup keys, and AdjustHvacProgramming rewrites HVAC parameters in place so they hold their
 * saved form before they are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;


namespace Belridor.Gulliver.DomainObjects
{
    public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        /// <summary>
        /// Writes the record field by field. A deleted assignment gets only its Id and the trailing
        /// fields that follow the IsDeleted block, while a live one also gets the full command
        /// payload. Within the payload, the switch fills slots by command type, and the block after
        /// the switch may then overwrite AssignmentCommandParameter3 and 4 from the child list.
        /// </summary>
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Runs right before TemplateID is written, so the written TemplateID is whatever
                // this call leaves in place.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                // The cast throws InvalidCastException if AssignableObject is not a
                // ProjectDomainObjectBase, so a live assignment must always have one.
                ProjectDomainObjectBase assignableObject = (ProjectDomainObjectBase)AssignableObject;
                writer.Write("ObjectType", (ushort)ObjectType);
                // BelridorParent is dereferenced here, so a live assignment needs a parent when it
                // is written.
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                // The design revision is always written as 1, whatever the object holds.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("AssignableObjectID", assignableObject.Id);
                writer.Write("AssignableObjectType", (ushort)assignableObject.ObjectType);
                // Both the designer-side target and the processor-side target are written. They
                // differ only for the TemperatureSensors case handled in GetProcessorAssignableObject.
                var processorAssignableObject = GetProcessorAssignableObject();
                writer.Write("AssignableObjectID_ProcessorValue", processorAssignableObject.Id);
                writer.Write("AssignableObjectType_ProcessorValue", (ushort)processorAssignableObject.ObjectType);
                writer.Write("AssignmentCommandType", (byte)AssignmentCommandType);
                writer.Write("AssignmentCommandGroup", (byte)AssignmentCommandGroup);
                // The processor-side command type comes from the command info table and falls back
                // to DirectAssignCommand when the table has no entry for this type.
                writer.Write("AssignmentCommandType_ProcessorValue", (byte)GetProcessorAssignmentCommandType());
                var assignmentCommandInfo = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(AssignmentCommandType);
                switch (AssignmentCommandType)
                {
                    case AssignmentCommandType.AirAssignCommand:
                        // Packs the positive delta into the high byte and the negative delta into
                        // the low byte. For example, positive 3 and negative 2 give (3 << 8) + 2 =
                        // 0x0302 = 770.
                        ushort deltaValue = (ushort)((this.GetPositiveDeltaValue() << 8) + this.GetNegativeDeltaValue());
                        writer.Write("AssignmentCommandParameter1", deltaValue);
                        // The HvacFanSpeedValue parameter goes in the high byte and
                        // GetHvacFanSpeed in the low byte. The parameter must exist, because it is
                        // dereferenced without a check.
                        ushort fanSpeedValue = (ushort) ((this.GetAssignmentCommandParameter(AssignmentCommandParameterType.HvacFanSpeedValue).ParameterValue << 8) + this.GetHvacFanSpeed());
                        writer.Write("AssignmentCommandParameter2", fanSpeedValue);
                        writer.Write("AssignmentCommandParameter3", this.GetTargetSetPoint());
                        writer.Write("AssignmentCommandParameter4", this.GetScheduleState());
                        break;      
                    
                    case AssignmentCommandType.GoToStation:
                        writer.Write("AssignmentCommandParameter1", (ushort)1);
                        // Parameter2 takes the child list value at index 1, looked up through this
                        // command type's info.
                        writer.Write("AssignmentCommandParameter2", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, assignmentCommandInfo));
                        break;

                    case AssignmentCommandType.GoToLevelWithTimer:
                        // empty fade time is supported for timed level presets, make the 16 bit pass as 0xFFFF when 32 bit pass return int.MaxValue.
                        var timerForTimedLevelPreset = this.LevelParameter.ParameterValue;
                        // A 32-bit value is split over two 16-bit slots, with the high half first.
                        // For example, 0x00012345 gives Parameter1 = 0x0001 and Parameter2 =
                        // 0x2345.
                        writer.Write("AssignmentCommandParameter1", (ushort)(timerForTimedLevelPreset >> 16));
                        writer.Write("AssignmentCommandParameter2", (ushort)timerForTimedLevelPreset);
                        break;

                    case AssignmentCommandType.GoToTimedLevel:
                        // Uses the same high-half then low-half split of the level as the timed
                        // case above. Parameter3 and 4 then come from child indexes 1 and 3, and
                        // index 2 is not used.
                        writer.Write("AssignmentCommandParameter1", (ushort)(this.LevelParameter.ParameterValue >> 16));
                        writer.Write("AssignmentCommandParameter2", (ushort)(this.LevelParameter.ParameterValue));
                        writer.Write("AssignmentCommandParameter3", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, assignmentCommandInfo));
                        writer.Write("AssignmentCommandParameter4", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(3, assignmentCommandInfo));
                        break;

                    case AssignmentCommandType.GoToHvacWallstationSettings:
                        // Each HVAC helper returns ushort.MaxValue for a slot whose setting is
                        // disabled or absent, so the record always carries all four slots.
                        writer.Write("AssignmentCommandParameter1", GetHvacHeatSetPoint());
                        writer.Write("AssignmentCommandParameter2", GetHvacCoolSetPoint());
                        writer.Write("AssignmentCommandParameter3", GetHvacOperatingFanModeData());
                        writer.Write("AssignmentCommandParameter4", GetHvacScheduleStateData());
                        break;

                    case AssignmentCommandType.GoToHvacSystemModeSettings:
                        var hvacSystemMode = GetAssignmentCommandParameter(AssignmentCommandParameterType.HVACSystemMode);
                        var heatSetPointValue = GetHVACGoToSystemModeHeatCoolSetPoint(AssignmentCommandParameterType.HeatSetPoint);
                        var coolSetPointValue = GetHVACGoToSystemModeHeatCoolSetPoint(AssignmentCommandParameterType.CoolSetPoint);
                        var greenOffsetValue = GetHVACGoToSystemModeGreenOffset();
                        // The system mode goes in the high byte and the low byte of the heat set
                        // point in the low byte. For example, mode 2 and heat 0x0044 give 0x0244.
                        // When mode is 0, heat is 0xFFFF, so the low byte becomes 0xFF.
                        var parameter1 = (ushort)((hvacSystemMode.ParameterValue << 8) + (heatSetPointValue & 0xFF));
                        // Only the low byte of the cool set point survives the shift and the cast
                        // to ushort. Because the green offset is always 0xFFFF, the low byte is
                        // always 0xFF. For example, cool 0x0048 gives 0x48FF.
                        var parameter2 = (ushort)((coolSetPointValue << 8) + (greenOffsetValue >> 8));
                        writer.Write("AssignmentCommandParameter1", parameter1);
                        writer.Write("AssignmentCommandParameter2", parameter2);
                        // Slots 3 and 4 are filled with 0xFFFF for this command. This type is
                        // excluded from the default write after the switch, so these values stay
                        // as written.
                        writer.Write("AssignmentCommandParameter3", (ushort)ushort.MaxValue);
                        writer.Write("AssignmentCommandParameter4", (ushort)ushort.MaxValue);
                        break;

                    case AssignmentCommandType.GoToWhiteTunableLevel:
                        writer.Write("AssignmentCommandParameter1", (ushort)(this.LevelParameter.ParameterValue >> 16));
                        writer.Write("AssignmentCommandParameter2", (ushort)(this.LevelParameter.ParameterValue));
                        writer.Write("AssignmentCommandParameter3", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, assignmentCommandInfo));
                        writer.Write("AssignmentCommandParameter4", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(2, assignmentCommandInfo));
                        break;
                    // Same layout as GoToWhiteTunableLevel: the level split across slots 1 and 2,
                    // then child indexes 1 and 2.
                    case AssignmentCommandType.ColorLevelAssignCommand:
                        writer.Write("AssignmentCommandParameter1", (ushort)(this.LevelParameter.ParameterValue >> 16));
                        writer.Write("AssignmentCommandParameter2", (ushort)(this.LevelParameter.ParameterValue));
                        writer.Write("AssignmentCommandParameter3", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, assignmentCommandInfo));
                        writer.Write("AssignmentCommandParameter4", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(2, assignmentCommandInfo));
                        break;

                    case AssignmentCommandType.ToggleColorLock:
                        // Slot 1 uses the processor value rather than the raw child value, so a
                        // load-type target writes its LoadLevel parameter here.
                        writer.Write("AssignmentCommandParameter1", this.GetProcessorValueOfFirstAssignmentCommandParameter());
                        writer.Write("AssignmentCommandParameter2", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, assignmentCommandInfo));
                        break;

                    case AssignmentCommandType.RaiseMultiColorToGoalSD:
                    case AssignmentCommandType.RaiseMultiColorToGoalHSI:
                        // Each raise parameter is read by type rather than by index and cast to
                        // ushort, which keeps only the low 16 bits. Each of the three parameters
                        // must exist.
                        writer.Write("AssignmentCommandParameter1", (ushort)this.GetAssignmentCommandParameter(AssignmentCommandParameterType.LightingRaiseTo).ParameterValue);
                        writer.Write("AssignmentCommandParameter2", (ushort)this.GetAssignmentCommandParameter(AssignmentCommandParameterType.LightingRaiseTime).ParameterValue);
                        writer.Write("AssignmentCommandParameter3", (ushort)this.GetAssignmentCommandParameter(AssignmentCommandParameterType.HoldTimeRaise).ParameterValue);
                        writer.Write("AssignmentCommandParameter4", (ushort)0);
                        break;

                    case AssignmentCommandType.GoToSequenceStep:
                        writer.Write("AssignmentCommandParameter1", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(0, assignmentCommandInfo));
                        // Slot 1 is the raw child value at index 0, while the delay goes through
                        // its own processor conversion.
                        writer.Write("AssignmentCommandParameter2", this.GetProcessorValueOfDelayForGoToSequenceStep());
                        break;

                    case AssignmentCommandType.GoToState:
                        writer.Write("AssignmentCommandParameter1", this.GetProcessorValueOfFirstAssignmentCommandParameter());
                        writer.Write("AssignmentCommandParameter2", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(1, assignmentCommandInfo));
                        break;

                    default:
                        // Any TemperatureSensors command not matched above stores a temperature sensor ID and
                        // averaging state. Every other command gets the processor values of its
                        // first two parameters.
                        if (AssignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
                        {
                            // The sensor ID is split into its high and low 16 bits. For example,
                            // 0x00010002 gives Parameter1 = 1 and Parameter2 = 2. This path needs
                            // AssignableObject to be a DeviceSensorAssociation.
                            writer.Write("AssignmentCommandParameter1", (ushort)(this.GetTempratureSensorID() >> 16));                            
                            writer.Write("AssignmentCommandParameter2", (ushort)this.GetTempratureSensorID());
                            // Unlike the other slots, Parameter3 is written as a byte here.
                            writer.Write("AssignmentCommandParameter3", (byte)this.GetSensorAveragingStatusForTemperatureSensor());
                            writer.Write("AssignmentCommandParameter4", (ushort)0);
                        }
                        else
                        {
                            writer.Write("AssignmentCommandParameter1", this.GetProcessorValueOfFirstAssignmentCommandParameter());
                            writer.Write("AssignmentCommandParameter2", this.GetProcessorValueOfSecondAssignmentCommandParameter());
                        }
                        break;
                }

                // Adds child indexes 2 and 3 for every command type that has not already fully
                // filled slots 3 and 4. Examples are GoToStation, GoToLevelWithTimer, GoToState,
                // GoToSequenceStep and non-TemperatureSensors defaults. Adding a case to the switch that writes
                // slots 3 and 4 means adding its type to the exclusion list, or these writes
                // overwrite it.
                if (CanWriteOrExtractDefalutAssignmentCommandParameter())
                {
                    writer.Write("AssignmentCommandParameter3", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(2, assignmentCommandInfo));
                    writer.Write("AssignmentCommandParameter4", ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(3, assignmentCommandInfo));
                }
            }
            // Written for deleted and live assignments alike, together with the parameter type
            // list and the serialized child list that follow.
            writer.Write("AssignmentParameterData", GetAssignmentParameterData());
            // One AssignmentCommandParameterType entry is written per type. For TemperatureSensors,
            // QstSensorAveraging comes first, which matches the extra slot counted in
            // GetAssignmentParameterData.
            foreach (var assignedCommand in GetAssignmentCommandParameterType())
                writer.Write("AssignmentCommandParameterType", (ushort)assignedCommand);
            writer.Write("NeedsTransfer", NeedsTransfer);
            writer.Write("IsDimmerLocalLoad", IsDimmerLocalLoad);
            writer.Write("AssignmentCommandParameter", ChildAssignmentCommandParameterList.ToString());
            writer.Write("SmartProgrammingDefaultGUID", SmartProgrammingDefaultGUID);
            writer.Write("Xid", Xid);
        }

        internal uint GetTempratureSensorID()
        {
            // The 'as' cast yields null for any other object type, and the next member access then
            // throws NullReferenceException. Callers reach this only through the TemperatureSensors path.
            return (AssignableObject as DeviceSensorAssociation).AssociatedSensor.Id;
        }
   
        /// <summary>
        /// Builds the heat slot for wallstation settings. A zone that supports a single set point
        /// takes its value from the CoolSetPoint parameter, and other zones use HeatSetPoint.
        /// </summary>
        internal ushort GetHvacHeatSetPoint()
        {
            AssignmentCommandParameter heatSetPoint = null;
            var obj = AssignableObject as HVACZone;
            if (obj != null && obj.DoesSupportSingleSetPoint)
            {
                heatSetPoint = this.GetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetPoint);
            }
            else
            {
                heatSetPoint = this.GetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetPoint);
            }
            // HvacSetpointStateEnum must be present, since it is read without a null check. Any
            // state other than SetPointEnable leaves the result at ushort.MaxValue.
            var presetTypeParam = GetAssignmentCommandParameter(AssignmentCommandParameterType.HvacSetpointStateEnum);
            ushort setPointValue = ushort.MaxValue;

            if (presetTypeParam.ParameterValue == (int) SetpointState.SetPointEnable)
            {
                // When the set point carries a multiply factor, the stored integer is tenths. For
                // example, 725 becomes 72.5 before conversion.
                if (this.DoesSetPointHaveMultiplyFactor)
                    setPointValue = Utilities.ConvertToQ87Format(((double)heatSetPoint.ParameterValue / 10));
                else
                    setPointValue = Utilities.ConvertToQ87Format(((double)heatSetPoint.ParameterValue));
            }
            return setPointValue;
        }

        /// <summary>
        /// Reads the Level parameter as the averaging state, defaulting to UnEmphasized when it is
        /// absent. The byte cast keeps only the low 8 bits, and any state above Emphasized is
        /// clamped to Emphasized.
        /// </summary>
        internal SensorEmphasisState GetSensorAveragingStatusForTemperatureSensor()
        {
            var averageStatus = SensorEmphasisState.UnEmphasized;            
            AssignmentCommandParameter parameter = this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level);
            if(parameter != null)
            {
                averageStatus = (SensorEmphasisState)((byte)parameter.ParameterValue);
                if(averageStatus > SensorEmphasisState.Emphasized)
                {
                    averageStatus = SensorEmphasisState.Emphasized;
                }
            }
            return averageStatus;
        }

        /// <summary>
        /// Same flow as GetHvacHeatSetPoint but always reads CoolSetPoint. The CoolSetPoint
        /// parameter must exist when the state is enabled, because it is dereferenced there.
        /// </summary>
        internal ushort GetHvacCoolSetPoint()
        {
            ushort setPointValue = ushort.MaxValue;
            var obj = this.GetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetPoint);
            var presetTypeParam = GetAssignmentCommandParameter(AssignmentCommandParameterType.HvacSetpointStateEnum);
            if (presetTypeParam.ParameterValue == (int) SetpointState.SetPointEnable)
            {
                if (this.DoesSetPointHaveMultiplyFactor)
                    setPointValue = Utilities.ConvertToQ87Format(((double)obj.ParameterValue / 10));
                else
                    setPointValue = Utilities.ConvertToQ87Format(((double)obj.ParameterValue));
            }
            return setPointValue;
        }

        /// <summary>
        /// Fan speed goes in the high byte and the operating fan mode in the low byte. A missing
        /// mode falls back to HVACFanValue.None. For example, speed 2 and mode 1 give 0x0201 = 513.
        /// HvacFanSpeedValue must exist.
        /// </summary>
        internal ushort GetHvacOperatingFanModeData()
        {
            ushort operatingFanModeData;
            var operatingFanMode = GetAssignmentCommandParameter(AssignmentCommandParameterType.HvacOperatingFanMode);
            var fanSpeedValue = GetAssignmentCommandParameter(AssignmentCommandParameterType.HvacFanSpeedValue);
            if (operatingFanMode != null)
                operatingFanModeData = (ushort)((fanSpeedValue.ParameterValue << 8) + operatingFanMode.ParameterValue);
            else
                operatingFanModeData = (ushort)((fanSpeedValue.ParameterValue << 8) + (int)HVACFanValue.None);
            return operatingFanModeData;
        }
        /// <summary>
        /// Returns the schedule state cast to ushort, or ushort.MaxValue when the parameter is
        /// absent.
        /// </summary>
        internal ushort GetHvacScheduleStateData()
        {
            var hvacScheduleStateData = GetAssignmentCommandParameter(AssignmentCommandParameterType.HvacScheduleState);
            ushort scheduleStateData = ushort.MaxValue;

            if (hvacScheduleStateData != null)
            {
                scheduleStateData = (ushort)hvacScheduleStateData.ParameterValue;
            }
            return scheduleStateData;
        }
        /// <summary>
        /// A system mode value of 0 returns ushort.MaxValue. Any other value, or a missing mode
        /// parameter, reads the requested parameter, which must then exist.
        /// </summary>
        public ushort GetHVACGoToSystemModeHeatCoolSetPoint(AssignmentCommandParameterType assignmentCommandParameterType)
        {
            ushort heatCoolSetPointValue = 0;
            var presetTypeParam = GetAssignmentCommandParameter(AssignmentCommandParameterType.HVACSystemMode);
            if (presetTypeParam != null && presetTypeParam.ParameterValue == 0)
            {
                heatCoolSetPointValue = ushort.MaxValue;
            }
            else
            {
                heatCoolSetPointValue = (ushort)this.GetAssignmentCommandParameter(assignmentCommandParameterType).ParameterValue;
            }

            return heatCoolSetPointValue;
        }
        /// <summary>
        /// Always returns ushort.MaxValue, which fixes the low byte of the system mode Parameter2
        /// at 0xFF.
        /// </summary>
        public ushort GetHVACGoToSystemModeGreenOffset()
        {

            return ushort.MaxValue;
        }
        /// <summary>
        /// Returns AssignableObject unchanged, except for a TemperatureSensors sensor association whose parent is
        /// a ThirdPartyDevice. That case maps to the zone of the device's first assigned switch
        /// leg, and First throws InvalidOperationException when the device has no assigned switch
        /// leg.
        /// </summary>
        internal ProjectDomainObjectBase GetProcessorAssignableObject()
        {
            ProjectDomainObjectBase processorAssignableObject = (ProjectDomainObjectBase)AssignableObject;
            if (AssignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
            {
                var deviceSensorAssociation = processorAssignableObject as DeviceSensorAssociation;
                if (deviceSensorAssociation != null && deviceSensorAssociation.BelridorParent is ThirdPartyDevice)
                    processorAssignableObject = ((ThirdPartyDevice)(deviceSensorAssociation.BelridorParent)).GetAssignedSwitchLegs().First().AssociatedZone;
            }
            return processorAssignableObject;
        }

        internal AssignmentCommandType GetProcessorAssignmentCommandType()
        {
            AssignmentCommandType processorAssignmentCommandType = AssignmentCommandType.DirectAssignCommand;
            var assignmentCommandInfo = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(AssignmentCommandType);
            if (assignmentCommandInfo != null)
                processorAssignmentCommandType = assignmentCommandInfo.AssignmentCommandTypeToReturn;

            return processorAssignmentCommandType;
        }

        /// <summary>
        /// Gives two bytes per parameter. TemperatureSensors reserves one extra parameter for QstSensorAveraging,
        /// so 3 child parameters give 6, or 8 for TemperatureSensors. Convert.ToByte throws OverflowException once
        /// the product passes 255.
        /// </summary>
        internal byte GetAssignmentParameterData()
        {
            byte assignmentParameterData;
            if (AssignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
            {
                assignmentParameterData = Convert.ToByte((ChildAssignmentCommandParameterList.Count + 1) * 2);
            }
            else
                assignmentParameterData = Convert.ToByte(this.ChildAssignmentCommandParameterList.Count * 2);
            return assignmentParameterData;
        }

        /// <summary>
        /// Lists parameter types in write order, with the TemperatureSensors averaging type first, then the child
        /// parameters in list order.
        /// </summary>
        internal List<AssignmentCommandParameterType> GetAssignmentCommandParameterType()
        {
            List<AssignmentCommandParameterType> assignedAssignmentCommandParameter = new List<AssignmentCommandParameterType>();
            if (AssignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
            {
                assignedAssignmentCommandParameter.Add( AssignmentCommandParameterType.QstSensorAveraging);
            }            
            foreach (var cmdParam in this.ChildAssignmentCommandParameterList.GetReadOnlyAssignmentCommandParameters())
            {
                assignedAssignmentCommandParameter.Add(cmdParam.ParameterType);
            }
            return assignedAssignmentCommandParameter;
        }

        /// <summary>
        /// Chooses the processor value of the first parameter, checking the branches in order. The
        /// processor target must be an AssignableObjectBase, because its ControlType is read
        /// without a null check.
        /// </summary>
        internal ushort GetProcessorValueOfFirstAssignmentCommandParameter()
        {
            AssignmentCommandParameterInfo.AssignmentCommandInfo assignmentCommandInfo = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(this.AssignmentCommandType);
            ushort processorValue = 0;
            AssignableObjectBase processorAssignableObject = this.GetProcessorAssignableObject() as AssignableObjectBase;

            // For GoToLevel on colour-tunable lighting, the raw index-0 value is turned into a
            // colour temperature percentage and then a processor level. A target that is not a
            // Zone is cast to SwitchLeg, which throws InvalidCastException for any other type.
            if (assignmentCommandType == AssignmentCommandType.GotoLevel && processorAssignableObject.ControlType == ControlType.ColorTunableLighting)
            {
                ushort ctPct;
                var zoneObject = processorAssignableObject as Zone;
                if (zoneObject != null)
                {
                    ctPct = zoneObject.GetColorTempPercentage((ushort) this.ChildAssignmentCommandParameterList
                        .GetAssignmentCommandParameter(0, assignmentCommandInfo).ParameterValue);
                }
                else
                {
                    ctPct = ((SwitchLeg)processorAssignableObject).GetColorTempPercentage((ushort)this.ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(0, assignmentCommandInfo).ParameterValue);
                }
                
                processorValue = Utilities.CalculateProcessorLevel(ctPct);
            }
            else if (assignmentCommandType == AssignmentCommandType.ToggleColorLock && processorAssignableObject.ControlType == ControlType.Load)
            {
                // A ToggleColorLock aimed at a load uses the LoadLevel parameter, or 0 when it has
                // no value.
                processorValue = (ushort)this.GetAssignmentCommandParameterValue(AssignmentCommandParameterType.LoadLevel).GetValueOrDefault();
            }
            else if (processorAssignableObject is TimeClock && ((TimeClock)(processorAssignableObject)).TimeClockType == TimeClockType.VacationMode)
            { 
                // For a vacation-mode time clock, an index-0 value equal to Sunday is written as
                // Monday, and any other day is written unchanged.
                processorValue = ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(0, assignmentCommandInfo); 
                if( processorValue == (ushort)Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType.Sunday) 
                    processorValue = (byte)Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType.Monday; 
            } 
            else
            { 
                processorValue = ChildAssignmentCommandParameterList.GetAssignmentCommandParamterValue(0, assignmentCommandInfo); 
            } 
            return processorValue;
        }

        /// <summary>
        /// True only for non-TemperatureSensors command types whose case does not already fill slots 3 and 4.
        /// WriteProperties relies on this to decide whether it appends child indexes 2 and 3.
        /// </summary>
        private bool CanWriteOrExtractDefalutAssignmentCommandParameter()
        {
            return AssignmentCommandType != AssignmentCommandType.GoToHvacWallstationSettings && AssignmentCommandType != AssignmentCommandType.RaiseMultiColorToGoalSD &&
                 AssignmentCommandType != AssignmentCommandType.RaiseMultiColorToGoalHSI && AssignmentCommandType != AssignmentCommandType.GoToHvacSystemModeSettings &&
                  AssignmentCommandType != AssignmentCommandType.GoToTimedLevel && AssignmentCommandType != AssignmentCommandType.ColorLevelAssignCommand &&
                  AssignmentCommandType != AssignmentCommandType.AirAssignCommand && AssignmentCommandType != AssignmentCommandType.GoToWhiteTunableLevel
                  && AssignmentCommandGroup != AssignmentCommandGroup.TemperatureSensors;
        }

        /// <summary>
        /// The target's parameters are cleared first, so parameters it had that the source lacks do
        /// not survive the copy. The cast throws if the target is not a PresetAssignment.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            PresetAssignment targetLightingPreset = (PresetAssignment)target;
            targetLightingPreset.ClearAssignmentCommandParameters();
            targetLightingPreset.SmartProgrammingDefaultGUID = this.SmartProgrammingDefaultGUID; 
            PasteAllIn(targetLightingPreset);
        }

        private void PasteAllIn(PresetAssignment presetAssignment)
        {
            foreach (var assignmentCommandParameter in ChildAssignmentCommandParameterList.GetReadOnlyAssignmentCommandParameters())
            {
                // Each value is passed through the white-tunable adjustment before it is set on
                // the target, so the copy can differ from the source value.
                int paramValue = GetUpdatedAssignmentCommandParameterForWhiteTunableLoad(assignmentCommandParameter.ParameterType, assignmentCommandParameter.ParameterValue);
                presetAssignment.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, paramValue);
            }
        }

        /// <summary>
        /// The do-while reads rows of the current result set before moving on, so every result set
        /// the reader returns is consumed. Each row becomes a cached object or returns the cached
        /// one.
        /// </summary>
        public static void LoadAllObjectsFromDB(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullParameterNotAllowed, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #region Revert Functionality
        /// <summary>
        /// Restores each backed-up key. Any key without a case here throws NotSupportedException,
        /// so a new key added to the backup needs a matching case. Several cases also reset
        /// AssignmentCommandType, and the type left in place depends on which of those keys is
        /// enumerated last.
        /// </summary>
        public override void CancelChanges()
        {
            foreach (string propertyDictionaryKey in propertyDictionary.Keys)
            {
                switch (propertyDictionaryKey)
                {
                    case "AssignmentCommandType":
                        this.SetPropertyInternal(propertyDictionaryKey, propertyDictionary[propertyDictionaryKey]);
                        break;
                    case "LevelAssignmentCommandParameter":
                        // Restoring a level also forces the command type back to GoToLevel before
                        // the value is set.
                        this.SetPropertyInternal("AssignmentCommandType", InfoObjects.ReferenceInfo.AssignmentCommandType.GotoLevel);
                        this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level);
                        this.SetAssignmentCommandParameter(AssignmentCommandParameterType.Level, (int)propertyDictionary[propertyDictionaryKey]);
                        break;
                    case "SwitchedLevelAssignmentCommandParameter":
                        this.SetPropertyInternal("AssignmentCommandType", InfoObjects.ReferenceInfo.AssignmentCommandType.RunSceneByIndex);
                        this.GetAssignmentCommandParameter(AssignmentCommandParameterType.LoadLevel);
                        this.SetAssignmentCommandParameter(AssignmentCommandParameterType.LoadLevel, (int)propertyDictionary[propertyDictionaryKey]);
                        break;
                    case "FadeAssignmentCommandParameter":
                        this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Fade);
                        this.SetAssignmentCommandParameter(AssignmentCommandParameterType.Fade, (int)propertyDictionary[propertyDictionaryKey]);
                        break;
                    case "DelayAssignmentCommandParameter":
                        this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Delay);
                        this.SetAssignmentCommandParameter(AssignmentCommandParameterType.Delay, (int)propertyDictionary[propertyDictionaryKey]);
                        break;
                    case "ColorLevelAssignmentCommandParameter":
                        this.SetPropertyInternal("AssignmentCommandType", InfoObjects.ReferenceInfo.AssignmentCommandType.SetColorTuningStatus);
                        this.GetAssignmentCommandParameter(AssignmentCommandParameterType.ColorTemprature);
                        this.SetAssignmentCommandParameter(AssignmentCommandParameterType.ColorTemprature, (int)propertyDictionary[propertyDictionaryKey]);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Collects the current values of backed-up properties that differ from their backup. When
        /// the command type itself has changed, the loop stops after that key, so entries found
        /// earlier stay and later keys are not checked. Unknown keys are skipped here rather than
        /// rejected.
        /// </summary>
        public Dictionary<string, object> GetDirtyPropertiesFromBackupDictionary()
        {
            Dictionary<string, object> dictionaryOfDirtyProperties = new Dictionary<string, object>();
            bool changeTypeFlag = false;
            foreach (string propertyDictionaryKey in propertyDictionary.Keys)
            {
                switch (propertyDictionaryKey)
                {
                    case "AssignmentCommandType":
                        // Equals on boxed values matches only when both sides have the same
                        // runtime type and value. A backup stored as a different type therefore
                        // always counts as dirty.
                        if (!CompareProperty(propertyDictionaryKey, this.AssignmentCommandType,
                            propertyDictionary[propertyDictionaryKey]))
                        {
                            dictionaryOfDirtyProperties.Add("AssignmentCommandType", this.assignmentCommandType);
                            changeTypeFlag = true;
                        }
                        break;
                    case "LevelAssignmentCommandParameter":
                        // The parameter for each key must exist, because ParameterValue is read
                        // without a null check.
                        if (!CompareProperty(propertyDictionaryKey,this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level).ParameterValue, propertyDictionary[propertyDictionaryKey]))
                        {
                            dictionaryOfDirtyProperties.Add(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Level).ParameterValue);
                        }
                        break;
                    case "SwitchedLevelAssignmentCommandParameter":
                        if (!CompareProperty(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.LoadLevel).ParameterValue, propertyDictionary[propertyDictionaryKey]))
                        {
                            dictionaryOfDirtyProperties.Add(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.LoadLevel).ParameterValue);
                        }
                        break;
                    case "FadeAssignmentCommandParameter":
                        if (!CompareProperty(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Fade).ParameterValue, propertyDictionary[propertyDictionaryKey]))
                        {
                            dictionaryOfDirtyProperties.Add(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Fade).ParameterValue);
                        }
                        break;
                    case "DelayAssignmentCommandParameter":
                        if (!CompareProperty(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Delay).ParameterValue, propertyDictionary[propertyDictionaryKey]))
                        {
                            dictionaryOfDirtyProperties.Add(propertyDictionaryKey, this.GetAssignmentCommandParameter(AssignmentCommandParameterType.Delay).ParameterValue);
                        }
                        break;
                    case "ColorLevelAssignmentCommandParameter":
                        this.ComparePropertiesAndAddToDictionaryIfDirty(
                                propertyDictionaryKey,
                                this.GetAssignmentCommandParameter(AssignmentCommandParameterType.ColorTemprature).ParameterValue,
                                propertyDictionary[propertyDictionaryKey],
                                dictionaryOfDirtyProperties);
                        break;
                }
                if (changeTypeFlag)
                    break;
            }
            return dictionaryOfDirtyProperties;
        }

        /// <summary>
        /// Same comparison as CompareProperty, followed by the Add. The keys come from a
        /// dictionary, so Add never sees a duplicate key here.
        /// </summary>
        private void ComparePropertiesAndAddToDictionaryIfDirty(string propertyName, object newValue, object oldValue, Dictionary<string, object> dictionaryOfDirtyProperties)
        {
            if (!newValue.Equals(oldValue))
                dictionaryOfDirtyProperties.Add(propertyName, newValue);
        }

        private bool CompareProperty(string propertyName, object newValue, object oldValue)
        {
            return newValue.Equals(oldValue);
        }
        #endregion
        internal void AdjustHvacProgramming()
        {
            //HVAC temperatures are increments or decrements of the thermostat's current temperature, not absolute values.
            //This means, a +1 value for the Raise To parameter will always refer to a proposed temperature that's one degree higher than the thermostat's current temperature, not the number one.
            //The same concept applies to the Lower To parameter.
            //Since temperature units can be changed later in Designer, these parameters are always saved and always processed as Fahrenheit only.
            //When generating the report, temperatures will be converted from Fahrenheit to Celsius as necessary.
            Zone obj = this.AssignableObject as Zone;
            // Runs only for HVAC zones that have an assigned fixture. Other assignments are left
            // untouched.
            if (obj != null && obj.ControlType == ControlType.HeatingVentilationAirConditioning)
            {
                var hvacFixture = obj.GetFirstAssignedFixture();
                if (hvacFixture != null)
                {
                    var raiseToForHvacSystemMode = GetAssignmentCommandParameter(AssignmentCommandParameterType.RaiseTo);
                    // RaiseTo is converted only when the fixture uses Celsius. The value goes
                    // through relative Celsius and back to relative Fahrenheit, and the result is
                    // stored as an int.
                    if (raiseToForHvacSystemMode != null && hvacFixture.LoadType.IsHvac() && hvacFixture.TemperatureUnits == TemperatureUnitType.Celsius)
                    {
                        var raiseTo = TemperatureConverter.GetRelativeFahrenheit(TemperatureConverter.GetRelativeCelsius(raiseToForHvacSystemMode.ParameterValue));
                        this.SetAssignmentCommandParameter(AssignmentCommandParameterType.RaiseTo, (int)raiseTo);
                    }


                    var heatSetPoint = this.GetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetPointLevel);
                    var coolSetPoint = this.GetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetPointLevel);
                    if (heatSetPoint != null && coolSetPoint != null)
                    {
                        double heatSetPointValue = Convert.ToDouble(heatSetPoint.ParameterValue);
                        double coolSetPointValue = Convert.ToDouble(coolSetPoint.ParameterValue);
                        // The fixture adjusts both set points through ref, using the
                        // multiply-factor flag to read them as tenths or whole values.
                        hvacFixture.CalibrateSetPointsForCelsius(ref heatSetPointValue, ref coolSetPointValue, this.DoesSetPointHaveMultiplyFactor);
                        // Both writes happen inside the block returned by SuspendValidationsBlock
                        // and disposed right after them, so the pair is written as one step.
                        using (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                        {
                            // Math.Round uses banker's rounding by default, so 72.5 becomes 72 and
                            // 73.5 becomes 74.
                            this.SetAssignmentCommandParameter(AssignmentCommandParameterType.HeatSetPointLevel, (int)Math.Round(heatSetPointValue));
                            this.SetAssignmentCommandParameter(AssignmentCommandParameterType.CoolSetPointLevel, (int)Math.Round(coolSetPointValue));
                        }
                    }
                }
            }
        }
    }
}
