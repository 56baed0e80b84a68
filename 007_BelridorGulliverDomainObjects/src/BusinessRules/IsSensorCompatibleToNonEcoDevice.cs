/*
 * Blocks design edits that would leave a device both driving an emergency-mode load and carrying
 * wired occupancy or vacancy sensors, when the device cannot mix the two and the project does not
 * report ELCDs as available. There are two entry points. The command-based ValidateRule sorts each
 * command kind (assign, reconnect, load-interface update, fixture replacement, white-tuning data)
 * into a helper. The property-based ValidateRule does the same for single property sets on switch
 * legs, fixtures, fixture assignments, zones, devices and the project. Sensor-side checks end in
 * CanAssignSensorToDevice and load-side checks in CheckLoadTypeChangeCompatible, and each call
 * reads AreELCDsAvailable from Project.Fetch() anew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class IsSensorCompatibleToNonEcoDevice : PreValidationBusinessRuleBase
	{
		private IsSensorCompatibleToNonEcoDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
			: base(commandType, domainObjectType, errorMessageStringKey)
		{
			// Failures from this rule are reported under the SensorCompatiblity error code,
			// whichever constructor built it.
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SensorCompatiblity;
		}

		/// <summary>
		/// Rules built through this overload are bound to a command type, so they are judged by the
		/// command-based ValidateRule.
		/// </summary>
		public static IsSensorCompatibleToNonEcoDevice Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		{
			return new IsSensorCompatibleToNonEcoDevice(domainObjectType, commandType, errorMessageStringKey);
		}

		private IsSensorCompatibleToNonEcoDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
			: base(domainObjectType, propertyName, errorMessageStringKey)
		{
			businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SensorCompatiblity;
		}

		/// <summary>
		/// Rules built through this overload are bound to a property name, which the property-based
		/// ValidateRule reads as base.PropertyName.
		/// </summary>
		public static IsSensorCompatibleToNonEcoDevice Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		{
			return new IsSensorCompatibleToNonEcoDevice(domainObjectType, propertyName, errorMessageStringKey);
		}

		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			bool flag = true;
			// For any product type that fails this check, every command passes.
			if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
			{
				return true;
			}
			if (command is AssignItemCommand)
			{
				AssignItemCommand assignItemCommand = (AssignItemCommand)command;
				// An assign command that does not ask for all rules to be pre-validated passes
				// without any look at the target.
				if (!assignItemCommand.PreValidateAllRules)
				{
					return true;
				}
				// Only wired sensors are checked here, and the device is the parent of the
				// DeviceSensorAssociation being assigned; any other kind of child leaves the
				// result true.
				if (target is Sensor && ((Sensor)target).IsWiredSensor())
				{
					Sensor sensor = target as Sensor;
					DeviceSensorAssociation deviceSensorAssociation = assignItemCommand.Child as DeviceSensorAssociation;
					if (deviceSensorAssociation != null)
					{
						DomainDeviceBase domainDeviceBase = deviceSensorAssociation.BelridorParent as DomainDeviceBase;
						flag = CanAssignSensorToDevice(sensor, domainDeviceBase);
					}
				}
				else if (target is Zone)
				{
					// A zone going onto a zone control is checked against the device that owns
					// that control.
					if (assignItemCommand.Child is ZoneControlUI)
					{
						ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemCommand.Child;
						Zone zone = (Zone)target;
						DomainDeviceBase domainDeviceBase2 = (DomainDeviceBase)zoneControlUI.BelridorParent;
						if (domainDeviceBase2 != null)
						{
							flag = IsZoneCompatible(zone, zoneControlUI, domainDeviceBase2);
						}
					}
				}
				else if (target is Fixture)
				{
					SwitchLegFixtureAssignment switchLegFixtureAssignment = assignItemCommand.Child as SwitchLegFixtureAssignment;
					Fixture fixture = target as Fixture;
					// A child that is not a switch-leg fixture assignment passes.
					flag = switchLegFixtureAssignment == null || CheckFixtureAssignmentOnFixtureCompatibility(fixture, switchLegFixtureAssignment);
				}
			}
			else if (command is AssignSensorCommand)
			{
				AssignSensorCommand assignSensorCommand = (AssignSensorCommand)command;
				// Only ControlStationDevice targets are checked; any other target leaves the
				// result true.
				DomainDeviceBase domainDeviceBase3 = target as ControlStationDevice;
				if (domainDeviceBase3 != null)
				{
					flag = CheckIfCanAssingSensorToDevice(assignSensorCommand.SensorBase, domainDeviceBase3);
				}
			}
			else if (command is ReconnectSensorCommand)
			{
				ReconnectSensorCommand reconnectSensorCommand = (ReconnectSensorCommand)command;
				// A reconnect can swap sensors: the moved sensor goes to the target owner, and the
				// first sensor already on the target connection, if any, goes back to the source
				// owner, so both directions are checked.
				flag = IsReconnectionValid(reconnectSensorCommand.SensorToReconnect, reconnectSensorCommand.TargetConnection.GetAssignedSensors().FirstOrDefault(), (DomainDeviceBase)reconnectSensorCommand.SourceConnection.ConnectionOwner, (DomainDeviceBase)reconnectSensorCommand.TargetConnection.ConnectionOwner);
			}
			else if (command is ReconnectDeviceSensorAssociationCommand)
			{
				ReconnectDeviceSensorAssociationCommand reconnectDeviceSensorAssociationCommand = (ReconnectDeviceSensorAssociationCommand)command;
				flag = IsReconnectionValid(reconnectDeviceSensorAssociationCommand.SensorToReconnect, reconnectDeviceSensorAssociationCommand.TargetConnection.AssociatedSensor, (DomainDeviceBase)reconnectDeviceSensorAssociationCommand.SourceConnection.ConnectionOwner, (DomainDeviceBase)reconnectDeviceSensorAssociationCommand.TargetConnection.ConnectionOwner);
			}
			else if (command is UpdateLoadInterfaceForDeviceCommand)
			{
				UpdateLoadInterfaceForDeviceCommand updateLoadInterfaceCommand = (UpdateLoadInterfaceForDeviceCommand)command;
				// On a control station without ELCDs, changing an output's load interface is
				// refused when the zone on that output is smart-load and not deleted, the device
				// has any sensor assigned on any connection, and that zone's first switch leg is
				// in an emergency mode.
				if (target is ControlStationDevice && !Project.Fetch().AreELCDsAvailable)
				{
					ZoneControlUI zoneControlUI2 = ((ControlStationDevice)target).ObservableZoneControlUIs.FirstOrDefault((ZoneControlUI zcui) => zcui.AssociatedSwitchLegController != null && zcui.AssociatedSwitchLegController.OutputNumber == updateLoadInterfaceCommand.OutputNumber);
					if (zoneControlUI2 != null && zoneControlUI2.AssignedZone != null && !zoneControlUI2.AssignedZone.IsDeleted && zoneControlUI2.AssignedZone.IsSmartLoadZone() && ((ControlStationDevice)target).GetSensorConnections().Any((SensorConnection p) => p.GetAssignedSensors().Any()) && zoneControlUI2.AssignedZone.GetAssignedSwitchLegs().First().EmergencyModeType.IsEmergencyModeType())
					{
						flag = false;
					}
				}
			}
			else if (command is UpdateAssignedFixtureCommand)
			{
				UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
				Zone zone2 = (Zone)target;
				// A fixture group fails if any of its fixtures, at its own load type, fails
				// against the switch legs it is already assigned to.
				if (updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup)
				{
					if (((FixtureGroup)updateAssignedFixtureCommand.NewFixtureObject).GetAssignedFixtures().Any((Fixture fixture) => !ValidateFixture(fixture, fixture.LoadType)))
					{
						return false;
					}
				}
				else if (updateAssignedFixtureCommand.NewFixtureObject is Fixture)
				{
					Fixture fixture2 = (Fixture)updateAssignedFixtureCommand.NewFixtureObject;
					// A single fixture is checked only when it is not smart-load and the whole
					// zone is being replaced, and that result is returned at once.
					if (!fixture2.IsSmartLoadFixture && updateAssignedFixtureCommand.IsCompleteZoneSelectedForReplacement)
					{
						return ValidateAssigningFixtureOnZone(zone2, fixture2);
					}
				}
			}
			else if (command is UpdateMultiZoneFixtureAssignmentCommand)
			{
				UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand = command as UpdateMultiZoneFixtureAssignmentCommand;
				if (updateMultiZoneFixtureAssignmentCommand.NewFixtureObject is FixtureGroup)
				{
					if (((FixtureGroup)updateMultiZoneFixtureAssignmentCommand.NewFixtureObject).GetAssignedFixtures().Any((Fixture fixture) => !fixture.IsSmartLoadFixture))
					{
						// Every switch leg across all zones in the mapping is checked against the
						// load type the command would give it; a leg with no new load type is
						// skipped.
						foreach (SwitchLeg switchLeg2 in updateMultiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping.SelectMany((IGrouping<Zone, SwitchLeg> map) => map))
						{
							LoadType? newLoadType = updateMultiZoneFixtureAssignmentCommand.GetNewLoadType(switchLeg2);
							if (newLoadType.HasValue && !CheckLoadTypeChangeCompatible(switchLeg2, newLoadType.Value))
							{
								return false;
							}
						}
					}
				}
				else if (updateMultiZoneFixtureAssignmentCommand.NewFixtureObject is Fixture && !((Fixture)updateMultiZoneFixtureAssignmentCommand.NewFixtureObject).IsSmartLoadFixture)
				{
					foreach (SwitchLeg switchLeg3 in updateMultiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping.SelectMany((IGrouping<Zone, SwitchLeg> map) => map))
					{
						LoadType? newLoadType2 = updateMultiZoneFixtureAssignmentCommand.GetNewLoadType(switchLeg3);
						if (newLoadType2.HasValue && !CheckLoadTypeChangeCompatible(switchLeg3, newLoadType2.Value))
						{
							return false;
						}
					}
				}
			}
			else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
			{
				WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
				foreach (Fixture fixture3 in ((FixtureGroup)target).GetAssignedFixtures())
				{
					// Each fixture is checked at the load type the new data gives for its
					// white-tune fixture type, and the loop stops at the first failure.
					if (!ValidateFixture(fixture3, whiteTuningFixtureGroupData[fixture3.GetWhiteTuneFixtureType()].LoadType))
					{
						flag = false;
						break;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Example: sensor A moves from device X to device Y, where sensor B sits; A is checked
		/// against Y, then B against X. If the target owner is null, the move passes unchecked.
		/// </summary>
		private bool IsReconnectionValid(SensorBase firstSensor, SensorBase sencondSensor, DomainDeviceBase firstDevice, DomainDeviceBase secondDevice)
		{
			bool flag = true;
			if (secondDevice != null)
			{
				flag = CheckIfCanAssingSensorToDevice(firstSensor, secondDevice);
				if (flag && sencondSensor != null)
				{
					flag = CheckIfCanAssingSensorToDevice(sencondSensor, firstDevice);
				}
			}
			return flag;
		}

		private bool CheckIfCanAssingSensorToDevice(SensorBase sensorBase, DomainDeviceBase domainDevice)
		{
			bool result = true;
			// Object types other than the three listed pass.
			switch (sensorBase.ObjectType)
			{
			case ObjectType.Sensor:
			case ObjectType.DaylightingSensor:
				result = CanAssignSensorToDevice((Sensor)sensorBase, domainDevice);
				break;
			case ObjectType.SensorGroup:
				// A sensor group fails as soon as one of its child sensors fails.
				foreach (Sensor item in ((SensorGroup)sensorBase).GetChildSensors())
				{
					result = CanAssignSensorToDevice(item, domainDevice);
					if (!result)
					{
						break;
					}
				}
				break;
			}
			return result;
		}

		private bool CanAssignSensorToDevice(Sensor sensor, DomainDeviceBase domainDevice)
		{
			bool result = true;
			// Only occupancy or vacancy sensors that are not of the Wall type are checked; null
			// and all other sensors pass.
			if (sensor != null && sensor.SensorInfo.SensorTypes != SensorTypes.Wall && sensor.SensorInfo.SensorTypes.IsOccVacSensor())
			{
				// These are the non-smart-load switch legs assigned locally to the device, the
				// ones that can carry emergency loads in this check.
				List<SwitchLeg> list = (from p in domainDevice.GetLocallyAssignedSwitchLegs().ToList()
					where !p.AssociatedZone.IsSmartLoadZone()
					select p).ToList();
				ControlStationDevice controlStationDevice = domainDevice as ControlStationDevice;
				// An MRF device that already has a Wall sensor throws instead of returning false,
				// so the caller gets the localized wall-station-mixing message inside the
				// exception.
				if (controlStationDevice != null && controlStationDevice.DeviceFamilyType == DeviceFamily.MRF && controlStationDevice.GetAssignedSensors(SensorTypes.Wall).Any())
				{
					string @string = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ERR_MIXING_OF_WALLSTATION_WITH_OTHER_SENSOR_IN_MYROOM, I18NManager.CurrentUICulture);
					throw new PreValidationException(I18NStringKey.BUSINESDOMAIN_ERROR_MSG_UNABLETOSETVALUE, BusinessRulesErrorCodeEnum.SensorCompatiblity, new object[] { @string });
				}
				if (!Project.Fetch().AreELCDsAvailable)
				{
					// Without ELCDs, assignment passes if the device can mix; otherwise only if it
					// is not an emergency controller and none of its non-smart switch legs is in
					// an emergency mode.
					result = (IsDeviceCanBeMixedWithWiredSensorForEmergencyLoad(controlStationDevice) || (!controlStationDevice.IsEmergencyController && list.All((SwitchLeg p) => !p.EmergencyModeType.IsEmergencyModeType())));
				}
			}
			return result;
		}

		/// <summary>
		/// A device can mix when it is not MRF and is neither kind of power pack; a null device,
		/// such as a device that is not a ControlStationDevice, counts as able to mix.
		/// </summary>
		private bool IsDeviceCanBeMixedWithWiredSensorForEmergencyLoad(ControlStationDevice controlStationDevice)
		{
			if (controlStationDevice != null)
			{
				return controlStationDevice.DeviceFamilyType != DeviceFamily.MRF && !controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsPowerPack && !controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsPowerPackWithManualSwitch;
			}
			return true;
		}

		private bool IsZoneCompatible(Zone zone, ZoneControlUI zoneControlUI, DomainDeviceBase device)
		{
			if (Project.Fetch().AreELCDsAvailable)
			{
				return true;
			}
			bool result = true;
			// The check applies only to a local zone on a triac controller that has exactly one
			// switch leg, whose first fixture is not smart-load, and whose first emergency mode is
			// an emergency one. During a paste, it applies only to zones that are not smart-load.
			// The assignment then fails if the device holds any sensor other than a temperature
			// sensor.
			if (zoneControlUI != null && !zoneControlUI.IsRemoteZone && zoneControlUI.AssociatedSwitchLegController != null && zoneControlUI.AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && zone.GetAssignedSwitchLegs().Count() == 1 && !zone.GetAssignedSwitchLegs().First().GetFixtureAssignments()[0].AssignedFixture.IsSmartLoadFixture && zone.EmergencyModeType[0].IsEmergencyModeType() && (!ClipboardContext.Instance.IsPasteInProgress || !zone.IsSmartLoadZone()))
			{
				result = !device.GetSensorConnections().Any((SensorConnection p) => p.GetAssignedSensors().Any((Sensor sensor) => sensor.SensorInfo.SensorTypes != SensorTypes.Temperature));
			}
			return result;
		}

		/// <summary>
		/// For a smart-load leg whose zone's first zone control is local, that control's controller
		/// is used; otherwise the controller the leg is assigned to is used.
		/// </summary>
		private static SwitchLegController GetSwitchLegController(SwitchLeg parentSwitchLeg)
		{
			if (parentSwitchLeg.IsSmartLoad && parentSwitchLeg.AssociatedZone != null && parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0 && !parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].IsRemoteZone)
			{
				return parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].AssociatedSwitchLegController;
			}
			return parentSwitchLeg.SwitchLegControllerAssignedTo;
		}

		protected override bool ValidateRule(IDomainObject target, object propertyValue)
		{
			bool flag = true;
			if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
			{
				if (!Project.Fetch().AreELCDsAvailable)
				{
					if (target is SwitchLeg)
					{
						SwitchLeg switchLeg = (SwitchLeg)target;
						// The value is read as the new EmergencyModeType, and only a change into
						// an emergency mode is checked.
						if (((EmergencyModeType)propertyValue).IsEmergencyModeType())
						{
							flag = CheckIfSwitchlegCanBeEmergency(switchLeg);
						}
					}
					else if (target is Fixture)
					{
						Fixture fixture = target as Fixture;
						LoadType loadType = LoadType.None;
						// LoadType supplies the value directly, while FixtureLoadType and Options
						// both derive it from the new FixtureDimension; any other property keeps
						// LoadType.None.
						switch (base.PropertyName)
						{
						case "LoadType":
							loadType = (LoadType)propertyValue;
							break;
						case "FixtureLoadType":
							loadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
							break;
						case "Options":
							loadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
							break;
						}
						if (loadType != 0)
						{
							flag = ValidateFixture(fixture, loadType);
						}
						// When an LSI fixture gains the LSIEmergency option, each distinct parent
						// switch leg of its assignments must be allowed to become emergency.
						if (target is LSIFixture && base.PropertyName == "OptionTypes" && ((LSIOptionType)propertyValue & LSIOptionType.LSIEmergency) == LSIOptionType.LSIEmergency && fixture.GetAllFixtureAssignments().GroupBy((FixtureAssignment fa) => fa.BelridorParent).Any((IGrouping<DomainObjectBase, FixtureAssignment> grp) => grp.Key is SwitchLeg && !CheckIfSwitchlegCanBeEmergency((SwitchLeg)grp.Key)))
						{
							flag = false;
						}
					}
					else if (target is FixtureAssignment)
					{
						FixtureAssignment fixtureAssignment = target as FixtureAssignment;
						Fixture fixture2 = propertyValue as Fixture;
						flag = CheckFixtureAssignmentOnFixtureCompatibility(fixture2, fixtureAssignment);
					}
					else if (target is Zone)
					{
						_ = (Zone)target;
						if (propertyValue is Fixture)
						{
							Fixture fixtureToBeAssigned = propertyValue as Fixture;
							flag = ValidateAssigningFixtureOnZone((Zone)target, fixtureToBeAssigned);
						}
						else if (propertyValue is LoadType)
						{
							LoadType loadType2 = (LoadType)propertyValue;
							// A zone load-type change is checked only when the zone has one switch
							// leg, or when going from smart to non-smart would delete its legs; in
							// both cases the first leg is checked.
							if (((Zone)target).GetAssignedSwitchLegs().Count() == 1 || ((Zone)target).ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(((Zone)target).GetAssignedSwitchLegs(), loadType2))
							{
								flag = CheckLoadTypeChangeCompatible(((Zone)target).GetAssignedSwitchLegs().First(), loadType2);
							}
						}
					}
					else if (target is ControlStationDevice)
					{
						// For a device, the property value is the new emergency flag.
						flag = CheckEmergencyModeChangeCompatible((ControlStationDevice)target, (bool)propertyValue);
					}
				}
				// The project check runs even when ELCDs are available, because it judges turning
				// the preference off. It fails if any device that cannot mix has an occupancy or
				// vacancy sensor and is an emergency controller or has a non-smart emergency leg.
				// A null value passes.
				if (target is Project)
				{
					Project project = (Project)target;
					if (base.PropertyName == "AreELCDsAllowedInProjectPreference" && ((bool?)propertyValue).HasValue && !((bool?)propertyValue).Value)
					{
						return !project.GetRootArea().GetAllDevices().OfType<ControlStationDevice>()
							.Any((ControlStationDevice d) => !IsDeviceCanBeMixedWithWiredSensorForEmergencyLoad(d) && d.ChildSensorConnections.Any((SensorConnection sc) => sc.ObservableAssignedSensors.Any((Sensor s) => s.IsOccVacSensor)) && (d.IsEmergencyController || d.GetLocallyAssignedSwitchLegs().Any((SwitchLeg swl) => !swl.IsSmartLoad && swl.EmergencyModeType.IsEmergencyModeType())));
					}
				}
			}
			return flag;
		}

		private bool CheckIfSwitchlegCanBeEmergency(SwitchLeg switchLeg)
		{
			if (switchLeg.IsAssignedToSwitchLegController)
			{
				DomainDeviceBase controlStationDevice = (DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent;
				// Only the first sensor on each connection that has sensors decides whether the
				// device counts as sensed.
				if (!IsDeviceCanBeMixedWithWiredSensorForEmergencyLoad(controlStationDevice as ControlStationDevice) && controlStationDevice.GetSensorConnections().Where((SensorConnection p) => p.ObservableAssignedSensors.Count > 0).Any((SensorConnection p) => p.ObservableAssignedSensors[0].IsOccVacSensor))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The load type is tried against every switch leg the fixture is assigned to, stopping at
		/// the first failure; a fixture with no switch-leg assignments passes.
		/// </summary>
		private static bool ValidateFixture(Fixture fixture, LoadType loadTypeToSet)
		{
			bool flag = true;
			foreach (SwitchLegFixtureAssignment item in fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
			{
				flag = CheckLoadTypeChangeCompatible(item.BelridorParent as SwitchLeg, loadTypeToSet);
				if (!flag)
				{
					break;
				}
			}
			return flag;
		}

		private bool ValidateAssigningFixtureOnZone(Zone zone, Fixture fixtureToBeAssigned)
		{
			bool result = true;
			// This uses the same gate as a zone load-type change: a non-smart fixture, and a
			// single leg or legs that would be deleted; null or smart-load fixtures pass.
			if (fixtureToBeAssigned != null && !fixtureToBeAssigned.IsSmartLoadFixture && (zone.GetAssignedSwitchLegs().Count() == 1 || zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(zone.GetAssignedSwitchLegs(), fixtureToBeAssigned)))
			{
				result = CheckLoadTypeChangeCompatible(zone.GetAssignedSwitchLegs().First(), fixtureToBeAssigned.LoadType);
			}
			return result;
		}

		private bool CheckFixtureAssignmentOnFixtureCompatibility(Fixture fixture, FixtureAssignment fixtureAssignment)
		{
			bool result = true;
			SwitchLeg switchLeg = fixtureAssignment.BelridorParent as SwitchLeg;
			// Only a smart-load leg that is alone in its zone, or has no zone, is checked, since a
			// non-smart fixture would turn that leg non-smart.
			if (switchLeg.IsSmartLoad && (switchLeg.AssociatedZone == null || switchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() == 1) && fixture != null && !fixture.IsSmartLoadFixture)
			{
				result = CheckLoadTypeChangeCompatible(switchLeg, fixture.LoadType);
			}
			return result;
		}

		private static bool CheckLoadTypeChangeCompatible(SwitchLeg parentSwitchLeg, LoadType loadTypeToSet)
		{
			if (Project.Fetch().AreELCDsAvailable)
			{
				return true;
			}
			bool result = true;
			SwitchLegController switchLegController = GetSwitchLegController(parentSwitchLeg);
			// Example: an MRF device on a triac controller with a wired sensor, an emergency leg,
			// and a non-smart load type being set gives false; a smart target type or a non-triac
			// controller passes.
			if (switchLegController != null && switchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && !loadTypeToSet.IsSmartLoadType())
			{
				DomainDeviceBase domainDeviceBase = (DomainDeviceBase)switchLegController.BelridorParent;
				bool flag = domainDeviceBase.ChildSensorConnections.Any((SensorConnection sensorConnection) => sensorConnection.ObservableAssignedSensors.Any((Sensor sensor) => sensor.IsWiredSensor()));
				if (domainDeviceBase.DeviceFamilyType == DeviceFamily.MRF && flag && parentSwitchLeg.EmergencyModeType.IsEmergencyModeType())
				{
					result = false;
				}
			}
			return result;
		}

		private bool CheckEmergencyModeChangeCompatible(ControlStationDevice device, bool isEmergency)
		{
			// A device that cannot mix and holds a wired occupancy or vacancy sensor may only turn
			// its emergency flag off; turning it on is refused.
			if (!Project.Fetch().AreELCDsAvailable && !IsDeviceCanBeMixedWithWiredSensorForEmergencyLoad(device) && device.ChildSensorConnections.Any((SensorConnection sc) => sc.ObservableAssignedSensors.Any((Sensor sensor) => sensor.IsWiredSensor() && sensor.SensorInfo.SensorTypes.IsOccVacSensor())))
			{
				return !isEmergency;
			}
			return true;
		}
	}
}
