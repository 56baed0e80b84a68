/*
 * Checks whether a lighting zone may be assigned to a keypad device, given the lock, unlock and
 * local-lock programming already on the zone's preset assignments. The rule runs only for an
 * AssignItemCommand whose child is a ZoneControlUI and whose target is a Zone, and it picks one of
 * three checks from what the device type supports. Each check scans the zone's preset assignments,
 * reading lock flags as bits in the command's GoToLevel or OrigPreset parameter. ValidateRule also
 * sets errorMessageStringKey to the message that matches the case it chose.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	/// <summary>
	/// Device (e.g. pico) (base SPD) does not support lock/unlock assignment, unless base model contains GCU
	/// which normally supports lock and lock setting
	/// Validate that device supports LockStatus SPD property
	/// </summary>
	internal class CanAssignZoneWithLockPresetAssignmentsToDevice : PreValidationBusinessRuleBase
	{
		/// <summary>
		/// Only reachable through Create; tags the rule with its own error code so failures can be
		/// told apart from other pre-validation rules.
		/// </summary>
		private CanAssignZoneWithLockPresetAssignmentsToDevice(System.Type commandType, System.Type domainObjectType,
														I18NStringKey errorMessageStringKey)
			: base(commandType, domainObjectType, errorMessageStringKey)
		{
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignZoneWithLockPresetAssignmentsToDevice;
		}

		public static CanAssignZoneWithLockPresetAssignmentsToDevice Create(System.Type commandType,
																		System.Type domainObjectType,
																		I18NStringKey errorMessageStringKey)
		{
			return new CanAssignZoneWithLockPresetAssignmentsToDevice(commandType, domainObjectType, errorMessageStringKey);
		}

		/// <summary>
		/// Returns true, the pass result, whenever the command, child, device model or target is
		/// not the expected kind, so the rule restricts only zone assignments it can fully inspect.
		/// </summary>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			var IsValid = true;

			// Assume this error message to start
			errorMessageStringKey = I18NStringNames.StrZoneWithGCMProgrammingCantBeAssociatedErrorMessage;

			var assignCommand = command as AssignItemCommand;

			// Ensure that we are assigning the item
			if (assignCommand == null)
				return IsValid;

			var zoneToAssign = assignCommand.Child as ZoneControlUI;

			// Ensure that we have a device that supports the command to assign
			if (zoneToAssign == null)
				return IsValid;

			// Any missing link in the chain from zone to parent device to model info gives null
			// here, and the rule then passes.
			var deviceInfo = zoneToAssign.ParentControlStationDevice?.ModelInfo?.ControlStationDeviceInfo;

			if (deviceInfo == null)
				return IsValid;

			var zoneControlUI = target as Zone;

			// Ensure that we have the correct target (Zone)
			if (zoneControlUI == null)
				return IsValid;

			// if it is a lock based device and supports only local lock programming
			// we should only allow to assign if we have lock/unlock functionality to that particular zone
			// furthermore, we should validate the Lock/Unlock/Unaffected programming which is already assigned to the device
			// In case Unaffected, we cannot allow local lock programming since the backend cam shows Unaffected in preset attribute
			if (deviceInfo.ControlStationDeviceType.DoesSupportsZoneLocalLockProgramming())
			{
				// Devices with local-lock support fail when any flash or FadeToCCT assignment on
				// the zone carries the Lock flag; the message key is replaced whatever the result.
				IsValid = CanAssignZoneOnLocalLockZoneProgrammingSupportedDevice(zoneControlUI);
				errorMessageStringKey = I18NStringNames.StrIncompatibleLockOrUnlockFoundErrorMessage;
			}
			else if (deviceInfo.ControlStationDeviceType.DoesSupportZoneLockProgramming())
			{
				// Local lock is tested before the unaffected case, so an assignment that matches
				// both reports the local-lock message.
				var presetAssignments = zoneControlUI.GetAllAssociatedPresetAssignments();

				if (presetAssignments.Exists(HasZoneLocalLockProgramming))
				{
					IsValid = false;
					errorMessageStringKey = I18NStringNames.StrIncompatibleLocalLockFoundErrorMessage;
				}
				else if (presetAssignments.Exists(HasZoneLockUnlockWithUnaffectedProgramming))
				{
					IsValid = false;
					errorMessageStringKey = I18NStringNames.StrUnaffectedLockUnlockFoundErrorMessage;
				}
			}
			else
				IsValid = !ZoneHasLockOrSecurityModeProgramming(zoneControlUI);

			return IsValid;
		}

		/// <summary>
		/// Used for devices with neither lock capability. Because &amp;&amp; binds tighter than ||,
		/// any FadeToCCT assignment makes this true; a flash command counts only when the Contains
		/// call on its child parameter list returns zero or more.
		/// </summary>
		private bool ZoneHasLockOrSecurityModeProgramming(Zone zone)
		{
			return zone
						.GetAllAssociatedPresetAssignments()
						.Exists(presetAssignment =>
									(presetAssignment.AssignmentCommandType == AssignmentCommandType.FadeToCCT) ||
									presetAssignment
										.AssignmentCommandType
										.IsFlashCommand() &&
										presetAssignment.ChildAssignmentCommandParameterList
															.Contains(AssignmentCommandParameterType.OrigPreset) >= 0);
		}

		/// <summary>
		/// True when no flash or FadeToCCT assignment has the Lock bit set; other command types
		/// never affect the result.
		/// </summary>
		private bool CanAssignZoneOnLocalLockZoneProgrammingSupportedDevice(Zone zone)
		{
			return !zone
			.GetAllAssociatedPresetAssignments()
			.Exists(presetAssignment =>
				(presetAssignment.AssignmentCommandType.IsFlashCommand() ||
				presetAssignment.AssignmentCommandType == AssignmentCommandType.FadeToCCT) &&
							HasZoneLockProgramming(presetAssignment));
		}

		/// <summary>
		/// This wrapper and the next two fix the flag passed to the shared bit test, one for each
		/// of Unlock, Lock and LocalLock.
		/// </summary>
		private bool HasZoneUnLockProgramming(PresetAssignment presetAssignment)
		{
			return HasZoneLockLocalLockOrUnlockProgramming(presetAssignment,
															GoToLevelOption.Unlock);
		}

		private bool HasZoneLockProgramming(PresetAssignment presetAssignment)
		{
			return HasZoneLockLocalLockOrUnlockProgramming(presetAssignment,
															GoToLevelOption.Lock);
		}

		private bool HasZoneLocalLockProgramming(PresetAssignment presetAssignment)
		{
			return HasZoneLockLocalLockOrUnlockProgramming(presetAssignment,
															GoToLevelOption.LocalLock);
		}

		/// <summary>
		/// Only assignments that carry a lock, unlock or local-lock flag are examined. It reads the
		/// parameter returned for the fade-time, second-level, LED-nudge and second fade-time types
		/// and asks ProgrammingHelper whether its text is the unaffected value. A missing parameter
		/// passes null.
		/// </summary>
		private bool HasZoneLockUnlockWithUnaffectedProgramming(PresetAssignment presetAssignment)
		{
			var hasUnaffected = false;

			//Is local, lock or unlock done on this preset assignment
			if (HasZoneLockProgramming(presetAssignment) ||
			   HasZoneUnLockProgramming(presetAssignment) ||
			   HasZoneLocalLockProgramming(presetAssignment))
			{
				//Get fade parameter
				var assignmentCommandParameter = presetAssignment.GetAssignmentCommandParameter(new[] { AssignmentCommandParameterType.FadeTimeInSeconds,
																								AssignmentCommandParameterType.GoToLevel2,
																								AssignmentCommandParameterType.KeypadLedNudgeTime,
																								AssignmentCommandParameterType.FadeTimeInSeconds2 });

				hasUnaffected = ProgrammingHelper.IsUnaffectedValue(assignmentCommandParameter?.ParameterValue.ToString());
			}

			return hasUnaffected;
		}

		private bool HasZoneLockLocalLockOrUnlockProgramming(PresetAssignment presetAssignment,
															GoToLevelOption lockProgrammingToCheckFor)
		{
			// FadeToCCT keeps its lock flags in GoToLevel and flash commands keep them in
			// OrigPreset; any other command type cannot carry them, so it returns false.
			var assignmentCommandParameterType = presetAssignment.AssignmentCommandType == AssignmentCommandType.FadeToCCT ?
									   AssignmentCommandParameterType.GoToLevel :
									   presetAssignment.AssignmentCommandType.IsFlashCommand() ?
													AssignmentCommandParameterType.OrigPreset :
													AssignmentCommandParameterType.Invalid;

			if (assignmentCommandParameterType == AssignmentCommandParameterType.Invalid)
				return false;

			// Null when the parameter is absent; the AND below is then null, fails the comparison,
			// and the method returns false.
			var values = presetAssignment.GetAssignmentCommandParameter(assignmentCommandParameterType)?.ParameterValue;
			var level = (int)lockProgrammingToCheckFor;
			//Binary and operator 
			int? result = (values & level);

			if (result == (int)lockProgrammingToCheckFor)
				return true;

			return false;
		}
	}
}
