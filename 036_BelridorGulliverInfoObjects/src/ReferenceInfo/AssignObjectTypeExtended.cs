/*
 * Maps an assignment command group to the kind of object it is assigned to, maps that object kind
 * to a control type, and gives a localized display name for a command group. The usual path is
 * GetAssignObjectType on a group, then GetControlType on its result. The three switches are
 * separate, so the name, object kind and control type for one group do not always line up one to
 * one. No state is kept: only GetControlTypeName reads the localizer, and
 * IsValidForCurrentProductType asks static helpers about product type and feature flags.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	/// <summary>
	/// 'ASSIGNMENT_COMMAND_GROUP', represent the control types. It  common for all control types.
	/// 'ASSIGN_TO_OBJECT_TYPE,  represent assignable object supported by each control types.
	/// ASSIGNABLE_OBJECT_TYPE represent every controller domain
	/// </summary>
	public static class AssignObjectTypeExtended
	{
		/// <summary>
		/// Method to retreive the Object type for assignment supported by given command group
		/// </summary>
		/// <param name="assignmentCommandGroup">Command Group</param>
		/// <returns>Assignment object can be assigned with commandgroup</returns>
		[DenySublassing]
		public static AssignObjectType GetAssignObjectTypeForCommandGroup(AssignmentCommandGroup assignmentCommandGroup)
        {
			// Passing ObjectType.Unknown means the three occupancy groups never resolve to Area
			// here. OccupiedLevel, for example, gives AssignObjectType.OccupiedLevel.
			return GetAssignObjectType(assignmentCommandGroup, ObjectType.Unknown);
		}

		/// <summary>
		/// Method to retreive the Object type for assignment supported by given command group
		/// </summary>
		/// <param name="assignmentCommandGroup">Command Group</param>
		/// <param name="assignableObjectType">Parameter tells the control type to which assignment is made</param>
		/// <returns>Assignment object can be assigned with commandgroup</returns>
		[DenySublassing]
		public static AssignObjectType GetAssignObjectType(AssignmentCommandGroup assignmentCommandGroup, ObjectType assignableObjectType)
		{
			AssignObjectType retObjectType;

			// A group with no case gives AssignObjectType.Unknown rather than throwing, so callers
			// must check for it. Several groups share one object kind: FanSpeed and FanExhaust
			// both give FanSpeed, and VenetianShadeGroupPreset gives ShadeGroup.
			switch (assignmentCommandGroup)
			{
				case AssignmentCommandGroup.AreaScene:
				case AssignmentCommandGroup.AreaLockState:
					retObjectType = AssignObjectType.Area;
					break;
				case AssignmentCommandGroup.DimmedLevel:
				case AssignmentCommandGroup.SwitchedLevel:
				case AssignmentCommandGroup.GreenTrimGroup:
					retObjectType = AssignObjectType.Zone;
					break;
				case AssignmentCommandGroup.ShadeGroupPreset:
				case AssignmentCommandGroup.VenetianShadeGroupPreset:
					retObjectType = AssignObjectType.ShadeGroup;
					break;
				case AssignmentCommandGroup.WallState:
					retObjectType = AssignObjectType.Wall;
					break;
				case AssignmentCommandGroup.ContactClosurePulsedLevel:
					retObjectType = AssignObjectType.PulsedOutputZone;
					break;
				case AssignmentCommandGroup.ContactClosureMaintainedLevel:
					retObjectType = AssignObjectType.MaintainedOutputZone;
					break;
				// The three occupancy groups depend on the target. ObjectType.Area gives Area, and
				// any other value, Invalid included, gives the group's own kind. For example,
				// OccupancyState with Area gives Area, and with Invalid it gives OccupancyGroups.
				case AssignmentCommandGroup.OccupancyState:
					retObjectType = (assignableObjectType == ObjectType.Area ? AssignObjectType.Area : AssignObjectType.OccupancyGroups);
					break;
				case AssignmentCommandGroup.OccupiedLevel:
					retObjectType = (assignableObjectType == ObjectType.Area ? AssignObjectType.Area : AssignObjectType.OccupiedLevel);
					break;
				case AssignmentCommandGroup.UnoccupiedLevel:
					retObjectType = (assignableObjectType == ObjectType.Area ? AssignObjectType.Area : AssignObjectType.UnoccupiedLevel);
					break;
				case AssignmentCommandGroup.DaylightingTSP:
					retObjectType = AssignObjectType.DaylightingTSP;
					break;
				case AssignmentCommandGroup.TimeClockState:
					retObjectType = AssignObjectType.TimeClocks;
					break;
				case AssignmentCommandGroup.TemperatureSensors:
					retObjectType = AssignObjectType.TemperatureSensors;
					break;
				case AssignmentCommandGroup.HyperionState:
					retObjectType = AssignObjectType.Hyperion;
					break;
				case AssignmentCommandGroup.HyperionMode:
					retObjectType = AssignObjectType.HyperionMode;
					break;
				case AssignmentCommandGroup.ManualSequence:
					retObjectType = AssignObjectType.ManualSequence;
					break;
				case AssignmentCommandGroup.AutomaticSequence:
					retObjectType = AssignObjectType.AutomaticSequence;
					break;
				// The three device lock-state groups share LockedState, while AreaLockState goes
				// to Area at the top of the switch.
				case AssignmentCommandGroup.QSGrafikEyeLockState:
				case AssignmentCommandGroup.KeyPadLockState:
				case AssignmentCommandGroup.ContactClosureInterfaceLockState:
					retObjectType = AssignObjectType.LockedState;
					break;
				case AssignmentCommandGroup.Variable:
					retObjectType = AssignObjectType.Variable;
					break;
				case AssignmentCommandGroup.DMX3ChannelLighting:
					retObjectType = AssignObjectType.DMX3ChannelLighting;
					break;
				case AssignmentCommandGroup.DMX1ChannelIntegration:
					retObjectType = AssignObjectType.DMX1ChannelIntegration;
					break;
				case AssignmentCommandGroup.FanSpeed:
				case AssignmentCommandGroup.FanExhaust:
					retObjectType = AssignObjectType.FanSpeed;
					break;
				case AssignmentCommandGroup.MotorLimit:
					retObjectType = AssignObjectType.Motor3Wire;
					break;
				case AssignmentCommandGroup.HVACData:
					retObjectType = AssignObjectType.HVAC;
					break;
				case AssignmentCommandGroup.ControlThirdParty:
					retObjectType = AssignObjectType.ControlThirdPartyDevices;
					break;
				case AssignmentCommandGroup.ReceptacleSwitch:
					retObjectType = AssignObjectType.Receptacle;
					break;
				case AssignmentCommandGroup.BacklightIntensity:
				case AssignmentCommandGroup.StatusIntensity:
					retObjectType = AssignObjectType.Devices;
					break;
				case AssignmentCommandGroup.UpdateRentableSpaceProperties:
					retObjectType = AssignObjectType.RentableSpaceRoomProperties;
					break;
				case AssignmentCommandGroup.NaturalLightOptimizer:
					retObjectType = AssignObjectType.NaturalLightOptimizer;
					break;
				default:
					retObjectType = AssignObjectType.Unknown;
					break;
			}

			return retObjectType;
		}
        
        /// <summary>
        /// Turns an object kind into its control type. Chained after GetAssignObjectType it turns a
        /// command group into a control type: DimmedLevel gives Zone, which gives
        /// SwitchedOutputZone.
        /// </summary>
        public static ControlType GetControlType(AssignObjectType assignObjectType)
        {
			ControlType controlType;
			// Some object kinds that GetAssignObjectType can return have no case here: TimeClocks,
			// TemperatureSensors, HyperionMode, Devices and RentableSpaceRoomProperties. These all
			// come out as ControlType.Unknown.
			switch (assignObjectType)
			{
				case AssignObjectType.Area:
					controlType = ControlType.Area;
					break;
				case AssignObjectType.AutomaticSequence:
					controlType = ControlType.AutoBoot;
					break;
				case AssignObjectType.Hyperion:
					controlType = ControlType.HyperionState;
					break;
				case AssignObjectType.LockedState:
					controlType = ControlType.SceneLockedState;
					break;
				case AssignObjectType.MaintainedOutputZone:
					controlType = ControlType.MaintainedOutputZone;
					break;
				case AssignObjectType.ManualSequence:
					controlType = ControlType.ManualSequence;
					break;
				// OccupancyGroups, OccupiedLevel and UnoccupiedLevel all give OccupancySensor, so
				// the control type alone cannot tell them apart.
				case AssignObjectType.OccupancyGroups:
					controlType = ControlType.OccupancySensor;
					break;
				case AssignObjectType.OccupiedLevel:
					controlType = ControlType.OccupancySensor;
					break;
				case AssignObjectType.UnoccupiedLevel:
					controlType = ControlType.OccupancySensor;
					break;
				case AssignObjectType.DaylightingTSP:
					controlType = ControlType.DaylightingTSP;
					break;
				case AssignObjectType.PulsedOutputZone:
					controlType = ControlType.PulsedOutputZone;
					break;
				case AssignObjectType.ShadeGroup:
					controlType = ControlType.ShadeGroup;
					break;
				case AssignObjectType.Wall:
					controlType = ControlType.Wall;
					break;
				// Zone always gives SwitchedOutputZone, even when it came from the DimmedLevel or
				// GreenTrimGroup groups.
				case AssignObjectType.Zone:
					controlType = ControlType.SwitchedOutputZone;
					break;
				case AssignObjectType.DMX3ChannelLighting:
					controlType = ControlType.DMX3ChannelLighting;
					break;
				case AssignObjectType.DMX1ChannelIntegration:
					controlType = ControlType.DMX1ChannelIntegration;
					break;
				case AssignObjectType.FanSpeed:
					controlType = ControlType.Fan;
					break;
				case AssignObjectType.HVAC:
					controlType = ControlType.HVACDeviceSync;
					break;
				case AssignObjectType.Variable:
					controlType = ControlType.Variable;
					break;
				case AssignObjectType.Motor3Wire:
					controlType = ControlType.Motor3Wire;
					break;
				case AssignObjectType.ControlThirdPartyDevices:
					controlType = ControlType.ControlThirdPartyDevices;
					break;
				case AssignObjectType.Receptacle:
					controlType = ControlType.ReceptacleSwitch;
					break;
				case AssignObjectType.NaturalLightOptimizer:
					controlType = ControlType.NaturalLightOptimizer;
					break;
				default:
					controlType = ControlType.Unknown;
					break;
			}

			return controlType;
		}

		/// <summary>
		/// IsValidForCurrentProductType
		/// </summary>
		/// <param name="assignObjectType"></param>
		/// <returns></returns>
		public static bool IsValidForCurrentProductType(this AssignObjectType assignObjectType)
		{
			// Both checks must pass. The && skips the feature-flag lookup when the product-type
			// check has already returned false.
			return ValidProductTypesAttribute.IsValidForCurrentProductType(assignObjectType) && FeatureFlagEnumExtensions.IsFeatureFlagEnabled(assignObjectType);
		}

		/// <summary>
		/// Method to retrieve the control type based on given AssignmentCommandGroup
		/// </summary>
		/// <param name="assignmentCommandGroup">AssignmentCommandGroup</param>
		/// <returns>ControlName</returns>
		public static string GetControlTypeName(AssignmentCommandGroup assignmentCommandGroup)
		{
			// The localizer is fetched once per call and used by whichever case matches.
			var localizer = BelridorI18NReader.GetReader().GetInstance();
			string controlType;

			// This switch stands apart from GetAssignObjectType. ReceptacleSwitch, for instance,
			// takes the Zone name here, while GetAssignObjectType maps it to Receptacle.
			switch (assignmentCommandGroup)
			{
				case AssignmentCommandGroup.AreaScene:
				case AssignmentCommandGroup.AreaLockState:
					controlType = localizer.GetString(I18NStringKey.Area);
					break;
				case AssignmentCommandGroup.ShadeGroupPreset:
					controlType = localizer.GetString(I18NStringKey.ShadeGroup);
					break;
				case AssignmentCommandGroup.ContactClosurePulsedLevel:
					controlType = localizer.GetString(I18NStringKey.PulsedOutputZone);
					break;
				case AssignmentCommandGroup.ContactClosureMaintainedLevel:
					controlType = localizer.GetString(I18NStringKey.MaintainedOutputZone);
					break;
				case AssignmentCommandGroup.QSGrafikEyeLockState:
				case AssignmentCommandGroup.KeyPadLockState:
				case AssignmentCommandGroup.ContactClosureInterfaceLockState:
					controlType = localizer.GetString(I18NStringKey.CTextSingleLockedStateName);
					break;
				// OccupancyState always takes the occupancy sensor name. This method has no target
				// object type, so it cannot choose Area the way GetAssignObjectType can.
				case AssignmentCommandGroup.OccupancyState:
					controlType = localizer.GetString(I18NStringKey.CTextOccupancySensorControlName);
					break;
				case AssignmentCommandGroup.DimmedLevel:
				case AssignmentCommandGroup.SwitchedLevel:
				case AssignmentCommandGroup.GreenTrimGroup:
				case AssignmentCommandGroup.ReceptacleSwitch:
					controlType = localizer.GetString(I18NStringKey.Zone);
					break;
				case AssignmentCommandGroup.WallState:
					controlType = localizer.GetString(I18NStringKey.Wall);
					break;
				case AssignmentCommandGroup.AutomaticSequence:
					controlType = localizer.GetString(I18NStringKey.CTextAutomaticSequenceControlName);
					break;
				case AssignmentCommandGroup.ManualSequence:
					controlType = localizer.GetString(I18NStringKey.CTextManualSequenceControlName);
					break;
				case AssignmentCommandGroup.HyperionState:
					controlType = localizer.GetString(I18NStringKey.CTextHyperionStateControlName);
					break;
				case AssignmentCommandGroup.OccupiedLevel:
					controlType = localizer.GetString(I18NStringKey.CTextOccupiedLevelControlName);
					break;
				case AssignmentCommandGroup.UnoccupiedLevel:
					controlType = localizer.GetString(I18NStringKey.CTextUnoccupiedLevelControlName);
					break;
				case AssignmentCommandGroup.DaylightingTSP:
					controlType = localizer.GetString(I18NStringKey.CTextDaylightingTSPControlName);
					break;
				case AssignmentCommandGroup.DMX3ChannelLighting:
					controlType = localizer.GetString(I18NStringKey.CTextDMX3ChannelLighting);
					break;
				case AssignmentCommandGroup.DMX1ChannelIntegration:
					controlType = localizer.GetString(I18NStringKey.CTextDMX1ChannelIntegration);
					break;
				case AssignmentCommandGroup.FanExhaust:
				case AssignmentCommandGroup.FanSpeed:
					controlType = localizer.GetString(I18NStringKey.CTextFanExhaustControlName);
					break;
				case AssignmentCommandGroup.HVACData:
					controlType = localizer.GetString(I18NStringKey.CTextHVACControlName);
					break;
				case AssignmentCommandGroup.Variable:
					controlType = localizer.GetString(I18NStringKey.CTextVariableControlName);
					break;
				case AssignmentCommandGroup.TimeClockState:
					controlType = localizer.GetString(I18NStringKey.AQSettingTimeClocks);
					break;
				case AssignmentCommandGroup.MotorLimit:
					controlType = localizer.GetString(I18NStringKey.CTextMotorControlName);
					break;
				case AssignmentCommandGroup.ControlThirdParty:
					controlType = localizer.GetString(I18NStringKey.CTextControlThirdPartyDevices);
					break;
				case AssignmentCommandGroup.TemperatureSensors:
					controlType = localizer.GetString(I18NStringKey.CTextTemperatureSensorsGroup);
					break;
				// Any other group, such as VenetianShadeGroupPreset, HyperionMode,
				// NaturalLightOptimizer or the two intensity groups, is given the scene name
				// rather than an unknown marker.
				default:
					controlType = localizer.GetString(I18NStringKey.CTextScene);
					break;
			}

			return controlType;
		}
    }
}
