/*
 * Decides whether a paste, engraving paste or add-compatible-touchscreen command may run against a
 * target device, returning true to allow and false to block. ValidateRule checks the command and
 * its source and target types for quick allow cases, then reduces button groups to their parent
 * devices and hands the device pair to CanPasteCSD. CanPasteCSD compares device types and
 * families. The HWI keypad type takes its own path through IsPastePossibleForHWIKeypad and
 * IsTargetKeypadCompatible. Every other pairing is finally blocked if it mixes international and
 * non-international keypads. The rule keeps no state between calls.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class PasteControlStationDeviceToControlStationDeviceRule : PreValidationBusinessRuleBase
	{
		private PasteControlStationDeviceToControlStationDeviceRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
			: base(commandType, domainObjectType, errorMessageStringKey)
		{
		}

		/// <summary>
		/// The constructor is private, so instances come only from this factory, which passes its
		/// arguments straight to the base rule.
		/// </summary>
		public static PasteControlStationDeviceToControlStationDeviceRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
		{
			return new PasteControlStationDeviceToControlStationDeviceRule(commandType, domainObjectType, errorMessageStringKey);
		}

		/// <summary>
		/// Returns true to allow the command. A command that is not one of the three handled kinds
		/// always gets false.
		/// </summary>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			bool rv = true;

			// checks for the rule and returns rv.
			if (command is PasteCommand)
			{
				object commandSource = (command as PasteCommand).Source;
				// Touchscreen and attached-sensor/option sources are matched against their allowed
				// targets first, so these pairs never reach the device comparison below.
				if (commandSource is TouchscreenKeypadUserInterface)
				{
					if (target is TouchscreenKeypadUserInterface || target is TouchscreenFunctionGroup)
					{
						return true;
					}
				}

				if (commandSource is ControlStationDevice)
				{
					if (target is TouchscreenKeypadUserInterface)
					{
						return true;
					}
				}

				if (target is ControlStationDevice &&
					commandSource is AvailableOption)
				{
					return true;
				}

				if (target is ControlStationDevice &&
					commandSource is SensorConnection)
				{
					return true;
				}

				if (commandSource is ControlStationDevice ||
					commandSource is ButtonGroup)
				{
					// A device source may go onto any target. A button-group source is only
					// considered here when the target is also a button group; otherwise it falls
					// through to the final false.
					if (commandSource is ControlStationDevice ||
						target is ButtonGroup)
					{
						ControlStationDevice sourceCSD;
						if (commandSource is ButtonGroup)
						{
							// Button groups are compared through the device that owns them. If the
							// parent is not a ControlStationDevice, the cast yields null.
							sourceCSD = (commandSource as ButtonGroup).BelridorParent as ControlStationDevice;
						}
						else
						{
							sourceCSD = ((ControlStationDevice)(command as PasteCommand).Source);
						}

						ControlStationDevice targetControlStationDevice;
						if (target is ButtonGroup)
						{
							targetControlStationDevice = (target as ButtonGroup).BelridorParent as ControlStationDevice;
						}
						else
						{
							targetControlStationDevice = ((ControlStationDevice)target);
						}

						// When either side's parent device is null, rv stays true, so the paste is
						// allowed without the compatibility check.
						if (!(sourceCSD is null) && !(targetControlStationDevice is null))
						{
							rv = CanPasteCSD(sourceCSD, targetControlStationDevice);
						}

						return rv;
					}
				}

				// Any other source and target pairing under a paste command is blocked.
				return false;
			}
			else if (command is AddNewCompatibleTouchscreenKeypadUserInterface)
			{
				// Despite the variable name, this is the command's source physical keypad; the
				// rule's target must be a touchscreen function group.
				object targetObject = (command as AddNewCompatibleTouchscreenKeypadUserInterface).SourcePhysicalKeypad;
				if (targetObject is ControlStationDevice &&
					target is TouchscreenFunctionGroup)
				{
					ModelInfo modelInfo = (targetObject as ControlStationDevice).ModelInfo;
					ControlStationDeviceType csdType = modelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
					// Accepted sources are plain keypads, architrave keypads, or the HWI type
					// whose first family category is DKP-compatible. That last test reads
					// FamilyCategoryInfoList[0], so the HWI model must have at least one entry.
					if (csdType.IsKeypad() || csdType.IsArchitraveKeypad() || ((csdType == ControlStationDeviceType.DesignerCollectionsSeeTouchMasterKeypadsB && modelInfo.FamilyCategoryInfoList[0].FamilyType.IsCSDCompatibleWithDKP())))
					{
						// Even an accepted keypad is refused when its appearance maps to no dynamic-keypad
						// button-kit appearance (Unknown).
						if (PhysicalKeypadToDynamicKeypadModelAppearanceMap.GetDynamicKeypadAppearanceFromPhysicalKeypad((targetObject as ControlStationDevice).ModelInfo.ModelAppearance.ToString()) == ModelAppearanceType.DynamicKeypadButtonKits.Unknown)
						{
							return false;
						}

						return true;
					}
				}
			}
			else if (command is PasteEngravingCommand)
			{
				ControlStationDevice targetControlStationDevice = (ControlStationDevice)target;
				// For engraving paste, the source device is the second element of the command's
				// parameter array. Family matching is switched on so devices of different types
				// but the same first family can share engravings.
				ControlStationDevice sourceCSD = (ControlStationDevice)((object[])command.CommandParameters)[1];
				return CanPasteCSD(sourceCSD, targetControlStationDevice, checkForFamily: true);
			}

			return false;
		}

		/// <summary>
		/// Starts by assuming the paste is allowed. Type mismatches then turn it off unless a
		/// same-group exception applies, and the international check can still veto the result at
		/// the end.
		/// </summary>
		private bool CanPasteCSD(ControlStationDevice sourceCSD, ControlStationDevice targetControlStationDevice, bool checkForFamily = false)
		{
			bool rv = true;

			// HWI Keypad (DesignerCollection) is a special case when user is allowed to paste the KP into other specific KP types regardless of max button and cross function.
			if (sourceCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DesignerCollectionsSeeTouchMasterKeypadsB ||
				targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DesignerCollectionsSeeTouchMasterKeypadsB)
			{
				// If either side is the HWI keypad type, the result comes only from the family
				// comparison; the international-keypad check below is not applied on this path.
				rv = IsPastePossibleForHWIKeypad(sourceCSD, targetControlStationDevice);
			}
			else
			{
				// For example, a keypad pasted onto a different keypad type passes the first
				// exception. A tabletop pasted onto a keypad matches none of them and stays false.
				if (sourceCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
				{
					rv = false;
					if (sourceCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsKeypad() && targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsKeypad())
					{
						// allow copying between all keypad types.
						rv = true;
					}
					else if (sourceCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button() && targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button())
					{
						// allow copying between all picos and shades.
						rv = true;
					}
					else if (sourceCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsTableTop() && targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsTableTop())
					{
						// allow copying between all tabletops.
						rv = true;
					}
					else if (sourceCSD.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Seeport && targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Seeport)
					{
						// allow copying between all SeePorts.
						rv = true;
					}
					else if (sourceCSD.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.AntennaControlStation && targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.AntennaControlStation)
					{
						// allow copying between all Antenna DeviceFamily, since they can upgrade/downgrade device to any who are readily/quickly available
						rv = true;
					}
					else if (checkForFamily &&
							 sourceCSD.ModelInfo.FamilyCategoryInfoList.Any() &&
							 targetControlStationDevice.ModelInfo.FamilyCategoryInfoList.Any() &&
							 (sourceCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyType == targetControlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType))
					{
						// allow copying between same familyType for different CSD Types, as they can upgrade/downgrade device to any who are readily/quickly availables
						rv = true;
					}
				}
				else
				{
					// Identical device types are always compatible before the international check.
					rv = true;
				}

				// Blocks the paste when exactly one side is an international keypad by class type,
				// or when exactly one side is a Palladiom international keypad. For example, an
				// international keypad pasted onto a domestic keypad first gets true from the
				// keypad exception, then false here.
				if ((
					sourceCSD.ModelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() &&
					!targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad()
					)
					||
					(
					!sourceCSD.ModelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() &&
					targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad()
					)
					||
					(
						(
							sourceCSD.ModelInfo.IsPalladiomInternationalKeypad() &&
							!targetControlStationDevice.ModelInfo.IsPalladiomInternationalKeypad()
						)
						||
						(
							!sourceCSD.ModelInfo.IsPalladiomInternationalKeypad() &&
							targetControlStationDevice.ModelInfo.IsPalladiomInternationalKeypad()
						)
					)
				)
				{
					rv = false;
				}
			}

			return rv;
		}

		/// <summary>
		/// Compares first family categories, so both models need at least one entry. Equal families
		/// always pass.
		/// </summary>
		private static bool IsPastePossibleForHWIKeypad(ControlStationDevice sourceCSD, ControlStationDevice targetControlStationDevice)
		{
			bool rv = false;

			FamilyType sourceControlStationDeviceFamilyType = sourceCSD.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
			FamilyType targetControlStationDeviceFamilyType = targetControlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType;

			if (sourceControlStationDeviceFamilyType == targetControlStationDeviceFamilyType)
			{
				rv = true;
			}
			else if (sourceCSD.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DesignerCollectionsSeeTouchMasterKeypadsB)
			{
				// When the families differ, the HWI device's family is always passed first to
				// IsTargetKeypadCompatible, whichever direction the paste goes. If both sides are
				// HWI, this source branch decides.
				rv = IsTargetKeypadCompatible(sourceControlStationDeviceFamilyType, targetControlStationDeviceFamilyType);
			}
			else if (targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DesignerCollectionsSeeTouchMasterKeypadsB)
			{
				rv = IsTargetKeypadCompatible(targetControlStationDeviceFamilyType, sourceControlStationDeviceFamilyType);
			}

			return rv;
		}

		/// <summary>
		/// The first argument is the HWI device's family. It acts as a key that lists which other
		/// families it pairs with, and any family not listed in the switch yields false.
		/// </summary>
		private static bool IsTargetKeypadCompatible(FamilyType sourceControlStationDeviceFamilyType, FamilyType targetControlStationDeviceFamilyType)
		{
			bool rv = false;
			switch (sourceControlStationDeviceFamilyType)
			{
				case FamilyType.ClassicCasetaWallDimmerAndSwitch:
					if (targetControlStationDeviceFamilyType == FamilyType.CasetaWirelessWallDimmerAndSwitch)
					{
						rv = true;
					}
					break;

				case FamilyType.QsWirelessWallDimmer2Button:
					if (targetControlStationDeviceFamilyType == FamilyType.QsWirelessWallDimmerAndSwitch)
					{
						rv = true;
					}
					break;

				// These wall dimmer, tabletop and switch families pair with any family that the
				// extension classes as SeeTouch or Signature.
				case FamilyType.QsWirelessWallDimmerAndSwitch:
				case FamilyType.MaestroWirelessWallDimmerAndSwitch:
				case FamilyType.MaestroWallDimmerandSwitch:

				case FamilyType.MaestroWirelessTabletopKeypad5Button:
				case FamilyType.QsWirelessTapTabletopKeypad5Button:
				case FamilyType.MaestroWirelessTabletopKeypad7Button:

				case FamilyType.QsSwitchWireBox:
					rv = targetControlStationDeviceFamilyType.IsTargetCSDSeeTouchOrSignatureKeypad();
					break;

				// International variants pair only with the SeeTouch international or European
				// keypad families.
				case FamilyType.MaestroColorTuningWallDimmerAndSwitch:
				case FamilyType.QsWirelessWallDimmerInternational:
				case FamilyType.MaestroWirelessTabletopKeypad10ButtonInternational:
				case FamilyType.MaestroWallWirelessDimmerAndSwitchInternational:
					rv = targetControlStationDeviceFamilyType.IsTargetCSDSeeTouchInternationalOrEuropeanKeypad();
					break;
			}
			return rv;
		}
	}
}
