/*
 * Converts runtime and configuration property values between in-memory objects and the binary
 * payloads that pass through GulliverProtocolReader and GulliverProtocolWriter, and maps property
 * changes to activity types, activity groups and an I18N actor key. Each read or write method is a
 * single switch on the property number. The switch picks the field widths, their order and any
 * level conversion done through the compiler Utilities. Unlisted numbers write nothing or return
 * null. Paired properties carry two copies of a value, and readers keep the second. The mapping
 * methods chain: a property number yields activity types, and an activity type yields its group
 * and its actor string key.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.HVAC;
using System.Windows;
using Point = System.Windows.Point;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Utilities = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities;

	/// <summary>
	/// Holds no per-call state. The only instance field is the string reader, so the shared object
	/// returned by Instance serves every conversion. The activity-type lookups are static and need
	/// no instance at all.
	/// </summary>
	public class RuntimePropertyConverter
	{

        /// <summary>
        /// Localized string reader obtained once, when the static initializer builds the single
        /// instance, so every caller shares the same reader.
        /// </summary>
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Singleton object reference.
        /// </summary>
        private static RuntimePropertyConverter instance = new RuntimePropertyConverter();

        /// <summary>
        /// Constructor for this singleton class.
        /// </summary>
        private RuntimePropertyConverter() { }

        /// <summary>
        /// Instance of this singleton class serving as its public interface.
        /// </summary>
        public static RuntimePropertyConverter Instance
        {
            // Always returns the object created by the static field initializer. The private
            // constructor means no second instance can be made, and the runtime runs that
            // initializer before the first access.
            get { return instance; }
        }

 		/// <summary>
 		/// Convenience overload that forwards with writeCurrentValue set to true. The paired
 		/// properties that check the flag (DeviceState, OccupiedLevel, ActiveVariableState and the
 		/// rest) are therefore written as two copies of the same value. That is the layout
 		/// ReadRuntimeProperty expects when it discards the first copy and returns the second.
 		/// </summary>
 		public void WriteRuntimeProperty(
		    uint objectId, 
		    ObjectType objectType, 
		    RuntimePropertyNumberEnum propertyNumber, 
            GulliverProtocolWriter writer, 
            object value)
		{
            WriteRuntimeProperty(objectId, objectType, propertyNumber, writer, value, true);
		}



        /// <summary>
        /// Serializes one runtime property value by switching on the property number. The case
        /// decides the width (byte, sbyte, ushort, uint, bool, raw bytes or a composite's own
        /// WriteTo). It also decides whether objectId and objectType are needed to convert a level
        /// through Utilities.CalculateProcessorLevel. Only the value is written; the property
        /// number or header is not written here. The Convert calls throw OverflowException when a
        /// value does not fit, for example 300 for a byte property. A Convert call on a null value
        /// writes 0.
        /// </summary>
        public void WriteRuntimeProperty(
            uint objectId, 
            ObjectType objectType, 
            RuntimePropertyNumberEnum propertyNumber, 
            GulliverProtocolWriter writer, 
            object value, 
            bool writeCurrentValue)
        {
            // A missing writer is not treated as an error: nothing is written and no exception is
            // raised.
            if (writer == null)
            {
                return;
            }

            switch (propertyNumber)
            {
                case RuntimePropertyNumberEnum.Identify:
                case RuntimePropertyNumberEnum.OccupancyStatus:
                case RuntimePropertyNumberEnum.SensorFaultState:
                case RuntimePropertyNumberEnum.DeviceResponseState:
                case RuntimePropertyNumberEnum.UpdateProgress:
                case RuntimePropertyNumberEnum.LoadShedEnabled:
                case RuntimePropertyNumberEnum.HVACEcoMode:
                case RuntimePropertyNumberEnum.HVAC_FAN_MODE:
                case RuntimePropertyNumberEnum.HVAC_OPERATING_MODE:
                case RuntimePropertyNumberEnum.HVAC_SYSTEM_MODE:
                case RuntimePropertyNumberEnum.HVAC_SCHEDULE_STATUS:
                case RuntimePropertyNumberEnum.HVACCallStatus:
                case RuntimePropertyNumberEnum.HyperionThresholdMode:
                case RuntimePropertyNumberEnum.TimeclockEventEnableState:
                case RuntimePropertyNumberEnum.HVAC_FAN_STATUS:
                case RuntimePropertyNumberEnum.SunOnFacade:
                case RuntimePropertyNumberEnum.HVACRelativeHumidity:
                case RuntimePropertyNumberEnum.FutureHyperionMode:
                case RuntimePropertyNumberEnum.CurrentHyperionMode:
                case RuntimePropertyNumberEnum.HyperionEnableState:
                case RuntimePropertyNumberEnum.ControlStationState:
                case RuntimePropertyNumberEnum.SensorGroupFaultState:
                    // One-byte states and enumerations. Convert.ToByte accepts a boxed enum, a
                    // bool (true becomes 1) or an int. A value above 255 or below 0 throws
                    // OverflowException rather than wrapping.
                    writer.Write(Convert.ToByte(value));
                    break;
                // The layout is delegated to ShadeLevel.WriteTo. The as-cast yields null for a
                // value of any other type, and calling WriteTo on that null throws
                // NullReferenceException, so the value must be a ShadeLevel. ReadRuntimeProperty
                // rebuilds it through the ShadeLevel reader constructor.
                case RuntimePropertyNumberEnum.FutureShadeLevel:
                    (value as ShadeLevel).WriteTo(writer);
                    break;
                case RuntimePropertyNumberEnum.DeviceState:
                case RuntimePropertyNumberEnum.PartitionWallState:
                case RuntimePropertyNumberEnum.TimeclockEnableState:
                    // Paired one-byte properties. With writeCurrentValue true the same byte is
                    // written twice, so a state of 2 becomes the bytes 2, 2; with false only one
                    // byte is written. ReadRuntimeProperty reads two bytes for DeviceState,
                    // PartitionWallState and TimeclockEnableState and returns the second.
                    if (writeCurrentValue)
                    {
					    writer.Write(Convert.ToByte(value));
                    }
					writer.Write(Convert.ToByte(value));
					break;
                // HyperionEnableStateData and HyperionModeData own their layouts through WriteTo
                // and ReadFrom, so a change to either layout belongs in those two methods. A value
                // of another type becomes null through the as-cast, and the call then throws.
                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                    (value as HyperionEnableStateData).WriteTo(writer);
                    break;
                case RuntimePropertyNumberEnum.HyperionModeData:
                    (value as HyperionModeData).WriteTo(writer);
                    break;
                // Signed single byte. Convert.ToSByte accepts -128 to 127, so a value of 200
                // throws OverflowException. ReadRuntimeProperty returns this property as a boxed
                // sbyte.
                case RuntimePropertyNumberEnum.CurrentLoadShedAmount:
                    writer.Write(Convert.ToSByte(value));
                    break;
                case RuntimePropertyNumberEnum.HyperionReenableTime:
                case RuntimePropertyNumberEnum.PhotoValue:
                case RuntimePropertyNumberEnum.TemporaryTargetSetPoint:
                case RuntimePropertyNumberEnum.ShadowSensorReading:
                case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                case RuntimePropertyNumberEnum.DarkModulatedThreshold:
                case RuntimePropertyNumberEnum.BrightnessThreshold:
                case RuntimePropertyNumberEnum.HyperionBrightOverridePosition:
                case RuntimePropertyNumberEnum.HyperionDarkOverridePosition:
                case RuntimePropertyNumberEnum.HyperionVisorPosition:
                case RuntimePropertyNumberEnum.HyperionVisorThreshold:
                case RuntimePropertyNumberEnum.TimeClockEventTime:
                case RuntimePropertyNumberEnum.KeypadButtonInfo:
                case RuntimePropertyNumberEnum.SensorGroupReading:
                    // Sixteen-bit values written as they are, with no level conversion.
                    // Convert.ToUInt16 rejects negatives and anything above 65535 with
                    // OverflowException.
                    writer.Write(Convert.ToUInt16(value));
                    break;
                // Scene selection is two 16-bit fields: scene number, then originator feature. The
                // value must be a SelectSceneInfo; otherwise the as-cast gives null and reading
                // SceneNumber throws. The read side treats the originator as optional, so a
                // payload that holds only the scene number still decodes.
                case RuntimePropertyNumberEnum.SceneSelect:
                    SelectSceneInfo sceneInfo = value as SelectSceneInfo;
                    writer.Write(Convert.ToUInt16(sceneInfo.SceneNumber));
                    writer.Write(Convert.ToUInt16(sceneInfo.OriginatorFeature));
                    break;
                case RuntimePropertyNumberEnum.OccupancyActiveState:
                case RuntimePropertyNumberEnum.OccupiedLevel:
                case RuntimePropertyNumberEnum.UnoccupiedLevel:
                case RuntimePropertyNumberEnum.DaylightingTargetSetPointLevel:
                    {
                        // Same doubled layout as the one-byte paired group, but with 16-bit
                        // values. An occupied level of 80 with writeCurrentValue true becomes two
                        // ushorts of 80. The read side skips the first ushort and returns the
                        // second.
                        if (writeCurrentValue)
                        {
                            writer.Write(Convert.ToUInt16(value));
                        }
                        writer.Write(Convert.ToUInt16(value));
                        break;
                    }
                case RuntimePropertyNumberEnum.Level:
                case RuntimePropertyNumberEnum.TargetLightLevelWithoutBlinkWarn:
                    // The level travels in processor units. CalculateProcessorLevel converts the
                    // domain level using the object id and type, and the 16-bit originator feature
                    // follows it. The value must be a LightLevelInfo; its Level goes through
                    // Convert.ToUInt32 before the conversion.
                    LightLevelInfo levelInfo = value as LightLevelInfo;
                    writer.Write(Utilities.CalculateProcessorLevel(objectId, objectType, Convert.ToUInt32(levelInfo.Level)));
                    writer.Write(Convert.ToUInt16(levelInfo.OriginatorFeature));
                    break;

                case RuntimePropertyNumberEnum.SwitchLegControllerErrorLevel:
                case RuntimePropertyNumberEnum.HVACTemperatureQFormat:
                case RuntimePropertyNumberEnum.HVACCoolSetPointQFormat:
                case RuntimePropertyNumberEnum.HVACHeatSetPointQFormat:
                case RuntimePropertyNumberEnum.HVACSingleSetPointQFormat:
                case RuntimePropertyNumberEnum.HVACPositiveDriftQFormat:
                case RuntimePropertyNumberEnum.HVACNegativeDriftQFormat:
                    // HVAC temperatures, set points and drifts keep their fixed-point encoding on
                    // the wire. This case writes the ushort unchanged and the matching read
                    // returns the same raw ushort, so neither direction converts to degrees.
                    writer.Write(Convert.ToUInt16(value));
                    break;
                
                case RuntimePropertyNumberEnum.CURRENT_LEVEL:
                case RuntimePropertyNumberEnum.Tilt:
                case RuntimePropertyNumberEnum.DaylightingCapAtGainGroupLevel:
                    // Levels without an originator field: the value goes straight through
                    // CalculateProcessorLevel. The read side converts CURRENT_LEVEL, Tilt and
                    // DaylightingCapAtGainGroupLevel back with the roof-value conversion for the
                    // same object id and type. Both sides must therefore be given the same object.
                    writer.Write(Utilities.CalculateProcessorLevel(objectId, objectType, Convert.ToUInt32(value)));
                    break;

                case RuntimePropertyNumberEnum.TargetSetPoint:
				case RuntimePropertyNumberEnum.LampHoursUsed:
				case RuntimePropertyNumberEnum.LampHoursRemaining:
					// Thirty-two-bit unsigned values. Convert.ToUInt32 throws OverflowException
					// for a negative such as -1 instead of writing 4294967295.
					writer.Write(Convert.ToUInt32(value));	
					break;
    
                case RuntimePropertyNumberEnum.ActiveVariableState:
                    // Doubled 32-bit layout, like the other paired groups: two copies when
                    // writeCurrentValue is true, one when it is false. ReadRuntimeProperty
                    // discards the first uint and returns the second.
                    if (writeCurrentValue)
                    {
                        writer.Write(Convert.ToUInt32(value));
                    }
				    writer.Write(Convert.ToUInt32(value));
					break;

                case RuntimePropertyNumberEnum.SetupTempGroup:
                    // Group setup is a uint followed by a ushort, both taken from a uint array.
                    // The cast on the second element keeps only its low 16 bits, so 70000 is
                    // written as 4464 (70000 - 65536). The array needs at least two entries or
                    // indexing throws IndexOutOfRangeException. ReadRuntimeProperty rebuilds the
                    // same two-element array.
                    uint[] uints = new uint[2];
                    uints = (uint[])value;
                    writer.Write(uints[0]);
                    writer.Write((ushort)uints[1]);
                    break;
				case RuntimePropertyNumberEnum.DeviceComponentState:
                case RuntimePropertyNumberEnum.LinkDeviceBitMap:
                    // Raw byte arrays are passed to the writer as given. ReadRuntimeProperty takes
                    // everything up to the end of the stream for these properties, so these bytes
                    // must be the last thing in the payload.
                    writer.Write((byte[])value);
					break;
				case RuntimePropertyNumberEnum.AreaLightingState:
				case RuntimePropertyNumberEnum.AreaOnOff:
					// Boolean area states. Convert.ToBoolean accepts a bool or a number (any
					// nonzero number becomes true) and maps null to false.
					writer.Write(Convert.ToBoolean(value));
					break;
				case RuntimePropertyNumberEnum.HVACPower:
				case RuntimePropertyNumberEnum.FailedBallastsCount:
				case RuntimePropertyNumberEnum.CountdownTimeout:
				case RuntimePropertyNumberEnum.MaxDimmableLoad:
				case RuntimePropertyNumberEnum.SquareFeet:
				case RuntimePropertyNumberEnum.PowerUsageBySquareFeet:
				case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
				case RuntimePropertyNumberEnum.MaxPower:
				case RuntimePropertyNumberEnum.AreaPower:
					// Power, count and area figures written as uint. ReadRuntimeProperty returns
					// these through ReadInt32, so code that unboxes the read value must expect an
					// int.
					writer.Write(Convert.ToUInt32(value));
					break;
                case RuntimePropertyNumberEnum.AreaNonLoadSheddingPower:
                    writer.Write(Convert.ToUInt32(value));
                    break;
                case RuntimePropertyNumberEnum.PowerAndEnergySavingsData:
                    // One property number with two layouts, chosen by object type. HVAC zones,
                    // phantom or real, carry a single uint; every other type carries a
                    // PowerAndEnergySavingsData written by its own WriteTo. The break inside the
                    // if keeps an HVAC zone from also reaching WriteTo. ReadRuntimeProperty makes
                    // the same split, so objectType must match on both sides.
                    if (objectType == ObjectType.PhantomHVACZone || objectType == ObjectType.HVACZone)
                    {
                        writer.Write(Convert.ToUInt32(value));
                        break;
                    }
                    (value as PowerAndEnergySavingsData).WriteTo(writer);
                    break;
                // Per-strategy savings map whose layout belongs to
                // EnergySavingsByStrategyMap.WriteTo and ReadFrom. A value of another type becomes
                // null through the as-cast, and the call throws.
                case RuntimePropertyNumberEnum.EnergySavingsByStrategy:
                    (value as EnergySavingsByStrategyMap).WriteTo(writer);
                    break;
				case RuntimePropertyNumberEnum.DaylightingCapAtSWLCLevel:
				case RuntimePropertyNumberEnum.AreaNumberOfLampsFailed:
					writer.Write(Convert.ToUInt16(value));
					break;
				case RuntimePropertyNumberEnum.TargetVibrancy:
				case RuntimePropertyNumberEnum.CurrentVibrancy:
				case RuntimePropertyNumberEnum.DoNotDisturbMode:
                case RuntimePropertyNumberEnum.RoomAutomationState:
                case RuntimePropertyNumberEnum.GPDRoomStatus:
                case RuntimePropertyNumberEnum.CalculatedDeviceStateForConnectedBallasts:
                case RuntimePropertyNumberEnum.CalculatedDeviceStateForConnectedDevicesWithoutBallasts:
				case RuntimePropertyNumberEnum.DALIEmergencySwitchLegStatus:
				case RuntimePropertyNumberEnum.ResponseReceivedFromLCS:
                case RuntimePropertyNumberEnum.SWLCBallastStatus:
                case RuntimePropertyNumberEnum.CalculatedDeviceState:
				case RuntimePropertyNumberEnum.SWLCLampStatus:
				case RuntimePropertyNumberEnum.CalculatedDeviceStateForConnectedDevices:
					// Single-byte status and mode values, handled like the first byte group:
					// OverflowException above 255, and 0 written for null.
					writer.Write(Convert.ToByte(value));
					break;
				case RuntimePropertyNumberEnum.VariableStates:
					// Variable states are a 32-bit count followed by key/value pairs, and the key
					// width depends on objectType: an Area map has uint keys, a Variable map
					// ushort keys. For example, the Area map {7: 2} becomes count 1, key 7 as a
					// uint, then value 2. The value must already be the dictionary type for that
					// object type or the cast throws InvalidCastException. Other object types
					// write nothing.
					if (objectType == ObjectType.Area)
                    {
                        Dictionary<uint, uint> map = (Dictionary<uint, uint>)value;
                        writer.Write((uint)map.Count);
                        foreach (KeyValuePair<uint, uint> entry in map)
                        { 
                            writer.Write(entry.Key);
                            writer.Write(entry.Value);
                        }
                    }
                    else if (objectType == ObjectType.Variable)
					{
						Dictionary<ushort, uint> map = (Dictionary<ushort, uint>)value;
						writer.Write((uint)map.Count);
						foreach (KeyValuePair<ushort, uint> entry in map)
						{
							writer.Write(entry.Key);
							writer.Write(entry.Value);
						}
					}
					break;
				case RuntimePropertyNumberEnum.DeviceDiagInfo:
					// Diagnostic info writes the reset cause as one byte, then ErrorCount and
					// ProcessorUpTime through the writer overloads for their declared types. The
					// value must be a DeviceDiagInfo, or reading the first property throws.
					DeviceDiagInfo deviceDiaginfo = value as DeviceDiagInfo;
					writer.Write((byte)deviceDiaginfo.CauseOfLastProcessorReset);
                    writer.Write(deviceDiaginfo.ErrorCount);
                    writer.Write(deviceDiaginfo.ProcessorUpTime);
					break;
				case RuntimePropertyNumberEnum.AreaLightLevelMatch:
					// A verification result is three bytes in a fixed order: state, actual level,
					// expected level. ReadRuntimeProperty reads them in that order into a new
					// VerificationStateInfo. The value must be a VerificationStateInfo, or the
					// property access throws.
					VerificationStateInfo verficationInfo = value as VerificationStateInfo;
					writer.Write(((byte)((VerificationStateInfo)verficationInfo).VerificationState));
					writer.Write(((byte)((VerificationStateInfo)verficationInfo).ActualLevel));
					writer.Write(((byte)((VerificationStateInfo)verficationInfo).ExpectedLevel));
					break;
				case RuntimePropertyNumberEnum.DaliEmergencyTestResult:
					DaliEmergencyTestResult daliEmegencyTestResult = value as DaliEmergencyTestResult;
					// The test result is flattened by DaliEmergencyTestResult.ConvertToByteArray.
					// CreateFromByteArray restores it from the rest of the stream, so it must end
					// the payload.
					writer.Write(DaliEmergencyTestResult.ConvertToByteArray(daliEmegencyTestResult));
					break;
				case RuntimePropertyNumberEnum.SWLCAlertCount:
				case RuntimePropertyNumberEnum.LeafAlertCount:
				case RuntimePropertyNumberEnum.SystemAlertCount:
				case RuntimePropertyNumberEnum.AlertCount:
					// All four alert-count properties share the byte-array form of AlertCountMap.
					// The reader passes everything up to the end of the stream to
					// CreateFromByteArray, so these bytes must come last.
					AlertCountMap alertCountMap = value as AlertCountMap;
					writer.Write(AlertCountMap.ConvertToByteArray(alertCountMap));
					break;
				case RuntimePropertyNumberEnum.SpaceUtilization:
					// A direct cast, unlike the as-casts above, so a value of another type throws
					// InvalidCastException before anything is written.
					SpaceUtilizaionData  spaceUtilizationData = (SpaceUtilizaionData)value;
					spaceUtilizationData.WriteTo(writer);
					break;
                case RuntimePropertyNumberEnum.MinimumLightLevel:
                    // The type byte is written first and the processor-converted level second.
                    // ReadRuntimeProperty reads them in the same order and converts the level back
                    // with the same object id and type.
                    MinimumLightLevelInfo minimumLightLevelInfo = value as MinimumLightLevelInfo;
                    writer.Write(Convert.ToByte(minimumLightLevelInfo.MinLightLevelType));
                    writer.Write(Utilities.CalculateProcessorLevel(objectId, objectType, Convert.ToUInt32(minimumLightLevelInfo.Level)));
                    break;
                case RuntimePropertyNumberEnum.FutureHyperionInformation:
                    // Field order must match the read case: mode byte, shade level as Level then
                    // ShowShadeLevel, countdown, then the log flag. The read side parses the shade
                    // level with the ShadeLevel reader constructor and the countdown as a 32-bit
                    // int. The two ShadeLevel fields written here must therefore follow that
                    // constructor's order.
                    HyperionInformationData hyperionInformationData = (HyperionInformationData)value;
                    writer.Write(Convert.ToByte(hyperionInformationData.FutureHyperionMode));
                    writer.Write(hyperionInformationData.FutureShadeLevel.Level);
                    writer.Write(hyperionInformationData.FutureShadeLevel.ShowShadeLevel);
                    writer.Write(hyperionInformationData.Countdown);
                    writer.Write(hyperionInformationData.IsValidToLog);                    
                    break;
                case RuntimePropertyNumberEnum.HVAC_FAULT_STATUS:
                    // Two bytes: fault status, then fault type. The HVACFaultStatusInfo reader
                    // constructor parses them back. The four HVAC fault configuration properties
                    // use the same two-byte layout.
                    HVACFaultStatusInfo hvacFaultStatusInfo = (HVACFaultStatusInfo)value;
                    writer.Write(Convert.ToByte(hvacFaultStatusInfo.FaultStatus));
                    writer.Write(Convert.ToByte(hvacFaultStatusInfo.FaultType));
                    break;
                case RuntimePropertyNumberEnum.TargetCIE1931Point:
                case RuntimePropertyNumberEnum.CurrentCIE1931Point:
                    // Chromaticity coordinates are scaled by 10000 and rounded to a whole number,
                    // so x = 0.4512 becomes 4512. ReadRuntimeProperty divides each 16-bit value by
                    // 10000 to restore 0.4512, so four decimal places are the finest resolution
                    // kept. The value must be a System.Windows.Point, or the direct cast throws.
                    Point currentCIE1931Point = (Point)value;
                    writer.Write(Convert.ToUInt16(Math.Round(currentCIE1931Point.X * 10000)));
                    writer.Write(Convert.ToUInt16(Math.Round(currentCIE1931Point.Y * 10000)));
                    break;
                case RuntimePropertyNumberEnum.TargetWarmDimCurveId:
                case RuntimePropertyNumberEnum.CurrentWarmDimCurveId:
                case RuntimePropertyNumberEnum.TargetCCT:
                case RuntimePropertyNumberEnum.CurrentCCT:
                    writer.Write(Convert.ToUInt32(value));
                    break;
                // Unlisted runtime numbers write nothing and raise nothing. A new runtime property
                // therefore needs a case here and a matching case in ReadRuntimeProperty.
                default:
                    break;
            }
        }



         /// <summary>
         /// Serializes one configuration value. writeSize is passed to the writer's two-argument
         /// Write overloads along with the value. The property number itself is not written here;
         /// the dictionary overload writes it before each call. objectId and objectType are
         /// nullable because only WhiteTuningLevel uses them, and that case reads their Value.
         /// </summary>
         public void WriteConfigurationProperty(
            Nullable<uint> objectId, 
            Nullable<ObjectType> objectType, 
            ConfigurationPropertyNumberEnum propertyNumber, 
            GulliverProtocolWriter writer, 
            object value, 
			bool  writeSize)
        {
            // No writer means no output and no error, as in the runtime writer.
            if (writer == null)
            {
                return;
            }

            switch (propertyNumber)
            {
                //Single Byte attributes
                case ConfigurationPropertyNumberEnum.OccupancyProcessingState:                    
                case ConfigurationPropertyNumberEnum.DaylightingState:
                case ConfigurationPropertyNumberEnum.DelayTimeToOff:
				case ConfigurationPropertyNumberEnum.SensorFeedback:
                case ConfigurationPropertyNumberEnum.ScalingFactor:
                case ConfigurationPropertyNumberEnum.GoalLoadShedAmount:
				case ConfigurationPropertyNumberEnum.LoadSheddingAllowed:
				case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                case ConfigurationPropertyNumberEnum.BlinkWarnTimeout:
				case ConfigurationPropertyNumberEnum.RFChannelNumber:
					// Single-byte configuration values. Convert.ToByte throws OverflowException
					// for anything outside 0 to 255, such as a delay of 256.
					writer.Write(Convert.ToByte(value), writeSize);
					break;
                //Two Byte attributes
                case ConfigurationPropertyNumberEnum.ShadeTubeRadius:
                case ConfigurationPropertyNumberEnum.ShadeFabricThickness:
                case ConfigurationPropertyNumberEnum.ShadeCloseLimit:
                case ConfigurationPropertyNumberEnum.ShadeRollerType:
                case ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius:
                case ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev:
                case ConfigurationPropertyNumberEnum.TargetLightLevel:
                case ConfigurationPropertyNumberEnum.FadeTime:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel1:
                case ConfigurationPropertyNumberEnum.TargetSetPoint2:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel2:
                case ConfigurationPropertyNumberEnum.TargetSetPoint3:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel3:
                case ConfigurationPropertyNumberEnum.TargetSetPoint4:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel4:
                case ConfigurationPropertyNumberEnum.TargetSetPoint5:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel5:
                case ConfigurationPropertyNumberEnum.TargetSetPoint6:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel6:
                case ConfigurationPropertyNumberEnum.TargetSetPoint7:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel7:
                case ConfigurationPropertyNumberEnum.TargetSetPoint8:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel8:
                case ConfigurationPropertyNumberEnum.TargetSetPoint9:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel9:
                case ConfigurationPropertyNumberEnum.TargetSetPoint10:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel10:
                case ConfigurationPropertyNumberEnum.TargetSetPoint11:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel11:
                case ConfigurationPropertyNumberEnum.TargetSetPoint12:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel12:
                case ConfigurationPropertyNumberEnum.TargetSetPoint13:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel13:
                case ConfigurationPropertyNumberEnum.TargetSetPoint14:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel14:
                case ConfigurationPropertyNumberEnum.TargetSetPoint15:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel15:
                case ConfigurationPropertyNumberEnum.TargetSetPoint16:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel16:
                case ConfigurationPropertyNumberEnum.SensorTimeout:
                case ConfigurationPropertyNumberEnum.LampPreWarningTime:
                case ConfigurationPropertyNumberEnum.AreaLightLevelThreshold:
				case ConfigurationPropertyNumberEnum.MaxSunlightPenetration:
				case ConfigurationPropertyNumberEnum.WorkSurfaceHeight:
				case ConfigurationPropertyNumberEnum.ManualOverrideTimeout:
				case ConfigurationPropertyNumberEnum.DarkOverrideHysteresis:
				case ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis:
				case ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold:
				case ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis:
				case ConfigurationPropertyNumberEnum.VisorOverrideHysteresis:
				case ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements:
				case ConfigurationPropertyNumberEnum.DarkOverrideThreshold:
				case ConfigurationPropertyNumberEnum.BrightOverrideThreshold:
				case ConfigurationPropertyNumberEnum.VisorOverrideThreshold:
				case ConfigurationPropertyNumberEnum.ExceptionSchedule:
				case ConfigurationPropertyNumberEnum.OneTimeSchedule:
				case ConfigurationPropertyNumberEnum.RunTimeClockEvent:
                    // Two-byte configuration values written with no conversion.
                    // ReadConfigurationProperty returns them as raw ushort.
                    writer.Write(Convert.ToUInt16(value), writeSize);
                    break;
                //Five Minute/3Second, single byte, Override Timeout attributes
                case ConfigurationPropertyNumberEnum.DarkOverrideDelay:
				case ConfigurationPropertyNumberEnum.HyperionReEnableDelay:                
				case ConfigurationPropertyNumberEnum.VisorOverrideDelay:
                    // Override delays pass through CalculateProcessorLevelForOverrideTimeout on
                    // the way out and through GetOverrideTimeOutValueInMinutes on the way in. The
                    // wire never holds the caller's value directly, so the two helpers must stay
                    // the inverse of each other.
                    writer.Write(Utilities.CalculateProcessorLevelForOverrideTimeout(Convert.ToUInt16(value)), writeSize);
                    break;
                case ConfigurationPropertyNumberEnum.XPJOn:
                case ConfigurationPropertyNumberEnum.XPJOff:
                    // XPJ on and off take a byte and write the result of
                    // CalculateProcessorShadeLevelFromByteValue, so a value above 255 throws in
                    // Convert.ToByte before the conversion.
                    writer.Write(Utilities.CalculateProcessorShadeLevelFromByteValue(Convert.ToByte(value)), writeSize);
                    break;
                //Eight Byte attributes
                case ConfigurationPropertyNumberEnum.LampSettings:
				// Sixty-four-bit lamp settings converted with Convert.ToUInt64; the read side
				// returns a ulong.
				writer.Write(Convert.ToUInt64(value), writeSize);
				break;
                case ConfigurationPropertyNumberEnum.HighEnd:
                    // High end and low end both convert a byte through CalculateProcessorLevel.
                    // HighEnd passes the extra ushort argument 35903, and LowEnd uses the
                    // one-argument overload. The read side converts both with
                    // GetProcessorLevelAs32BitUnsignedInteger and casts the result to byte?.
                    writer.Write(Utilities.CalculateProcessorLevel(Convert.ToByte(value), (ushort)35903), writeSize);
                    break;
                case ConfigurationPropertyNumberEnum.LowEnd:
                    writer.Write(Utilities.CalculateProcessorLevel(Convert.ToByte(value)), writeSize);
                    break;
                case ConfigurationPropertyNumberEnum.Gain:
                case ConfigurationPropertyNumberEnum.LampLifeExpectancy:
                case ConfigurationPropertyNumberEnum.TestCounter:
                    // Thirty-two-bit configuration values passed through Convert.ToUInt32;
                    // ReadConfigurationProperty returns them as uint.
                    writer.Write(Convert.ToUInt32(value), writeSize);
                    break;
				case ConfigurationPropertyNumberEnum.AreaTimeClockAlertObject:
                    uint? alertObjectId = null;
                    if (value != null)
                    {
                        alertObjectId = Convert.ToUInt32(value);
                    }
                    writer.Write(alertObjectId.Value, writeSize);
                    break;
                case ConfigurationPropertyNumberEnum.DeviceFirmwareInfo:
                    // Firmware info is written from the caller's byte array. The read case takes a
                    // fixed 20 bytes for this property.
                    writer.Write((byte[])value, writeSize);
                    break;
                case ConfigurationPropertyNumberEnum.HVACInvalidWaterTemperature:
                case ConfigurationPropertyNumberEnum.HVACFreezeProtectionActive:
                case ConfigurationPropertyNumberEnum.HVACCannotReachSetPoint:
                case ConfigurationPropertyNumberEnum.HVACChangeOverSensorMissing:
                    // The four HVAC fault configuration properties share the runtime fault layout:
                    // a status byte, then a type byte, decoded by the HVACFaultStatusInfo reader
                    // constructor. The value must be an HVACFaultStatusInfo, or the direct cast
                    // throws InvalidCastException.
                    HVACFaultStatusInfo hvacFaultStatusInfo = (HVACFaultStatusInfo)value;
                    writer.Write(Convert.ToByte(hvacFaultStatusInfo.FaultStatus));
                    writer.Write(Convert.ToByte(hvacFaultStatusInfo.FaultType));
                    break;
				case ConfigurationPropertyNumberEnum.MeterPowerUsagePercentage:
                    // The percentage is written as a single-precision float through
                    // Convert.ToSingle and read back with ReadSingle.
                    writer.Write(Convert.ToSingle(value));
					break;

				//When the property number is a withRoofValue one then it needs to be handled to get converted to the right processor level
                case ConfigurationPropertyNumberEnum.WhiteTuningLevel:
					// White-tuning levels are converted through CalculateProcessorLevel with the
					// object id and type. Both must be non-null here, because .Value on an empty
					// Nullable throws InvalidOperationException. The read side reverses the
					// conversion with the roof-value conversion.
					writer.Write(Utilities.CalculateProcessorLevel(objectId.Value, objectType.Value, Convert.ToUInt32(value)));
                    break;
				// Unlisted configuration properties write nothing.
				default:
                    break;
            }
        }
        /// <summary>
        /// /Method with a  dictionary of configurations and then payload indivisual even payload size to be written
        /// A property has to be added to this list above to handle its individual write
        /// </summary>
        public void WriteConfigurationProperty(
            Nullable<uint> objectId, 
            Nullable<ObjectType> objectType, 
            Dictionary<ConfigurationPropertyNumberEnum, object> propertyMap, 
            GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            
            // Each entry becomes the property number as a ushort followed by its value written
            // with writeSize true. Iterating Keys and then calling TryGetValue always finds the
            // value, so every key is written. A key whose value case writes nothing leaves a bare
            // property number in the payload. A null propertyMap throws NullReferenceException
            // when Keys is read.
            foreach (ConfigurationPropertyNumberEnum property in propertyMap.Keys)
            {
                object value;
                if (propertyMap.TryGetValue(property, out value))
                {
                    // The number precedes each value so the value can be matched to its decoder.
                    // ReadConfigurationProperty takes the number as a ushort, matching this width.
                    writer.Write((ushort)property);
                    WriteConfigurationProperty(objectId, objectType, property, writer, value, true);
                }
            }
        }

        /// <summary>
        /// Read Runtime Property Response
        /// </summary>
        public object ReadRuntimeProperty(uint objectID, ObjectType objectType, byte propertyNumber, GulliverProtocolReader reader)
        {
            // A null reader returns null, the same result as an unknown property number, so the
            // return value cannot tell the two apart.
            if (reader == null)
            {
                return null;
            }

            // The property number arrives as a byte and is cast to the enum, so only enum values 0
            // to 255 can be reached on this read path.
            RuntimePropertyNumberEnum property = (RuntimePropertyNumberEnum)propertyNumber;
            switch (property)
            {
                case RuntimePropertyNumberEnum.Identify:
                case RuntimePropertyNumberEnum.OccupancyStatus:
                case RuntimePropertyNumberEnum.SensorFaultState:
                case RuntimePropertyNumberEnum.DeviceResponseState:
                case RuntimePropertyNumberEnum.LoadShedEnabled:
                case RuntimePropertyNumberEnum.HyperionThresholdMode:
                case RuntimePropertyNumberEnum.TimeclockEventEnableState:
                case RuntimePropertyNumberEnum.SunOnFacade:
                case RuntimePropertyNumberEnum.SensorGroupFaultState:
                    // One-byte values come back as a boxed byte, not as their enum type, so
                    // callers convert them.
                    return reader.ReadByte();

                case RuntimePropertyNumberEnum.SEQUENCE_STATUS:
                case RuntimePropertyNumberEnum.DeviceState:
                case RuntimePropertyNumberEnum.PartitionWallState:
                    // Paired layout: the first of the two bytes is skipped and the second is
                    // returned, so the bytes 1, 3 yield 3.
                    reader.ReadByte();
                    return reader.ReadByte();

                case RuntimePropertyNumberEnum.TimeclockEnableState:
                    reader.ReadByte();
                    return reader.ReadByte();

                case RuntimePropertyNumberEnum.HyperionEnableStateData:
                    // Composite Hyperion data is parsed by the types' own ReadFrom, which must
                    // consume exactly what their WriteTo produced.
                    return HyperionEnableStateData.ReadFrom(reader);

                case RuntimePropertyNumberEnum.HyperionModeData:
                    return HyperionModeData.ReadFrom(reader);

                case RuntimePropertyNumberEnum.CurrentLoadShedAmount:
                    // Returned as a boxed sbyte, so -10 stays negative instead of turning into
                    // 246.
                    return reader.ReadSByte();

                case RuntimePropertyNumberEnum.UpdateProgress:
                case RuntimePropertyNumberEnum.HVAC_OPERATING_TEMPERATURE:
                case RuntimePropertyNumberEnum.HVACEcoMode:
                case RuntimePropertyNumberEnum.HVAC_FAN_MODE:
                case RuntimePropertyNumberEnum.HVAC_OPERATING_MODE:
                case RuntimePropertyNumberEnum.HVAC_SYSTEM_MODE:
                case RuntimePropertyNumberEnum.HVAC_SCHEDULE_STATUS:
                case RuntimePropertyNumberEnum.HVACCallStatus:
                case RuntimePropertyNumberEnum.HVAC_FAN_STATUS:
                case RuntimePropertyNumberEnum.HVACRelativeHumidity:
                case RuntimePropertyNumberEnum.FutureHyperionMode:
                case RuntimePropertyNumberEnum.CurrentHyperionMode:
                case RuntimePropertyNumberEnum.HyperionEnableState:
                    // HVAC and Hyperion modes and statuses, UpdateProgress and
                    // HVAC_OPERATING_TEMPERATURE are single bytes returned as boxed byte values.
                    return reader.ReadByte();

                case RuntimePropertyNumberEnum.FutureShadeLevel:
                    // The ShadeLevel constructor reads its own fields from the reader and advances
                    // the stream past them.
                    return new ShadeLevel(reader);

                case RuntimePropertyNumberEnum.HyperionReenableTime:
                case RuntimePropertyNumberEnum.PhotoValue:
                case RuntimePropertyNumberEnum.TemporaryTargetSetPoint:
                case RuntimePropertyNumberEnum.ShadowSensorReading:
                case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                case RuntimePropertyNumberEnum.DarkModulatedThreshold:
                case RuntimePropertyNumberEnum.BrightnessThreshold:                               
                case RuntimePropertyNumberEnum.HyperionVisorThreshold:
                case RuntimePropertyNumberEnum.TimeClockEventTime:
                case RuntimePropertyNumberEnum.HVACTemperatureQFormat:
                case RuntimePropertyNumberEnum.HVACCoolSetPointQFormat:
                case RuntimePropertyNumberEnum.HVACHeatSetPointQFormat:
                case RuntimePropertyNumberEnum.HVACSingleSetPointQFormat:
                case RuntimePropertyNumberEnum.HVACPositiveDriftQFormat:
                case RuntimePropertyNumberEnum.HVACNegativeDriftQFormat:
                case RuntimePropertyNumberEnum.SensorGroupReading:
                    // Sixteen-bit readings, thresholds, set points and HVAC fixed-point values are
                    // returned as raw ushort with no conversion.
                    return reader.ReadUInt16();

                case RuntimePropertyNumberEnum.HyperionBrightOverridePosition:
                case RuntimePropertyNumberEnum.HyperionDarkOverridePosition:
                case RuntimePropertyNumberEnum.HyperionVisorPosition:
                    // Hyperion override and visor positions are converted from processor shade
                    // units by GetProcessorShadeLevelAs32BitUnsignedInteger and boxed as ushort?.
                    return (ushort?)Utilities.GetProcessorShadeLevelAs32BitUnsignedInteger(reader.ReadUInt16());
                case RuntimePropertyNumberEnum.DaylightingCapAtGainGroupLevel:
                    // Uses the roof-value level conversion with the object id and type, the
                    // read-side counterpart of the CalculateProcessorLevel call in the writer.
                    return (ushort?)Utilities.GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(objectID, objectType, reader.ReadUInt16());               
                    
                case RuntimePropertyNumberEnum.SceneSelect:
                    // The scene number is always read; the originator is read only if bytes
                    // remain. Because Position is compared with Length, a two-byte payload returns
                    // a SelectSceneInfo with originator 0, and a four-byte payload reads both
                    // fields. The underlying stream must support Position and Length for this
                    // check.
                    ushort sceneNumber = reader.ReadUInt16();
                    OriginatorFeature originatorFeature = reader.BaseStream.Position != reader.BaseStream.Length
                                                              ? (OriginatorFeature)reader.ReadUInt16()
                                                              : 0;
                    return new SelectSceneInfo(sceneNumber, originatorFeature);

                case RuntimePropertyNumberEnum.OccupancyActiveState:
                case RuntimePropertyNumberEnum.OccupiedLevel:
                case RuntimePropertyNumberEnum.UnoccupiedLevel:
                case RuntimePropertyNumberEnum.DaylightingTargetSetPointLevel:
                    // Paired 16-bit layout: the first ushort is dropped and the second is
                    // returned, so the values 60, 75 yield 75.
                    reader.ReadUInt16();
                    return reader.ReadUInt16();

                case RuntimePropertyNumberEnum.Level:
                case RuntimePropertyNumberEnum.TargetLightLevelWithoutBlinkWarn:
                    // Reads the processor value and converts it back with the object id and type.
                    // It then reads the originator the same optional way as SceneSelect, so a
                    // payload that holds only the level yields originator 0.
                    ushort? level = (ushort?)Utilities.GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(objectID, objectType, reader.ReadUInt16());
                    OriginatorFeature originator = reader.BaseStream.Position != reader.BaseStream.Length
                                                       ? (OriginatorFeature)reader.ReadUInt16()
                                                       : 0;
                    return new LightLevelInfo(level, originator);

                case RuntimePropertyNumberEnum.CURRENT_LEVEL:
                case RuntimePropertyNumberEnum.Tilt:
                    // Same conversion as Level but with no originator field; the result is boxed
                    // as ushort?.
                    ushort? shadelevel = (ushort?)Utilities.GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(objectID, objectType, reader.ReadUInt16());
                    return shadelevel;

                case RuntimePropertyNumberEnum.SwitchLegControllerErrorLevel:
                    return reader.ReadUInt16();

                case RuntimePropertyNumberEnum.SetupTempGroup:
                    // Rebuilds the two-element array the writer expects: the uint first, then the
                    // ushort widened to uint.
                    return new uint[] { reader.ReadUInt32(), (uint)reader.ReadUInt16() };
  
                case RuntimePropertyNumberEnum.SEQUENCE_STEP:
                    // Sequence step uses the doubled 32-bit layout; only the second uint is
                    // returned, so 0 then 4 gives 4.
                    reader.ReadUInt32();
                    return reader.ReadUInt32();

                case RuntimePropertyNumberEnum.TargetSetPoint:
                case RuntimePropertyNumberEnum.LampHoursUsed:
                case RuntimePropertyNumberEnum.LampHoursRemaining:
                    return reader.ReadUInt32();
                    
                case RuntimePropertyNumberEnum.ActiveVariableState:
                    reader.ReadUInt32();
                    return reader.ReadUInt32();
                case RuntimePropertyNumberEnum.DeviceComponentState:
 				case RuntimePropertyNumberEnum.LinkDeviceBitMap:
                    // Consumes every remaining byte of the stream, so these properties decode
                    // correctly only when nothing follows them in the payload.
                    return reader.ReadBytesTillEOF();
                case RuntimePropertyNumberEnum.DaliEmergencyTestResult:
                    return  DaliEmergencyTestResult.CreateFromByteArray(reader.ReadBytesTillEOF());
				case RuntimePropertyNumberEnum.AreaLightingState:
				case RuntimePropertyNumberEnum.AreaOnOff:
					// Read as a bool, matching the writer's Convert.ToBoolean.
					return reader.ReadBoolean();
				case RuntimePropertyNumberEnum.HVACPower:
				case RuntimePropertyNumberEnum.FailedBallastsCount:
				case RuntimePropertyNumberEnum.CountdownTimeout:
				case RuntimePropertyNumberEnum.MaxDimmableLoad:
				case RuntimePropertyNumberEnum.SquareFeet:
				case RuntimePropertyNumberEnum.PowerUsageBySquareFeet:
				case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
				case RuntimePropertyNumberEnum.MaxPower:
				case RuntimePropertyNumberEnum.AreaPower:
					// Returned as a signed int from ReadInt32. AreaNonLoadSheddingPower, just
					// below, returns a uint instead, so each must be unboxed as its own type.
					return reader.ReadInt32();
                case RuntimePropertyNumberEnum.AreaNonLoadSheddingPower:
                    return reader.ReadUInt32();
                case RuntimePropertyNumberEnum.PowerAndEnergySavingsData:
                    if (objectType == ObjectType.PhantomHVACZone || objectType == ObjectType.HVACZone)
                    {
                        // HVAC zone types read a single uint, and every other object type parses
                        // PowerAndEnergySavingsData. This is the same split the writer makes.
                        return reader.ReadUInt32();
                    }
                    return PowerAndEnergySavingsData.ReadFrom(reader);
                case RuntimePropertyNumberEnum.EnergySavingsByStrategy:
                    return EnergySavingsByStrategyMap.ReadFrom(reader);
				case RuntimePropertyNumberEnum.DaylightingCapAtSWLCLevel:
				case RuntimePropertyNumberEnum.AreaNumberOfLampsFailed:
					return reader.ReadUInt16();
				case RuntimePropertyNumberEnum.TargetVibrancy:
				case RuntimePropertyNumberEnum.CurrentVibrancy:
				case RuntimePropertyNumberEnum.DoNotDisturbMode:
                case RuntimePropertyNumberEnum.RoomAutomationState:
                case RuntimePropertyNumberEnum.GPDRoomStatus:
                case RuntimePropertyNumberEnum.CalculatedDeviceStateForConnectedBallasts:
                case RuntimePropertyNumberEnum.CalculatedDeviceStateForConnectedDevicesWithoutBallasts:
				case RuntimePropertyNumberEnum.DALIEmergencySwitchLegStatus:
				case RuntimePropertyNumberEnum.ResponseReceivedFromLCS:
				case RuntimePropertyNumberEnum.SWLCBallastStatus:
                case RuntimePropertyNumberEnum.CalculatedDeviceState:
				case RuntimePropertyNumberEnum.SWLCLampStatus:
				case RuntimePropertyNumberEnum.CalculatedDeviceStateForConnectedDevices:
					// Status and mode bytes returned as boxed byte values.
					return reader.ReadByte();
				case RuntimePropertyNumberEnum.FutureHyperionInformation:
                    {
                        // Reads in the writer's order: mode byte, ShadeLevel, 32-bit countdown,
                        // log flag. The mode byte is cast to LevelValuesForHyperionMode without a
                        // range check, so an unlisted byte gives an unnamed enum value.
                        byte futureHyperionMode =  reader.ReadByte();
                        ShadeLevel futureShadeLevel = new ShadeLevel(reader);
                        int futureHyperiondCountDown = reader.ReadInt32();
                        bool isValidToLog = reader.ReadBoolean();

                        return new HyperionInformationData((LevelValuesForHyperionMode)futureHyperionMode, futureShadeLevel, futureHyperiondCountDown, isValidToLog);
                    }
                case RuntimePropertyNumberEnum.DeviceDiagInfo:
					// One byte is consumed and returned as a ProcessorResetCause.
					return (ProcessorResetCause)reader.ReadByte();
				case RuntimePropertyNumberEnum.AreaLightLevelMatch:
					{
                        // Three bytes read in the writer's order, each cast to its enum without
                        // validation.
                        byte verificaionState = reader.ReadByte();
                        LightLevelState actualLevel = (LightLevelState)reader.ReadByte();
                        LightLevelState expectedLevel = (LightLevelState)reader.ReadByte();
                        return new VerificationStateInfo((VerificationState)verificaionState, actualLevel, expectedLevel);

					}
				case RuntimePropertyNumberEnum.SWLCAlertCount:
				case RuntimePropertyNumberEnum.LeafAlertCount:
				case RuntimePropertyNumberEnum.SystemAlertCount:
				case RuntimePropertyNumberEnum.AlertCount:
					// AlertCountMap is rebuilt from every remaining byte of the stream.
					return AlertCountMap.CreateFromByteArray(reader.ReadBytesTillEOF());
				case RuntimePropertyNumberEnum.SpaceUtilization:
                    // SpaceUtilizaionData parses its own layout through ReadFrom.
                    return SpaceUtilizaionData.ReadFrom(reader);
                case RuntimePropertyNumberEnum.MinimumLightLevel:
                    // The type byte comes first, then the 16-bit processor level, which is
                    // converted back with the object id and type.
                    MinimumLightLevelType minlightLevelType = (MinimumLightLevelType)reader.ReadByte();
                    ushort? minLevel = (ushort?)Utilities.GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(objectID, objectType, reader.ReadUInt16());
                    return new MinimumLightLevelInfo(minLevel, minlightLevelType);
                case RuntimePropertyNumberEnum.VariableStates:
                    // Mirrors the writer: a uint count, then pairs whose key is a uint for Area
                    // and a ushort for Variable. A count of 0 gives an empty map. Dictionary.Add
                    // throws ArgumentException on a repeated key, so a payload with duplicate keys
                    // fails instead of keeping the last value. Any other object type returns null
                    // without reading.
                    if (objectType == ObjectType.Area)
                    {
                        Dictionary<uint, uint> map = new Dictionary<uint, uint>();
                        uint itemcount = reader.ReadUInt32();
                        for (uint index = 0; index < itemcount; index++)
                        {
                            uint key = reader.ReadUInt32();
                            uint value = reader.ReadUInt32();
                            map.Add(key, value);
                        }
                        return map;
                    }
                    else if (objectType == ObjectType.Variable)
                    {
                        Dictionary<ushort, uint> map = new Dictionary<ushort, uint>();
                        uint itemcount = reader.ReadUInt32();
                        for (uint index = 0; index < itemcount; index++)
                        {
                            ushort key = reader.ReadUInt16();
                            uint value = reader.ReadUInt32();
                            map.Add(key, value);
                        }
                        return map;
                    }
                    return null;
                case RuntimePropertyNumberEnum.HVAC_FAULT_STATUS:
                    return new HVACFaultStatusInfo(reader);
                case RuntimePropertyNumberEnum.TargetCIE1931Point:
                case RuntimePropertyNumberEnum.CurrentCIE1931Point:
                    // Each 16-bit coordinate is divided by 10000, so 3127 becomes 0.3127.
                    // Arguments are evaluated left to right, so X is read first.
                    return new Point(reader.ReadUInt16() / 10000d, reader.ReadUInt16() / 10000d);
                default:
                    // Unlisted runtime numbers return null and leave the stream where it was.
                    return null;
            }
        }
        /// <summary>
        /// Read Configaration Property
        /// </summary>
        public object ReadConfigurationProperty(uint objectID, ObjectType objectType, ushort propertyNumber, GulliverProtocolReader reader)
        {
            // A null reader returns null, the same as an unlisted property.
            if (reader == null)
            {
                return null;
            }
            // Configuration numbers are 16-bit, matching the ushort the dictionary writer puts
            // before each value.
            ConfigurationPropertyNumberEnum property = (ConfigurationPropertyNumberEnum)propertyNumber;
            switch (property)
            {
                //Single Byte attributes
                case ConfigurationPropertyNumberEnum.OccupancyProcessingState:
                case ConfigurationPropertyNumberEnum.DaylightingState:
                case ConfigurationPropertyNumberEnum.DelayTimeToOff:
				case ConfigurationPropertyNumberEnum.SensorFeedback:
                case ConfigurationPropertyNumberEnum.ScalingFactor:
                case ConfigurationPropertyNumberEnum.GoalLoadShedAmount:
				case ConfigurationPropertyNumberEnum.LoadSheddingAllowed:
				case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                case ConfigurationPropertyNumberEnum.BlinkWarnTimeout:
					// One-byte configuration values returned as a boxed byte.
					return reader.ReadByte();
                //Two Byte attributes
                case ConfigurationPropertyNumberEnum.ShadeTubeRadius:
                case ConfigurationPropertyNumberEnum.ShadeFabricThickness:
                case ConfigurationPropertyNumberEnum.ShadeCloseLimit:
                case ConfigurationPropertyNumberEnum.ShadeRollerType:
                case ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius:
                case ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev:
                case ConfigurationPropertyNumberEnum.TargetLightLevel:
                case ConfigurationPropertyNumberEnum.FadeTime:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel1:
                case ConfigurationPropertyNumberEnum.TargetSetPoint2:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel2:
                case ConfigurationPropertyNumberEnum.TargetSetPoint3:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel3:
                case ConfigurationPropertyNumberEnum.TargetSetPoint4:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel4:
                case ConfigurationPropertyNumberEnum.TargetSetPoint5:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel5:
                case ConfigurationPropertyNumberEnum.TargetSetPoint6:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel6:
                case ConfigurationPropertyNumberEnum.TargetSetPoint7:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel7:
                case ConfigurationPropertyNumberEnum.TargetSetPoint8:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel8:
                case ConfigurationPropertyNumberEnum.TargetSetPoint9:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel9:
                case ConfigurationPropertyNumberEnum.TargetSetPoint10:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel10:
                case ConfigurationPropertyNumberEnum.TargetSetPoint11:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel11:
                case ConfigurationPropertyNumberEnum.TargetSetPoint12:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel12:
                case ConfigurationPropertyNumberEnum.TargetSetPoint13:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel13:
                case ConfigurationPropertyNumberEnum.TargetSetPoint14:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel14:
                case ConfigurationPropertyNumberEnum.TargetSetPoint15:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel15:
                case ConfigurationPropertyNumberEnum.TargetSetPoint16:
                case ConfigurationPropertyNumberEnum.TargetSetPointDualStageLightLevel16:
                case ConfigurationPropertyNumberEnum.SensorTimeout:
                case ConfigurationPropertyNumberEnum.LampPreWarningTime:
                case ConfigurationPropertyNumberEnum.AreaLightLevelThreshold:
					case ConfigurationPropertyNumberEnum.MaxSunlightPenetration:
					case ConfigurationPropertyNumberEnum.WorkSurfaceHeight:
					case ConfigurationPropertyNumberEnum.ManualOverrideTimeout:
					case ConfigurationPropertyNumberEnum.DarkOverrideHysteresis:
					case ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis:
					case ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold:
					case ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis:
					case ConfigurationPropertyNumberEnum.VisorOverrideHysteresis:
					case ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements:
					case ConfigurationPropertyNumberEnum.DarkOverrideThreshold:
					case ConfigurationPropertyNumberEnum.BrightOverrideThreshold:
					case ConfigurationPropertyNumberEnum.VisorOverrideThreshold:
					case ConfigurationPropertyNumberEnum.ExceptionSchedule:
					case ConfigurationPropertyNumberEnum.OneTimeSchedule:
                    case ConfigurationPropertyNumberEnum.RunTimeClockEvent:
                        // Raw 16-bit configuration values, returned as ushort with no conversion.
                        return reader.ReadUInt16();
                //Five Minute/3Second, single byte, Override Timeout attributes
                case ConfigurationPropertyNumberEnum.DarkOverrideDelay:
				case ConfigurationPropertyNumberEnum.HyperionReEnableDelay:                
				case ConfigurationPropertyNumberEnum.VisorOverrideDelay:
                    // Returns whatever GetOverrideTimeOutValueInMinutes makes of the 16-bit value;
                    // this is the counterpart of the writer's
                    // CalculateProcessorLevelForOverrideTimeout.
                    return Utilities.GetOverrideTimeOutValueInMinutes(reader.ReadUInt16());

                //Eight Byte attributes
                case ConfigurationPropertyNumberEnum.LampSettings:
                    // Eight-byte lamp settings returned as a ulong.
                    return reader.ReadUInt64();
                case ConfigurationPropertyNumberEnum.HighEnd:
                case ConfigurationPropertyNumberEnum.LowEnd:
                    // High end and low end share one read path. The processor value is converted
                    // by GetProcessorLevelAs32BitUnsignedInteger, which takes no object id, and
                    // the result is cast to byte?.
                    byte? setupTuning = (byte?)Utilities.GetProcessorLevelAs32BitUnsignedInteger(reader.ReadUInt16());
                    return setupTuning;
                case ConfigurationPropertyNumberEnum.Gain:
                case ConfigurationPropertyNumberEnum.LampLifeExpectancy:
				case ConfigurationPropertyNumberEnum.AreaTimeClockAlertObject:
                case ConfigurationPropertyNumberEnum.TestCounter:
                    // Gain, lamp life, test counter and the alert object id are all read as a
                    // plain uint.
                    return reader.ReadUInt32();
                case ConfigurationPropertyNumberEnum.DeviceFirmwareInfo:
                    // Firmware info is read as a fixed 20-byte block.
                    return reader.ReadBytes(20);
                case ConfigurationPropertyNumberEnum.MeterPowerUsagePercentage:
                    return reader.ReadSingle();

                case ConfigurationPropertyNumberEnum.Level:
                case ConfigurationPropertyNumberEnum.Fade:
                case ConfigurationPropertyNumberEnum.Delay:
                case ConfigurationPropertyNumberEnum.TimeClockEventTime:
                case ConfigurationPropertyNumberEnum.HvacScheduleEventTime:
                case ConfigurationPropertyNumberEnum.Tilt:
					// Preset level, fade, delay, event times and tilt come back as a raw ushort
					// with no level conversion, unlike the runtime Level property.
					return reader.ReadUInt16();
                case ConfigurationPropertyNumberEnum.TimeclockEventTimeOffset:
                    // The event time offset is signed, so a negative offset such as -30 survives
                    // as a negative short.
                    return reader.ReadInt16();
				case ConfigurationPropertyNumberEnum.TimeclockEventName:
					// The name is a variable-length string; its trailing null character is
					// stripped before it is returned.
					return StringFormattingUtilities.RemoveTrailingNullCharacter(reader.ReadVariableLengthString());
				case ConfigurationPropertyNumberEnum.HvacScheduleEnabled:
                case ConfigurationPropertyNumberEnum.HvacEventEnabled:
					return reader.ReadBoolean();
                case ConfigurationPropertyNumberEnum.HvacHeatSetPoint:
                case ConfigurationPropertyNumberEnum.HvacCoolSetPoint:
                    // Heat and cool set points are converted from their 16-bit encoding to a
                    // double by ConvertValueFromQ87FormatToDouble.
                    return Utilities.ConvertValueFromQ87FormatToDouble(reader.ReadUInt16());
                case ConfigurationPropertyNumberEnum.HvacDaysAssignedTo:
                case ConfigurationPropertyNumberEnum.DimmingCurveType:
					return reader.ReadByte();
                case ConfigurationPropertyNumberEnum.ButtonEngraving:
                    // Engraving text is read with ReadString and trimmed of a trailing null
                    // character.
                    return StringFormattingUtilities.RemoveTrailingNullCharacter(reader.ReadString());
				case ConfigurationPropertyNumberEnum.OnPresetNumber:
				case ConfigurationPropertyNumberEnum.OffPresetNumber:
				case ConfigurationPropertyNumberEnum.DoubleTapPresetNumber:
					// Preset numbers are read as uint.
					return reader.ReadUInt32();
				case ConfigurationPropertyNumberEnum.AllowDoubleTap:
					return reader.ReadBoolean();
                case ConfigurationPropertyNumberEnum.HVACInvalidWaterTemperature:
                case ConfigurationPropertyNumberEnum.HVACFreezeProtectionActive:
                case ConfigurationPropertyNumberEnum.HVACCannotReachSetPoint:
                case ConfigurationPropertyNumberEnum.HVACChangeOverSensorMissing:
                    // All four HVAC fault configuration properties decode through the
                    // HVACFaultStatusInfo reader constructor, in the same layout as the runtime
                    // fault status.
                    return new HVACFaultStatusInfo(reader);
                case ConfigurationPropertyNumberEnum.WhiteTuningLevel:
                    // White-tuning levels are converted back through the roof-value conversion
                    // using the object id and type, which are non-nullable parameters on this
                    // method.
                    ushort? WhiteTuningValue = (ushort?)Utilities.GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(objectID, objectType, reader.ReadUInt16());
                    return WhiteTuningValue;
                default:
                    // Unlisted configuration numbers return null without reading.
                    return null;
            }
        }


		/// <summary>
		/// Method to get the list of diag event Activities which need to be logged into the history table and as telemetry data
		/// </summary>
		public List<ActivityType> GetTelemetryActivityTypeByPropertyNumber(MonitorValue monitorValue)
		{
			// Builds the list of activity types to log for one monitored value. IsRuntimeProperty
			// decides whether the same ushort is cast to the runtime or the configuration enum.
			// The runtime branch returns its own list and never falls through to the configuration
			// switch. Most properties give one entry, DaliEmergencyTestResult gives two, and some
			// values give none.
			ushort propertyNumber = monitorValue.MonitorIdentifier.PropertyNumber;
			bool isRuntimeProperty = monitorValue.MonitorIdentifier.IsRuntimeProperty;
			ObjectType objectType = monitorValue.MonitorIdentifier.ObjectType;
			MonitorIdentifier monitorIdentifier = monitorValue.MonitorIdentifier;

			// The list is never null. Every path returns it, and it stays empty when a value leads
			// to no logged activity.
			List<ActivityType> logActivityTypes = new List<ActivityType>();
			if (isRuntimeProperty)
			{
				switch ((RuntimePropertyNumberEnum)propertyNumber)
				{
					case RuntimePropertyNumberEnum.SceneSelect:
						// Scene selection on a shade group is logged as a preset; on any other
						// object type it is logged as a scene.
						if (objectType == ObjectType.ShadeGroup)
						{
							logActivityTypes.Add(ActivityType.SelectedPreset);
						}
						else
						{
							logActivityTypes.Add(ActivityType.SelectedScene);
						}
						break;
					case RuntimePropertyNumberEnum.Level:
						// Level changes are split by object type. A level change on an object that
						// is not a zone, shade group or shade zone is logged as Unknown rather
						// than dropped.
						if (objectType == ObjectType.Zone)
						{
							logActivityTypes.Add(ActivityType.ZoneLightLevelChanged);
						}
						else if (objectType == ObjectType.ShadeGroup || objectType == ObjectType.ShadeZone)
						{
							logActivityTypes.Add(ActivityType.ShadeLevelChanged);
						}
						else
						{
							logActivityTypes.Add(ActivityType.Unknown);
						}
						break;
					case RuntimePropertyNumberEnum.DeviceDiagInfo:
						logActivityTypes.Add(ActivityType.DeviceFailureActive);
						break;
					case RuntimePropertyNumberEnum.DaliEmergencyTestResult:
						logActivityTypes.Add(ActivityType.DaliEmergencyTestFailure);
						// Both entries are added, in this order, for every test result; the result
						// value itself is not inspected.
						logActivityTypes.Add(ActivityType.DaliEmergencyTestResult);
						break;
					case RuntimePropertyNumberEnum.CalculatedDeviceState:
						logActivityTypes.Add(ActivityType.SensorStatus);
						break;
					case RuntimePropertyNumberEnum.CurrentHyperionMode:
						logActivityTypes.Add(ActivityType.HyperionMode);
						break;
					case RuntimePropertyNumberEnum.HyperionEnableState:
						logActivityTypes.Add(ActivityType.HyperionEnableStateChanged);
						break;
					case RuntimePropertyNumberEnum.HyperionThresholdMode:
						logActivityTypes.Add(ActivityType.HyperionThresholdModeChanged);
						break;
                    case RuntimePropertyNumberEnum.ActiveVariableState:
                        logActivityTypes.Add(ActivityType.ActiveVariableStateChanged);
                        break;
					case RuntimePropertyNumberEnum.SensorFaultState:
						logActivityTypes.Add(ActivityType.SensorStatus);
						break;
                    case RuntimePropertyNumberEnum.DarkModulatedThreshold:
                        logActivityTypes.Add(ActivityType.DarkThresholdChanged);
                        break;
                    case RuntimePropertyNumberEnum.BrightnessThreshold:
                        logActivityTypes.Add(ActivityType.BrightnessThresholdChanged);
                        break;
                    case RuntimePropertyNumberEnum.HyperionBrightOverridePosition:
                        logActivityTypes.Add(ActivityType.HyperionBrightOverridePositionChanged);
                        break;
                    case RuntimePropertyNumberEnum.HyperionDarkOverridePosition:
                        logActivityTypes.Add(ActivityType.HyperionDarkOverridePositionChanged);
                        break;
                    case RuntimePropertyNumberEnum.HyperionVisorPosition:
                        logActivityTypes.Add(ActivityType.HyperionVisorPositionChanged);
                        break;
                    case RuntimePropertyNumberEnum.HyperionVisorThreshold:
                        logActivityTypes.Add(ActivityType.HyperionVisorThresholdChanged);
                        break;
                    case RuntimePropertyNumberEnum.SunOnFacade:
                        // A facade value of 0 logs nothing. Convert.ToByte maps a null
                        // ParameterValue to 0, so null also yields an empty list. Any nonzero
                        // byte, such as 1, adds SunOnFacadeChanged.
                        if(Convert.ToByte(monitorValue.ParameterValue) == (byte)0)
                        {
                            break;
                        }
                        logActivityTypes.Add(ActivityType.SunOnFacadeChanged);
                        break;
                    case RuntimePropertyNumberEnum.SWLCLampStatus:
                        // Only LampFailed and Normal produce entries; any other lamp status
                        // returns an empty list. A null ParameterValue converts to 0 before the
                        // comparison.
                        ushort lampState = Convert.ToUInt16(monitorValue.ParameterValue);

                        if (lampState == Convert.ToUInt16(LampStatusEnum.LampFailed))
                        {
                            logActivityTypes.Add(ActivityType.LampFailureActive);
                        }
                        else if (lampState == Convert.ToUInt16(LampStatusEnum.Normal))
                        {
                            logActivityTypes.Add(ActivityType.LampFailureCleared);
                        }

                        break;
                    case RuntimePropertyNumberEnum.DeviceResponseState:
                        // A null value is skipped here rather than converted; otherwise
                        // Convert.ToUInt16 would turn it into 0 and compare it as a real state.
                        if (monitorValue.ParameterValue == null)
                        {
                            break;
                        }

                        ushort responseState = Convert.ToUInt16(monitorValue.ParameterValue);
                        // Response changes are logged only for control station, enclosure and HVAC
                        // switch-leg controller objects. Other object types, and states other than
                        // Responding and NotResponding, give an empty list.
                        switch (monitorIdentifier.ObjectType)
                        {
                            case ObjectType.ControlStationDevice:
                            case ObjectType.EnclosureDevice:
                                if (responseState == Convert.ToUInt16(DeviceResponseStateEnum.NotResponding))
                                {
                                    logActivityTypes.Add(ActivityType.DeviceFailureActive);
                                }
                                else if (responseState == Convert.ToUInt16(DeviceResponseStateEnum.Responding))
                                {
                                    logActivityTypes.Add(ActivityType.DeviceFailureCleared);
                                }
                                break;
                            case ObjectType.HVACSwitchLegController:
                                if (responseState == Convert.ToUInt16(DeviceResponseStateEnum.NotResponding))
                                {
                                    logActivityTypes.Add(ActivityType.NoHVACCommunicationActive);
                                }
                                else if (responseState == Convert.ToUInt16(DeviceResponseStateEnum.Responding))
                                {
                                    logActivityTypes.Add(ActivityType.NoHVACCommunicationCleared);
                                }
                                break;
                                
                        }
                        break;
                    case RuntimePropertyNumberEnum.SWLCBallastStatus:
                        if (monitorValue.ParameterValue == null)
                        {
                            break;
                        }

                        ushort ballastStatus = Convert.ToUInt16(monitorValue.ParameterValue);
                        // Failed and MIA both raise a ballast failure, Normal clears it, and any
                        // other status logs nothing.
                        if (ballastStatus == Convert.ToUInt16(BallastStatusEnum.Failed) ||
                            ballastStatus == Convert.ToUInt16(BallastStatusEnum.MIA))
                        {
                            logActivityTypes.Add(ActivityType.BallastFailureActive);
                        }
                        else if (ballastStatus == Convert.ToUInt16(BallastStatusEnum.Normal))
                        {
                            logActivityTypes.Add(ActivityType.BallastFailureCleared);
                        }

                        break;
                    case RuntimePropertyNumberEnum.AreaLightLevelMatch:
                        if (monitorValue.ParameterValue == null)
                        {
                            break;
                        }

                        // The as-cast handles a ParameterValue of another type by returning an
                        // empty list instead of throwing. Only Mismatch and Match produce entries.
                        VerificationStateInfo verificationStateInfo = monitorValue.ParameterValue as VerificationStateInfo;
                        if (verificationStateInfo == null)
                        {
                            break;
                        }

                        if (verificationStateInfo.VerificationState == VerificationState.Mismatch)
                        {
                            logActivityTypes.Add(ActivityType.LightLevelAlarmActive);
                        }
                        else if (verificationStateInfo.VerificationState == VerificationState.Match)
                        {
                            logActivityTypes.Add(ActivityType.LightLevelAlarmCleared);
                        }

                        break;
                    case RuntimePropertyNumberEnum.CurrentLoadShedAmount: // this means that it was a loadshedding event - log happened during reset
                        logActivityTypes.Add(ActivityType.LoadshedStateActive);
                        break;
                    case RuntimePropertyNumberEnum.PartitionWallState:
                        logActivityTypes.Add(ActivityType.PartitionWallStatus);
                        break;
                    case RuntimePropertyNumberEnum.DeviceState:
                        logActivityTypes.Add(ActivityType.DeviceLocked);
                        break;
                    case RuntimePropertyNumberEnum.SEQUENCE_STATUS:
                        // The value is converted to ushort and then narrowed to byte before the
                        // enum cast. In the default unchecked context, 258 would therefore be read
                        // as 2. States other than running, stopped and paused log nothing.
                        switch ((SequenceState)(byte)Convert.ToUInt16(monitorValue.ParameterValue))
                        {
                            case SequenceState.SEQ_RUNNING:
                                logActivityTypes.Add(ActivityType.SequenceStarted);
                                break;
                            case SequenceState.SEQ_STOPPED:
                                logActivityTypes.Add(ActivityType.SequenceStopped);
                                break;
							case SequenceState.SEQ_PAUSED:
								logActivityTypes.Add(ActivityType.SequencePaused);
								break;
							default:
								break;
                        }
                        break;
                    case RuntimePropertyNumberEnum.SEQUENCE_STEP:
                        // Step 0 is logged as the sequence stopping, and any other step, such as
                        // 3, as a move. A null value converts to 0 and counts as stopped.
                        if (Convert.ToUInt16(monitorValue.ParameterValue) == 0)
                        {
                            logActivityTypes.Add(ActivityType.SequenceStopped);
                        }
                        else
                        {
                            logActivityTypes.Add(ActivityType.SequenceMoved);
                        }
                        break;
                    case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                        // A count of 0 clears the end-of-life alert, and any positive count, such
                        // as 4 lamps, raises it. A null value converts to 0 and clears.
                        if (Convert.ToUInt16(monitorValue.ParameterValue) == 0)
                        {
                            logActivityTypes.Add(ActivityType.LampNearingEndOfLifeCleared);
                        }
                        else
                        {
                            logActivityTypes.Add(ActivityType.LampNearingEndOfLifeActive);
                        }
                        break;
                    case RuntimePropertyNumberEnum.TimeclockEnableState:
                        logActivityTypes.Add(ActivityType.TimeClockEnableState);
                        break;
                    case RuntimePropertyNumberEnum.FutureHyperionInformation:
                        logActivityTypes.Add(ActivityType.FutureHyperionInformation);
                        break;
                    case RuntimePropertyNumberEnum.HVAC_OPERATING_TEMPERATURE:
                        logActivityTypes.Add(ActivityType.HVACOperatingTemperature);
                        break;
                    case RuntimePropertyNumberEnum.HVACEcoMode:
                        logActivityTypes.Add(ActivityType.HVACEcoMode);
                        break;
                    case RuntimePropertyNumberEnum.HVAC_FAN_MODE:
                        logActivityTypes.Add(ActivityType.HVACFanMode);
                        break;
                    case RuntimePropertyNumberEnum.HVAC_OPERATING_MODE:
                        logActivityTypes.Add(ActivityType.HVACOperatingMode);
                        break;
                    case RuntimePropertyNumberEnum.HVAC_SYSTEM_MODE:
                        logActivityTypes.Add(ActivityType.HVACSystemMode);
                        break;
                    case RuntimePropertyNumberEnum.HVAC_SCHEDULE_STATUS:
                        logActivityTypes.Add(ActivityType.HVACScheduleStatus);
                        break;
                    case RuntimePropertyNumberEnum.HVACCalculatedCallstatus:
                        logActivityTypes.Add(ActivityType.HVACCALLSTATUS);
                        break;
                    case RuntimePropertyNumberEnum.HVACRelativeHumidity:
                        logActivityTypes.Add(ActivityType.HVACRelativeHumidity);
                        break;
                    case RuntimePropertyNumberEnum.HVAC_FAN_STATUS:
                        logActivityTypes.Add(ActivityType.HVACFanStatus);
                        break;
                    case RuntimePropertyNumberEnum.HVACTemperatureQFormat:
                        logActivityTypes.Add(ActivityType.HVACTemperatureQFormat);
                        break;
                    case RuntimePropertyNumberEnum.HVACCoolSetPointQFormat:
                        logActivityTypes.Add(ActivityType.HVACCoolSetPointQFormat);
                        break;
                    case RuntimePropertyNumberEnum.HVACHeatSetPointQFormat:
                        logActivityTypes.Add(ActivityType.HVACHeatSetPointQFormat);
                        break;
                    case RuntimePropertyNumberEnum.HVACSingleSetPointQFormat:
                        logActivityTypes.Add(ActivityType.HVACSingleSetPointQFormat);
                        break;
                    case RuntimePropertyNumberEnum.HVACPositiveDriftQFormat:
                        logActivityTypes.Add(ActivityType.HVACPositiveDriftQFormat);
                        break;
                    case RuntimePropertyNumberEnum.HVACNegativeDriftQFormat:
                        logActivityTypes.Add(ActivityType.HVACNegativeDriftQFormat);
                        break;
                    default:
                        // Runtime properties without a case are logged as Unknown, so the list has
                        // exactly one entry for them.
                        logActivityTypes.Add(ActivityType.Unknown);
                        break;
                }
                return logActivityTypes;
            }

            // Reached only for configuration properties; here the same number is cast to
            // ConfigurationPropertyNumberEnum.
            switch ((ConfigurationPropertyNumberEnum)propertyNumber)
            {
                case ConfigurationPropertyNumberEnum.MaxSunlightPenetration:
                    logActivityTypes.Add(ActivityType.MaximumSunlightPenetrationChanged);
                    break;
                case ConfigurationPropertyNumberEnum.WorkSurfaceHeight:
                    logActivityTypes.Add(ActivityType.WorkSurfaceHeightChanged);
                    break;
                case ConfigurationPropertyNumberEnum.ManualOverrideTimeout:
                    logActivityTypes.Add(ActivityType.ManualOverrideTimeoutChanged);
                    break;
                case ConfigurationPropertyNumberEnum.DarkOverrideDelay:
                    logActivityTypes.Add(ActivityType.DarkOverrideDelayChanged);
                    break;
                case ConfigurationPropertyNumberEnum.DarkOverrideHysteresis:
                    logActivityTypes.Add(ActivityType.DarkOverrideHysteresisChanged);
                    break;
                case ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis:
                    logActivityTypes.Add(ActivityType.DirectBrightOverrideHysteresisChanged);
                    break;
                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold:
                    logActivityTypes.Add(ActivityType.InDirectBrightOverrideThresholdChanged);
                    break;
                case ConfigurationPropertyNumberEnum.VisorOverrideThreshold:
                    logActivityTypes.Add(ActivityType.VisorOverrideThresholdChanged);
                    break;
                case ConfigurationPropertyNumberEnum.DarkOverrideThreshold:
                    logActivityTypes.Add(ActivityType.DarkOverrideThresholdChanged);
                    break;
                case ConfigurationPropertyNumberEnum.BrightOverrideThreshold:
                    logActivityTypes.Add(ActivityType.BrightOverrideThresholdChanged);
                    break;
                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis:
                    logActivityTypes.Add(ActivityType.InDirectBrightOverrideHysteresisChanged);
                    break;
                case ConfigurationPropertyNumberEnum.HyperionReEnableDelay:
                    logActivityTypes.Add(ActivityType.HyperionReEnableDelayChanged);
                    break;
                case ConfigurationPropertyNumberEnum.VisorOverrideHysteresis:
                    logActivityTypes.Add(ActivityType.VisorOverrideHysteresisChanged);
                    break;
                case ConfigurationPropertyNumberEnum.VisorOverrideDelay:
                    logActivityTypes.Add(ActivityType.VisorOverrideDelayChanged);
                    break;
                case ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements:
                    logActivityTypes.Add(ActivityType.MinTimeBeweenShadeMovementsChanged);
                    break;
                case ConfigurationPropertyNumberEnum.HVACChangeOverSensorMissing:
                    // The HVAC fault cases expect an HVACFaultStatusInfo. A null ParameterValue
                    // logs nothing, and another type throws InvalidCastException from the direct
                    // cast. Any FaultStatus other than Yes counts as cleared.
                    if(monitorValue.ParameterValue != null)
                    {
                        HVACFaultStatusInfo hvacChangeOverSensorMissing = (HVACFaultStatusInfo)monitorValue.ParameterValue;
                        if(hvacChangeOverSensorMissing.FaultStatus == HVACFaultStatusEnum.Yes)
                        {
                            logActivityTypes.Add(ActivityType.ChangeoverTemperatureSensorFaultActive);
                        }
                        else
                        {
                            logActivityTypes.Add(ActivityType.ChangeoverTemperatureSensorFaultCleared);
                        }
                    }
                    break;
                case ConfigurationPropertyNumberEnum.HVACCannotReachSetPoint:
                    if (monitorValue.ParameterValue != null)
                    {
                        HVACFaultStatusInfo hvacCannotReachSetPoint = (HVACFaultStatusInfo)monitorValue.ParameterValue;
                        if (hvacCannotReachSetPoint.FaultStatus == HVACFaultStatusEnum.Yes)
                        {
                            logActivityTypes.Add(ActivityType.CannotReachSetPointActive);
                        }
                        else
                        {
                            logActivityTypes.Add(ActivityType.CannotReachSetPointCleared);
                        }
                    }
                    break;
                case ConfigurationPropertyNumberEnum.HVACFreezeProtectionActive:
                    if (monitorValue.ParameterValue != null)
                    {
                        HVACFaultStatusInfo hvacFreezeProtectionActive = (HVACFaultStatusInfo)monitorValue.ParameterValue;
                        if (hvacFreezeProtectionActive.FaultStatus == HVACFaultStatusEnum.Yes)
                        {
                            logActivityTypes.Add(ActivityType.FreezeProtectionActiveOpen);
                        }
                        else
                        {
                            logActivityTypes.Add(ActivityType.FreezeProtectionActiveClose);
                        }
                    }
                    break;
                case ConfigurationPropertyNumberEnum.HVACInvalidWaterTemperature:
                    if(monitorValue.ParameterValue != null)
                    {
                        HVACFaultStatusInfo hvacInvalidWaterTemperature = (HVACFaultStatusInfo)monitorValue.ParameterValue;
                        if(hvacInvalidWaterTemperature.FaultStatus == HVACFaultStatusEnum.Yes)
                        {
                            logActivityTypes.Add(ActivityType.InvalidWaterTemperatureActive);
                        }
                        else
                        {
                            logActivityTypes.Add(ActivityType.InvalidWaterTemperatureCleared);
                        }
                    }
                    break;
                case ConfigurationPropertyNumberEnum.DaylightingState:
                    logActivityTypes.Add(ActivityType.DaylightingState);
                    break;
                default:
                    // Unlisted configuration properties are logged as Unknown.
                    logActivityTypes.Add(ActivityType.Unknown);
                    break;
            }
            return logActivityTypes;
        }


        /// <summary>
		/// Get the activity type by propertyNumber
		/// </summary>
		public static ActivityType GetActivityTypeByPropertyNumber(RuntimePropertyNumberEnum propertyNumber)
        {
            // Single-activity lookup for runtime properties, with no monitored value and no object
            // type, so no value-dependent choice is possible. SunOnFacade always maps to
            // SunOnFacadeChanged, and Level always maps to ShadeLevelChanged whatever object
            // changed. Unlisted numbers give Unknown.
            switch (propertyNumber)
            {
                case RuntimePropertyNumberEnum.CurrentHyperionMode:
                    return ActivityType.HyperionMode;

                case RuntimePropertyNumberEnum.FutureHyperionInformation:
                    return ActivityType.FutureHyperionInformation;

                case RuntimePropertyNumberEnum.HyperionEnableState:
                    return ActivityType.HyperionEnableStateChanged;

                case RuntimePropertyNumberEnum.HyperionThresholdMode:
                    return ActivityType.HyperionThresholdModeChanged;

                case RuntimePropertyNumberEnum.DarkModulatedThreshold:
                    return ActivityType.DarkThresholdChanged;

                case RuntimePropertyNumberEnum.BrightnessThreshold:
                    return ActivityType.BrightnessThresholdChanged;

                case RuntimePropertyNumberEnum.HyperionBrightOverridePosition:
                    return ActivityType.HyperionBrightOverridePositionChanged;

                case RuntimePropertyNumberEnum.HyperionDarkOverridePosition:
                    return ActivityType.HyperionDarkOverridePositionChanged;

                case RuntimePropertyNumberEnum.HyperionVisorPosition:
                    return ActivityType.HyperionVisorPositionChanged;

                case RuntimePropertyNumberEnum.HyperionVisorThreshold:
                    return ActivityType.HyperionVisorThresholdChanged;

                case RuntimePropertyNumberEnum.SunOnFacade:
                    return ActivityType.SunOnFacadeChanged;

                case RuntimePropertyNumberEnum.Level:
                    return ActivityType.ShadeLevelChanged;

                case RuntimePropertyNumberEnum.HVAC_OPERATING_TEMPERATURE:
                    return ActivityType.HVACOperatingTemperature;
                case RuntimePropertyNumberEnum.HVACEcoMode:
                    return ActivityType.HVACEcoMode;
                case RuntimePropertyNumberEnum.HVAC_FAN_MODE:
                    return ActivityType.HVACFanMode;
                case RuntimePropertyNumberEnum.HVAC_OPERATING_MODE:
                    return ActivityType.HVACOperatingMode;
                case RuntimePropertyNumberEnum.HVAC_SYSTEM_MODE:
                    return ActivityType.HVACSystemMode;
                case RuntimePropertyNumberEnum.HVAC_SCHEDULE_STATUS:
                    return ActivityType.HVACScheduleStatus;
                case RuntimePropertyNumberEnum.HVACCallStatus:
                    return ActivityType.HVACCALLSTATUS;
                case RuntimePropertyNumberEnum.HVACRelativeHumidity:
                    return ActivityType.HVACRelativeHumidity;
                case RuntimePropertyNumberEnum.HVAC_FAN_STATUS:
                    return ActivityType.HVACFanStatus;
                case RuntimePropertyNumberEnum.HVAC_FAULT_STATUS:
                    return ActivityType.HVACFaultStatus;
                case RuntimePropertyNumberEnum.HVACTemperatureQFormat:
                    return ActivityType.HVACTemperatureQFormat;
                case RuntimePropertyNumberEnum.HVACCoolSetPointQFormat:
                    return ActivityType.HVACCoolSetPointQFormat;
                case RuntimePropertyNumberEnum.HVACHeatSetPointQFormat:
                    return ActivityType.HVACHeatSetPointQFormat;
                case RuntimePropertyNumberEnum.HVACSingleSetPointQFormat:
                    return ActivityType.HVACSingleSetPointQFormat;
                case RuntimePropertyNumberEnum.HVACPositiveDriftQFormat:
                    return ActivityType.HVACPositiveDriftQFormat;
                case RuntimePropertyNumberEnum.HVACNegativeDriftQFormat:
                    return ActivityType.HVACNegativeDriftQFormat;

                default:
                    return ActivityType.Unknown;
            }
        }

        /// <summary>
        /// Get the activity type by a given configuration property number
        /// </summary>
        public static ActivityType GetActivityTypeByPropertyNumber(ConfigurationPropertyNumberEnum propertyNumber)
        {
            // Configuration counterpart of the runtime lookup. It maps the Hyperion tuning
            // properties, daylighting state and occupancy processing state to their change
            // activities, and gives Unknown for everything else.
            switch (propertyNumber)
            {
                case ConfigurationPropertyNumberEnum.MaxSunlightPenetration:
                    return ActivityType.MaximumSunlightPenetrationChanged;
                case ConfigurationPropertyNumberEnum.WorkSurfaceHeight:
                    return ActivityType.WorkSurfaceHeightChanged;
                case ConfigurationPropertyNumberEnum.ManualOverrideTimeout:
                    return ActivityType.ManualOverrideTimeoutChanged;
                case ConfigurationPropertyNumberEnum.DarkOverrideDelay:
                    return ActivityType.DarkOverrideDelayChanged;
                case ConfigurationPropertyNumberEnum.DarkOverrideHysteresis:
                    return ActivityType.DarkOverrideHysteresisChanged;
                case ConfigurationPropertyNumberEnum.DirectBrightOverrideHysteresis:
                    return ActivityType.DirectBrightOverrideHysteresisChanged;
                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideThreshold:
                    return ActivityType.InDirectBrightOverrideThresholdChanged;
                case ConfigurationPropertyNumberEnum.InDirectBrightOverrideHysteresis:
                    return ActivityType.InDirectBrightOverrideHysteresisChanged;
                case ConfigurationPropertyNumberEnum.HyperionReEnableDelay:
                    return ActivityType.HyperionReEnableDelayChanged;
                case ConfigurationPropertyNumberEnum.VisorOverrideHysteresis:
                    return ActivityType.VisorOverrideHysteresisChanged;
                case ConfigurationPropertyNumberEnum.VisorOverrideDelay:
                    return ActivityType.VisorOverrideDelayChanged;
                case ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements:
                    return ActivityType.MinTimeBeweenShadeMovementsChanged;
                case ConfigurationPropertyNumberEnum.DaylightingState:
                    return ActivityType.DaylightingState;
                case ConfigurationPropertyNumberEnum.OccupancyProcessingState:
                    return ActivityType.OccupancyProcessingState;
                default:
                    return ActivityType.Unknown;
            }
		}

        /// <summary>
        /// Get the command activity type by a given property number
        /// </summary>
        public static ActivityType GetCommandActivityTypeByPropertyNumber(ConfigurationPropertyNumberEnum propertyNumber)
        {
            // Forwards with ObjectType.Unknown. The configuration overload never reads the object
            // type, so the result is the same for any type.
            return GetCommandActivityTypeByPropertyNumber(propertyNumber, ObjectType.Unknown);
        }
        /// <summary>
        /// Get the command activity type by a given property number and object type
        /// </summary>
        public static ActivityType GetCommandActivityTypeByPropertyNumber(ConfigurationPropertyNumberEnum propertyNumber, ObjectType objectType)
        {
			// Only fade time, delay to off and goal load-shed amount count as commands here;
			// objectType is accepted but not consulted.
			switch (propertyNumber)
			{               
                case ConfigurationPropertyNumberEnum.FadeTime:
                    return ActivityType.FadeTime;
                case ConfigurationPropertyNumberEnum.DelayTimeToOff:
                    return ActivityType.DelayTimeToOff;
                case ConfigurationPropertyNumberEnum.GoalLoadShedAmount:
                    return ActivityType.SetLoadShedAmount;
				default:
					return ActivityType.Unknown;
			}
		}

        /// <summary>
        /// Get the command activity type by a given property number
        /// </summary>
        public static ActivityType GetCommandActivityTypeByPropertyNumber(RuntimePropertyNumberEnum propertyNumber)
        {
            // Forwards with ObjectType.Unknown, so SceneSelect and Level, which depend on the
            // object type, return Unknown through this overload.
            return GetCommandActivityTypeByPropertyNumber(propertyNumber, ObjectType.Unknown);
        }
        /// <summary>
        /// Get the command activity type by a given property number and object type
        /// </summary>
        public static ActivityType GetCommandActivityTypeByPropertyNumber(RuntimePropertyNumberEnum propertyNumber, ObjectType objectType)
        {
            switch (propertyNumber)
            {
                case RuntimePropertyNumberEnum.TargetSetPoint:
                    return ActivityType.TargetSetPoint;
                case RuntimePropertyNumberEnum.SceneSelect:
                    // SceneSelect is a scene command for an Area and a preset command for a
                    // ShadeGroup. For any other type, the break leads to the final Unknown.
                    switch (objectType)
                    {
                        case ObjectType.Area:
                            return ActivityType.SelectedScene;
                        case ObjectType.ShadeGroup:
                            return ActivityType.SelectedPreset;
                    }
                    break;
                case RuntimePropertyNumberEnum.LoadShedEnabled:
                    return ActivityType.SetLoadSheddingState;
                case RuntimePropertyNumberEnum.Level:
                    // Level on an occupancy group is the Level activity, which
                    // GetActivityGroupTypeForActivityType files under occupancy and after hours.
                    // On an area, zone or shade group it is TargetLightLevel, and on any other
                    // type it is Unknown.
                    switch (objectType)
                    {
                        case ObjectType.OccupancyGroup:
                            return ActivityType.Level;
                        case ObjectType.Area:
                        case ObjectType.Zone:
                        case ObjectType.ShadeGroup:
                            return ActivityType.TargetLightLevel;
                    }
                    break;
                case RuntimePropertyNumberEnum.OccupiedLevel:
                    return ActivityType.OccupiedLevel;
                case RuntimePropertyNumberEnum.UnoccupiedLevel:
                    return ActivityType.UnoccupiedLevel;

            }
            return ActivityType.Unknown;
        }

        /// <summary>
        /// Get activity group type for activity type
        /// </summary>
        public ActivityGroupType GetActivityGroupTypeForActivityType(ActivityType typeOfActivity, ObjectType objectType, ControlType controlType = ControlType.Unknown)
        {
            // Maps an activity type to its history group. The object type and control type matter
            // only for a few activity types. controlType defaults to Unknown, which never selects
            // the colour-temperature group.
            ActivityGroupType activityGroupType = ActivityGroupType.Unknown;

            switch (typeOfActivity)
            {
                case ActivityType.TargetLightLevel:
			    // Shade object types are checked before the control type, so a shade group or
			    // shade zone stays in Shades even with ControlType.WhiteTune. Other objects go to
			    // ColorTempLights only for WhiteTune.
			    if (objectType == ObjectType.ShadeGroup || objectType == ObjectType.ShadeZone)     
				{
					activityGroupType = ActivityGroupType.Shades;
				}
				else if (controlType == ControlType.WhiteTune)
				{
                        activityGroupType = ActivityGroupType.ColorTempLights;
				}
				else
				{
				    activityGroupType = ActivityGroupType.Lights;
				}
                    break;
                case ActivityType.SelectedPreset:
                    activityGroupType = ActivityGroupType.Shades;
                    break;

                case ActivityType.OccupancyProcessingState:
                case ActivityType.OccupiedLevel:
                case ActivityType.UnoccupiedLevel:
                case ActivityType.Level:
                case ActivityType.OccupancyStatusChanged:
                case ActivityType.SensorOccupancyStatusChanged:
					activityGroupType = ActivityGroupType.OccupancyAndAfterHours;
                    break;

                case ActivityType.ButtonPress:
                case ActivityType.InfraRedSensorEvent:
                case ActivityType.DeviceLocked:
                case ActivityType.CordlessWakeupPress:
                case ActivityType.CordlessWakeupRelease:

					activityGroupType = ActivityGroupType.DeviceControl;
                    break;

                // Scene changes
                case ActivityType.SelectedScene:
                case ActivityType.ActiveSceneChanged:
                case ActivityType.FadeUpdatedForScene:
                case ActivityType.DelayUpdatedForScene:
                case ActivityType.PresetAssignmentUpdatedForScene:
                case ActivityType.SceneNameChanged:
                case ActivityType.ZoneNameChanged:
                case ActivityType.AreaNameChanged:

					activityGroupType = ActivityGroupType.Lights;
                    break;

                case ActivityType.ZoneLightLevelChanged:
                    // Zone level changes depend only on the control type: WhiteTune goes to
                    // ColorTempLights, and everything else to Lights.
                    if (controlType == ControlType.WhiteTune)
                    {
                        activityGroupType = ActivityGroupType.ColorTempLights;
                    }
                    else
                    {
                        activityGroupType = ActivityGroupType.Lights;
                    }
                    break;

                // Variable states
                case ActivityType.SelectedVariableState:
                case ActivityType.ActiveVariableStateChanged:

					activityGroupType = ActivityGroupType.Variables;
                    break;

                // User Access and Authentication
                case ActivityType.UserLoggedOn:
                case ActivityType.UserLoggedOut:
                case ActivityType.PasscodeChanged:
                case ActivityType.PasswordChanged:
                case ActivityType.FirstNameChanged:
                case ActivityType.LastNameChanged:
                case ActivityType.LoginIdChanged:
                case ActivityType.ApplicationAccessAdded:
                case ActivityType.ApplicationAccessRemoved:
                case ActivityType.AreaAccessChanged:
                case ActivityType.UserRoleChanged:
                case ActivityType.UserAdded:
                case ActivityType.UserDeleted:
                case ActivityType.EmailAddressChanged:
                case ActivityType.ContextNameChanged:
                case ActivityType.ContextTypeChanged:

					activityGroupType = ActivityGroupType.Users;
                    break;

                // Daylighting
                case ActivityType.DaylightingState:
                case ActivityType.Gain:
                case ActivityType.TargetSetPoint1:
                case ActivityType.TargetSetPoint2:
                case ActivityType.TargetSetPoint3:
                case ActivityType.TargetSetPoint4:
                case ActivityType.TargetSetPoint5:
                case ActivityType.TargetSetPoint6:
                case ActivityType.TargetSetPoint7:
                case ActivityType.TargetSetPoint8:
                case ActivityType.TargetSetPoint9:
                case ActivityType.TargetSetPoint10:
                case ActivityType.TargetSetPoint11:
                case ActivityType.TargetSetPoint12:
                case ActivityType.TargetSetPoint13:
                case ActivityType.TargetSetPoint14:
                case ActivityType.TargetSetPoint15:
                case ActivityType.TargetSetPoint16:
                case ActivityType.TargetSetPointDualStageLightLevel2:
                case ActivityType.TargetSetPointDualStageLightLevel3:
                case ActivityType.TargetSetPointDualStageLightLevel4:
                case ActivityType.TargetSetPointDualStageLightLevel5:
                case ActivityType.TargetSetPointDualStageLightLevel6:
                case ActivityType.TargetSetPointDualStageLightLevel7:
                case ActivityType.TargetSetPointDualStageLightLevel8:
                case ActivityType.TargetSetPointDualStageLightLevel9:
                case ActivityType.TargetSetPointDualStageLightLevel10:
                case ActivityType.TargetSetPointDualStageLightLevel11:
                case ActivityType.TargetSetPointDualStageLightLevel12:
                case ActivityType.TargetSetPointDualStageLightLevel13:
                case ActivityType.TargetSetPointDualStageLightLevel14:
                case ActivityType.TargetSetPointDualStageLightLevel15:
                case ActivityType.TargetSetPointDualStageLightLevel16:
                case ActivityType.DaylightingStateChanged:

					activityGroupType = ActivityGroupType.Daylighting;
                    break;

                // Partition Walls
                case ActivityType.PartitionWallStatus:

					activityGroupType = ActivityGroupType.PartitionWalls;
                    break;

                // Lamp status, sensor status, device status
                case ActivityType.ProcessorReset:
                case ActivityType.AutoReplaced:
                case ActivityType.DaliEmergencySetupModified:
                case ActivityType.DaliEmergencyTestStopped:
                case ActivityType.DaliEmergencyTestStarted:
                case ActivityType.DaliEmergencyTestFailure:
                case ActivityType.DaliEmergencyTestResult:
                case ActivityType.SensorStatus:
                case ActivityType.LampFailureActive:
                case ActivityType.LampFailureCleared:
                case ActivityType.BallastFailureActive:
                case ActivityType.BallastFailureCleared:
                case ActivityType.DeviceFailureActive:
                case ActivityType.DeviceFailureCleared:
                case ActivityType.LampNearingEndOfLifeActive:
                case ActivityType.LampNearingEndOfLifeCleared:
                case ActivityType.LowBatteryActive:
                case ActivityType.LowBatteryCleared:
                case ActivityType.LightLevelAlarmActive:
                case ActivityType.LightLevelAlarmCleared:
                case ActivityType.MinimumFreeDiskSpaceActive:
                case ActivityType.MinimumFreeDiskSpaceCleared:
                case ActivityType.QReportingStatusActive:
                case ActivityType.QReportingStatusCleared:
                case ActivityType.ChangeoverTemperatureSensorFaultActive:
                case ActivityType.ChangeoverTemperatureSensorFaultCleared:
                case ActivityType.CannotReachSetPointActive:
                case ActivityType.CannotReachSetPointCleared:
                case ActivityType.FreezeProtectionActiveOpen:
                case ActivityType.FreezeProtectionActiveClose:
                case ActivityType.InvalidWaterTemperatureActive:
                case ActivityType.InvalidWaterTemperatureCleared:
                case ActivityType.NoHVACCommunicationActive:
                case ActivityType.NoHVACCommunicationCleared:
                case ActivityType.ProcessorNotRespondingActive:
                case ActivityType.ProcessorNotRespondingCleared:

                    activityGroupType = ActivityGroupType.AlertsAndDiagnostics;
                    break;

                // Load Shedding
                case ActivityType.CurrentLoadShedAmount:
                case ActivityType.LoadSheddingStatus:
                case ActivityType.SetLoadSheddingState:
                case ActivityType.SetLoadShedAmount:
                case ActivityType.LoadshedStateActive:
                case ActivityType.LoadshedStateCleared:

                    activityGroupType = ActivityGroupType.LoadShed;
                    break;
                // shades related activities.
                case ActivityType.Identify:
                case ActivityType.ActivePresetChanged:
                case ActivityType.ShadeLevelChanged:
                case ActivityType.HyperionMode:
                case ActivityType.PresetNameChanged:
                case ActivityType.DarkThresholdChanged:
                case ActivityType.BrightnessThresholdChanged:
                case ActivityType.HyperionEnableStateChanged:
                case ActivityType.HyperionThresholdModeChanged:
                case ActivityType.HyperionBrightOverridePositionChanged:
                case ActivityType.HyperionDarkOverridePositionChanged:
                case ActivityType.HyperionVisorPositionChanged:
                case ActivityType.HyperionVisorThresholdChanged:
                case ActivityType.SunOnFacadeChanged:
                case ActivityType.FutureHyperionInformation:
                    activityGroupType = ActivityGroupType.Shades;
                    break;

                // Timeclock events
                case ActivityType.TimeClockEvent:
                case ActivityType.TimeClockEventTested:
                case ActivityType.TimeClockEventAdded:
                case ActivityType.TimeClockEventDeleted:
                case ActivityType.TimeClockEnableState:

					activityGroupType = ActivityGroupType.Schedules;
                    break;

                // Lighting
                case ActivityType.StartRaiseLower:
					// Two independent checks: Zone and Area give Lights, ShadeGroup gives Shades,
					// and any other type keeps the initial Unknown.
					if (objectType == ObjectType.Zone || objectType == ObjectType.Area)
					{
						activityGroupType = ActivityGroupType.Lights;
					}

					if (objectType == ObjectType.ShadeGroup){
						activityGroupType = ActivityGroupType.Shades;
					}

                    break;

                // Tuning

                case ActivityType.MaximumLightLevelChanged:
                case ActivityType.MinimumLightLevelChanged:
					// Zones and areas go to Tuning and leave the switch through the inner break. A
					// SpaceType goes to AreaGroups, and other types stay Unknown.
					if (objectType == ObjectType.Zone || objectType == ObjectType.Area)
					{
						activityGroupType = ActivityGroupType.Tuning;
						break;
					}
					if (objectType == ObjectType.SpaceType)
					{
						activityGroupType = ActivityGroupType.AreaGroups;
					}
                    break;

                case ActivityType.Flash:

					activityGroupType = ActivityGroupType.Lights;
                    break;
                    
                // Hyperion

                case ActivityType.MaximumSunlightPenetrationChanged:
                case ActivityType.WorkSurfaceHeightChanged:
                case ActivityType.ManualOverrideTimeoutChanged:
                case ActivityType.DarkOverrideDelayChanged:
                case ActivityType.DarkOverrideHysteresisChanged:
                case ActivityType.DirectBrightOverrideHysteresisChanged:
                case ActivityType.InDirectBrightOverrideThresholdChanged:
                case ActivityType.InDirectBrightOverrideHysteresisChanged:
                case ActivityType.HyperionReEnableDelayChanged:
                case ActivityType.VisorOverrideDelayChanged:
                case ActivityType.VisorOverrideHysteresisChanged:
				case ActivityType.MinTimeBeweenShadeMovementsChanged:
					activityGroupType = ActivityGroupType.Hyperion;
                    break;

                // Space Type

                case ActivityType.SpaceTypeAreaAdded:
                case ActivityType.SpaceTypeAreaRemoved:
                case ActivityType.SpaceTypesImported:
                case ActivityType.SpaceTypesMerged:
                    {
                        activityGroupType = ActivityGroupType.AreaGroups;
                    }
                    break;

                case ActivityType.SequenceStarted:
                case ActivityType.SequenceStopped:
                case ActivityType.SequenceMoved:
				case ActivityType.SequencePaused:
					activityGroupType = ActivityGroupType.Sequences;
                    break;
                case ActivityType.QuickControlActivated:
                    activityGroupType = ActivityGroupType.QuickControls;
                    break;
                case ActivityType.HVACOperatingTemperature:
                case ActivityType.HVACEcoMode:
                case ActivityType.HVACFanMode:
                case ActivityType.HVACOperatingMode:
                case ActivityType.HVACSystemMode:
                case ActivityType.HVACScheduleStatus:
                case ActivityType.HVACCALLSTATUS:
                case ActivityType.HVACRelativeHumidity:
                case ActivityType.HVACTemperatureQFormat:
                case ActivityType.HVACCoolSetPointQFormat:
                case ActivityType.HVACHeatSetPointQFormat:
                case ActivityType.HVACSingleSetPointQFormat:
                case ActivityType.HVACPositiveDriftQFormat:
                case ActivityType.HVACNegativeDriftQFormat:
                case ActivityType.HVACFanStatus:
                case ActivityType.HVACFaultStatus:
                    activityGroupType = ActivityGroupType.HVAC;
                    break;
                case ActivityType.RegionAreaAdded:
                case ActivityType.RegionAreaRemoved:
                    activityGroupType = ActivityGroupType.CampusActivities;
                    break;
                default:
                    // Activity types with no case here are grouped as Unknown.
                    activityGroupType = ActivityGroupType.Unknown;
                    break;
            }
            return activityGroupType;
        }

        /// <summary>
        /// Get the user name string key by activity type.
        /// </summary>
        /// <param name="typeOfActivity">Type of activity for which string key is required.</param>
        /// <returns>I18N string key.</returns>
        internal I18NStringKey GetUserNameStringKeyByActivityType(ActivityType typeOfActivity)
        {
            // Picks the I18N key for the actor label. The state-change activities listed first
            // (scene, level, Hyperion, sensor and HVAC changes) use the internal login engine key.
            // Timeclock events use the scheduler key, and auto-replacement and emergency test
            // failures use the alerts manager key. Abnormal diagnostic error counts use the
            // diagnostics key, and everything else uses lighting control. Only the key is
            // returned.
            I18NStringKey stringkey;
            switch (typeOfActivity)
            {
                case ActivityType.LoadSheddingStatus:
                case ActivityType.ActiveSceneChanged:
                case ActivityType.ZoneLightLevelChanged:
                case ActivityType.DaylightingStateChanged:
                case ActivityType.ActivePresetChanged:
                case ActivityType.ShadeLevelChanged:
                case ActivityType.HyperionMode:
                case ActivityType.ActiveVariableStateChanged:
                case ActivityType.SensorStatus:
                case ActivityType.DarkThresholdChanged:
                case ActivityType.BrightnessThresholdChanged:
                case ActivityType.HyperionEnableStateChanged:
                case ActivityType.HyperionThresholdModeChanged:
                case ActivityType.HyperionBrightOverridePositionChanged:
                case ActivityType.HyperionDarkOverridePositionChanged:
                case ActivityType.HyperionVisorPositionChanged:
                case ActivityType.HyperionVisorThresholdChanged:
                case ActivityType.SunOnFacadeChanged:
                case ActivityType.FutureHyperionInformation:
                case ActivityType.HVACOperatingTemperature:
                case ActivityType.HVACEcoMode:
                case ActivityType.HVACFanMode:
                case ActivityType.HVACOperatingMode:
                case ActivityType.HVACSystemMode:
                case ActivityType.HVACScheduleStatus:
                case ActivityType.HVACCALLSTATUS:
                case ActivityType.HVACRelativeHumidity:
                case ActivityType.HVACTemperatureQFormat:
                case ActivityType.HVACCoolSetPointQFormat:
                case ActivityType.HVACHeatSetPointQFormat:
                case ActivityType.HVACSingleSetPointQFormat:
                case ActivityType.HVACPositiveDriftQFormat:
                case ActivityType.HVACNegativeDriftQFormat:
                case ActivityType.HVACFanStatus:
                case ActivityType.HVACFaultStatus:
                    stringkey = I18NStringKey.IDS_INTERNAL_LOGINENGINE;
                    break;
                case ActivityType.TimeClockEvent:
                    stringkey = I18NStringKey.IDS_SCHEDULER;
                    break;
                case ActivityType.AutoReplaced:
                case ActivityType.DaliEmergencyTestFailure:
                    stringkey = I18NStringKey.IDS_ALERTS_MANAGER;
                    break;
                case ActivityType.ProcessorDiagErrorCountAbnormal:
                    stringkey = I18NStringKey.IDS_DIAGNOSTICS;
                    break;
                default:
                    // Every activity not listed above falls back to the lighting control key,
                    // including SelectedScene and TargetLightLevel.
                    stringkey = I18NStringKey.IDS_LIGHTING_CONTROL;
                    break;
            }
            return stringkey;
        }
    }
}
