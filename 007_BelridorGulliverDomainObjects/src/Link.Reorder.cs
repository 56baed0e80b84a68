/*
 * Keeps the order of devices on a link consistent with their power grouping when a device is
 * dragged to a new place. A drag enters ReOrderDevicesOnLinkInternal, which either inserts a
 * device that is new to the link or moves one already on it. It does so by shifting the
 * OrderOnCommunicationLink values of the other devices, and it may change the moved device's power
 * supply output. A device that heads a power group, or a keypad sensor, is moved together with its
 * whole group as one block, using the min/max range helpers and MoveDevices. Every path except the
 * TTap one then re-sorts devicesOnLink, renumbers the power assignment groups and refreshes
 * cross-floor notes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Summary description for Link.
	/// </summary>
	public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
	{
		#region Methods

		#region Ordering functions

		#region Re-Ordering
		/// <summary> Internally re-order devices on a link.</summary>
		/// <param name="deviceToMove"> device which has to be moved</param>
		/// <param name="deviceAtTargetLocation"> Device at target location</param>
		/// <param name="powerSupplyAssignedToTargetDevice"> PowerSupply on the dragged target device where the powerSupplyDevice is to be later assigned</param>
		internal void ReOrderDevicesOnLinkInternal(ILinkAssignable deviceToMove, ILinkAssignable deviceAtTargetLocation, PowerSupplyOutput powerSupplyAssignedToTargetDevice)
		{
			// Captured before any order number changes, so the siblings found for the device's old
			// position are refreshed together with those found after the move.
			List<GraphicalDomainObjectBase> affectedSiblings = GetAffectedSiblingGraphicalObjects(deviceToMove as ProjectDomainObjectBase).ToList();

			// On a link that requires a TTap the device is only assigned. No order numbers shift,
			// and the sort, group renumbering and note refresh further down are all skipped.
			if (RequiresTTapLink)
			{
				//We want to allow reordering of link TAP so we just return from here
				AssignToLinkIfNotAlreadyAssigned(deviceToMove);
				return;
			}

			// A device not yet on this link is inserted at the target's position; a device already
			// on it takes the reorder path.
			if (!devicesOnLink.Contains(deviceToMove))
			{
				try
				{
					// Held false for the whole insertion and restored in the finally block, so it
					// is back to true even if an assignment step throws.
					allowRecalculatePowerAssignment = false;
					AssignToLinkIfNotAlreadyAssigned(deviceToMove);

					// The target's order is read before the shift. Every device at or after it
					// then moves up by one and the moved device takes the freed slot; for example,
					// with the target at 3, devices 3, 4, 5 become 4, 5, 6 and the moved device
					// gets 3. ToList forces the lazy Select, so the assignments actually run.
					int orderNumber = deviceAtTargetLocation.OrderOnCommunicationLink;
					(devicesOnLink.Where(device => device.OrderOnCommunicationLink >= deviceAtTargetLocation.OrderOnCommunicationLink).Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + 1); })).ToList();

					deviceToMove.OrderOnCommunicationLink = orderNumber;
					AssignAdjacentUnpoweredGroupToPowerSupply(deviceToMove);
				}
				finally
				{
					allowRecalculatePowerAssignment = true;
				}
			}
			else
			{
				bool recalculatePowerAssignmentRequired = false;

				// The device is moved as a whole power group when it has power supply outputs on
				// this link, when it is a plug-in unit powered by its own plug-in output and no
				// target output is given, or when it is a keypad sensor.
				if (deviceToMove is DomainDeviceBase &&
					(
						((deviceToMove as DomainDeviceBase).GetChildPowerSupplyOutput(this).Count > 0) ||
						((deviceToMove as DomainDeviceBase).DeviceClassType == DeviceClassTypes.DeviceSpecificPluginUnit && (deviceToMove as DomainDeviceBase).PowerSupplyOutputAssignedTo != null && (deviceToMove as DomainDeviceBase).PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput
						&& powerSupplyAssignedToTargetDevice == null) ||
						((deviceToMove as DomainDeviceBase).DeviceClassType == DeviceClassTypes.KeypadSensor)
					))
					recalculatePowerAssignmentRequired = true;

				int sourceOrderNumber = deviceToMove.OrderOnCommunicationLink;
				// Zero stands for "before the first device" when there is no target; the branches
				// below then place the device or its group at the start of the link.
				int targetOrderNumber = 0;

				if (deviceAtTargetLocation != null)
					targetOrderNumber = deviceAtTargetLocation.OrderOnCommunicationLink;

				if (recalculatePowerAssignmentRequired)
				{
					//Re-Arrange of devices which are part of powered/unpowered group
					int minOrderNumberInGroupBeingMoved = deviceToMove.OrderOnCommunicationLink;
					// Both bounds start at the moved device's own order, so if the target is not a
					// DomainDeviceBase the block being moved is that single position.
					int maxOrderNumberInGroupBeingMoved = deviceToMove.OrderOnCommunicationLink;

					int minOrderNumberInTargetGroup = 0;
					// Left at 0 when the target is null or not a DomainDeviceBase, which makes
					// MoveDevices place the block at the start of the link.
					int maxOrderNumberInTargetGroup = 0;

					if (deviceAtTargetLocation is DomainDeviceBase device)
					{
						GetMinMaxOrderNumberInPowerAssignmentGroup(deviceToMove as DomainDeviceBase, ref minOrderNumberInGroupBeingMoved, ref maxOrderNumberInGroupBeingMoved);

						// When the target has power supply outputs on this link or is a keypad
						// sensor, the block lands after the last member of the target's group.
						// Otherwise the end comes from the group of the given target output's
						// device, or from the run of unpowered devices that starts at the target.
						if ((deviceAtTargetLocation as DomainDeviceBase).GetChildPowerSupplyOutput(this).Count > 0 || ((device.DeviceClassType == DeviceClassTypes.DeviceSpecificPluginUnit) && (device.PowerSupplyOutputAssignedTo != null) && (device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput) && powerSupplyAssignedToTargetDevice == null) || (device.DeviceClassType == DeviceClassTypes.KeypadSensor))
							GetMinMaxOrderNumberInPowerAssignmentGroup(device, ref minOrderNumberInTargetGroup, ref maxOrderNumberInTargetGroup);
						else if (deviceAtTargetLocation != null)
						{
							//Get device from the target index position
							if (powerSupplyAssignedToTargetDevice != null)
								GetMinMaxOrderNumberInPowerAssignmentGroup((DomainDeviceBase)powerSupplyAssignedToTargetDevice.BelridorParent, ref minOrderNumberInTargetGroup, ref maxOrderNumberInTargetGroup);
							else
							{
								// Starting at the target and going up in order, this takes devices
								// while they share the target's project, have no output assigned
								// and are not supplies; the last one taken ends the run. If the
								// target itself fails this test, the run is empty.
								ILinkAssignable lastDeviceInTargetGroup = this.devicesOnLink.Where(device => device.OrderOnCommunicationLink >= deviceAtTargetLocation.OrderOnCommunicationLink).OrderBy(device => device.OrderOnCommunicationLink).ToList()
									.TakeWhile(device => device.GetAncestorObject(ObjectType.Project).Id == deviceAtTargetLocation.GetAncestorObject(ObjectType.Project).Id && device.PowerSupplyOutputAssignedTo == null && !IsPowerSupplyDevice(device))
									.OrderBy(device => device.OrderOnCommunicationLink)
									.LastOrDefault();
								// With an empty run the end stays 0 and the block moves to the
								// start of the link.
								if (lastDeviceInTargetGroup != null)
									maxOrderNumberInTargetGroup = lastDeviceInTargetGroup.OrderOnCommunicationLink;
							}
						}
					}

					//Re-Arrange the devices on the link
					MoveDevices(minOrderNumberInGroupBeingMoved, maxOrderNumberInGroupBeingMoved, maxOrderNumberInTargetGroup);
				}
				else
				{
					// Stays false only when a target output is given, the device is not already on
					// it, and that output lacks remaining power for the device. In that case the
					// device keeps both its supply and its order.
					bool bPowerSupplyAssignmentRequired = false;

					//Setting the power supply before moving the device
					//Conditions :
					//If target power supply is available and has remaining power for the device
					//or if the device is already assigned to the target power supply
					//or neither the device nor the target has a power supply
					//or the device is assigned but the target power supply is NULL
					if ((powerSupplyAssignedToTargetDevice != null && powerSupplyAssignedToTargetDevice.IsRemainingPowerAvailableForDevice(deviceToMove))
						|| (deviceToMove.PowerSupplyOutputAssignedTo != null
						&& powerSupplyAssignedToTargetDevice == deviceToMove.PowerSupplyOutputAssignedTo)
						|| (deviceToMove.PowerSupplyOutputAssignedTo == null
						&& powerSupplyAssignedToTargetDevice == null)
						|| (deviceToMove.PowerSupplyOutputAssignedTo != null
						&& powerSupplyAssignedToTargetDevice == null)
						|| recalculatePowerAssignmentRequired)
					{
						bPowerSupplyAssignmentRequired = true;
					}

					// Runs only when the device currently has a supply and the move goes ahead;
					// the old assignment is released before any new one is made below.
					if (deviceToMove is DomainDeviceBase && (deviceToMove as DomainDeviceBase).PowerSupplyOutputAssignedTo != null && bPowerSupplyAssignmentRequired)
					{
						//We need to remove the power supply which is assigned to the device
						//If the type of device is plug-in device the power supply is not unassigned, Instead device is to be deleted
						if ((deviceToMove as DomainDeviceBase).DeviceClassType == DeviceClassTypes.DeviceSpecificPluginUnit
							&& (deviceToMove as DomainDeviceBase).PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput)
							(deviceToMove as DomainDeviceBase).DeletePluginPowerSupplyFromDevice();
						else
							(deviceToMove as DomainDeviceBase).PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(deviceToMove as DomainDeviceBase);
					}

					//If power supply is available
					//AND power supply has more that 1 power output
					//AND recalculate power assignment is NOT required
					//AND the target power output is not the last one
					//OR the device is compatible with the target power supply
					if (
						((powerSupplyAssignedToTargetDevice != null && ((DomainDeviceBase)powerSupplyAssignedToTargetDevice.BelridorParent).GetChildPowerSupplyOutput(this).Count > 1 && !recalculatePowerAssignmentRequired
						&& (((DomainDeviceBase)powerSupplyAssignedToTargetDevice.BelridorParent).GetChildPowerSupplyOutput(this)).Last() != powerSupplyAssignedToTargetDevice
						)
						|| (powerSupplyAssignedToTargetDevice != null && !recalculatePowerAssignmentRequired && deviceToMove.IsDeviceCompatibleWithPowerSupply((DomainDeviceBase)powerSupplyAssignedToTargetDevice.BelridorParent)))
						&& bPowerSupplyAssignmentRequired)
						powerSupplyAssignedToTargetDevice.AssignPowerDrawnDevice(deviceToMove);

					// Devices between the old and new place shift one step toward the old place,
					// and the moved device lands just after the target. Moving right with source 2
					// and target 5, devices 3, 4, 5 become 2, 3, 4 and the device gets 5. Moving
					// left with source 6 and target 2, devices 3, 4, 5 become 4, 5, 6 and the
					// device gets 3. Equal orders change nothing.
					if (bPowerSupplyAssignmentRequired)
					{
						////Re-Arrange the Power Assigned Devices
						if (sourceOrderNumber < targetOrderNumber)
						{
							(devicesOnLink.Where(device => device.OrderOnCommunicationLink > sourceOrderNumber && device.OrderOnCommunicationLink <= targetOrderNumber).Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink - 1); })).ToList();

							// Reads the target's order after it was shifted down by one, so the
							// device lands directly behind it.
							deviceToMove.OrderOnCommunicationLink = (deviceAtTargetLocation.OrderOnCommunicationLink + 1);
						}
						else if (sourceOrderNumber > targetOrderNumber)
						{
							if (deviceAtTargetLocation != null)
							{
								(devicesOnLink.Where(device => device.OrderOnCommunicationLink < sourceOrderNumber && device.OrderOnCommunicationLink > targetOrderNumber).Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + 1); })).ToList();

								deviceToMove.OrderOnCommunicationLink = (deviceAtTargetLocation.OrderOnCommunicationLink + 1);
							}
							else
							{
								(devicesOnLink.Where(device => device.OrderOnCommunicationLink < sourceOrderNumber && device.OrderOnCommunicationLink > 0).Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + 1); })).ToList();

								// With no target, every device before the old place shifts up by
								// one and the device takes order 1.
								deviceToMove.OrderOnCommunicationLink = 1;
							}
						}
					}
				}
			}

			//Since re-arrange has lot of complicated logic, it is implemented by re-sorting all the ILinkAssignable Devices. Thus sorting devicesOnLink
			devicesOnLink = devicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();

			// Must run after the sort, because group numbering compares each device with the one
			// before it in list order.
			RecalculatePowerAssignmentGroupNumber();

			affectedSiblings.AddRange(GetAffectedSiblingGraphicalObjects(deviceToMove as ProjectDomainObjectBase));

			DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedSiblings);
		}

		/// <summary> Assign Link if not already assigned</summary>
		/// <param name="deviceToMove"> device which has to be moved</param>
		private void AssignToLinkIfNotAlreadyAssigned(ILinkAssignable deviceToMove)
		{
			// A device reached through a link node that belongs to another link is handled by
			// assigning that node to this link, and nothing else is done.
			if (deviceToMove.LinkNodeToCommunicationsMasterDevice != null
							&& deviceToMove.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != this)
			{
				AssignLinkNode(deviceToMove.LinkNodeToCommunicationsMasterDevice);
				return;
			}

			// Only a device not yet listed on this link is passed on to AssignPowerSupplyDevice.
			if (!devicesOnLink.Contains(deviceToMove))
				AssignPowerSupplyDevice(deviceToMove);
		}

		/// <summary> Move devices before recalculate.</summary>
		/// <param name="minOrderNumberInGroupBeingMoved"> min order number in group being moved</param>
		/// <param name="maxOrderNumberInGroupBeingMoved"> max order number in group being moved</param>
		/// <param name="maxOrderNumberInTargetGroup"> max order number in target group</param>
		private void MoveDevices(int minOrderNumberInGroupBeingMoved, int maxOrderNumberInGroupBeingMoved, int maxOrderNumberInTargetGroup)
		{
			// No move happens when the target group ends at either end of the block being moved,
			// or, per the next check, strictly inside it.
			if (maxOrderNumberInTargetGroup == minOrderNumberInGroupBeingMoved || maxOrderNumberInTargetGroup == maxOrderNumberInGroupBeingMoved)
				return;

			if (maxOrderNumberInTargetGroup > minOrderNumberInGroupBeingMoved && maxOrderNumberInTargetGroup < maxOrderNumberInGroupBeingMoved)
				return;

			// Other devices shift by the size of the block; for example, a block at 2..3 gives 2
			// places.
			int NoOfPlacesMovementForOtherDevices = maxOrderNumberInGroupBeingMoved - minOrderNumberInGroupBeingMoved + 1;
			// Captured before any renumbering, because shifted neighbours take order numbers
			// inside the block's old range and would otherwise be picked up.
			List<ILinkAssignable> devicesInGroupBeingMoved = this.devicesOnLink.Where(device => device.OrderOnCommunicationLink >= minOrderNumberInGroupBeingMoved && device.OrderOnCommunicationLink <= maxOrderNumberInGroupBeingMoved).ToList();

			// Moving right, a block at 2..3 with target end 6 works like this: devices 4, 5, 6
			// drop by 2 to 2, 3, 4, and the block rises by 6 − 3 to 5, 6. Moving left, a block at
			// 5..6 with target end 2 works like this: devices 3, 4 rise by 2 to 5, 6, and the
			// block shifts by 2 + 1 − 5 to 3, 4. With target end 0 the block starts at 1.
			if (minOrderNumberInGroupBeingMoved < maxOrderNumberInTargetGroup)
			{
				(this.devicesOnLink.Where(device => device.OrderOnCommunicationLink > maxOrderNumberInGroupBeingMoved && device.OrderOnCommunicationLink <= maxOrderNumberInTargetGroup).ToList().Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + (-NoOfPlacesMovementForOtherDevices)); })).ToList();
				(devicesInGroupBeingMoved.Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + (maxOrderNumberInTargetGroup - maxOrderNumberInGroupBeingMoved)); })).ToList();
			}
			else
			{
				//minOrderNumberInGroupBeingMoved > maxOrderNumberInTargetGroup
				(this.devicesOnLink.Where(device => device.OrderOnCommunicationLink < minOrderNumberInGroupBeingMoved && device.OrderOnCommunicationLink > maxOrderNumberInTargetGroup).ToList().Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + NoOfPlacesMovementForOtherDevices); })).ToList();

				(devicesInGroupBeingMoved.Select(delegate (ILinkAssignable device) { return device.OrderOnCommunicationLink = (device.OrderOnCommunicationLink + ((maxOrderNumberInTargetGroup + 1) - minOrderNumberInGroupBeingMoved)); })).ToList();
			}
		}
		#endregion

		#region Recalculation
		/// <summary>
		/// Recalculates the power assignment
		/// If there is power left on the power supply, then the first power draw unit to its left with no power supply will be assigned to the
		/// power supply
		/// If there is insufficient power for any power draw unit, then the power supply is unassigned.
		/// </summary>
		private void RecalculatePowerAssignment()
		{
			// Both queries are lazy, so each later use re-reads the current order numbers,
			// including any changed by ReArrangeDevicesOnLink during the walks.
			IEnumerable<ILinkAssignable> powerSupplyDevices = this.devicesOnLink.Where(device => device.GetChildPowerSupplyOutput(this).Count > 0);
			// Holds draw devices without outputs of their own whether or not they are powered,
			// which is why the walks check PowerSupplyOutputAssignedTo separately.
			IEnumerable<ILinkAssignable> unPoweredDrawUnitDevices = this.devicesOnLink.Where(device => device.GetChildPowerSupplyOutput(this).Count == 0 && device.PowerDrawFromLink > 0);

			//Unassign the power drawn devices from teh power supplies before we recalculate
			foreach (ILinkAssignable powerSupplyDevice in powerSupplyDevices)
			{
				// Only the last output of each supply is cleared; devices on its other outputs
				// keep their assignment.
				PowerSupplyOutput powerSupplyOutput = powerSupplyDevice.GetChildPowerSupplyOutput(this).Last<PowerSupplyOutput>();
				ReadOnlyCollection<DomainDeviceBase> assignedDevices = powerSupplyOutput.GetAssignedPowerDrawnDevices();

				for (int i = assignedDevices.Count; i > 0; i--)
				{
					// Only devices whose link is this one are released; devices on other links
					// stay assigned.
					if (assignedDevices[i - 1].LinkToCommunicationsMasterDevice == this)
						powerSupplyOutput.UnassignPowerDrawnDevice(assignedDevices[i - 1]);
				}
			}

			int orderNumber = 0;
			// Upper bound for the rightward walk; it is 0 on an empty link.
			int maxOrderNumber = this.devicesOnLink.Any() ? this.devicesOnLink.Max(device => device.OrderOnCommunicationLink) : 0;

			foreach (ILinkAssignable powerSupplyDevice in powerSupplyDevices)
			{
				// The leftward walk runs only for a supply with exactly one output on this link,
				// and it uses that output. For example, a supply at 5 with unpowered draws at 4
				// and 3 and another supply at 2 takes 4 and then 3, if power and compatibility
				// allow, and then stops.
				if (powerSupplyDevice.GetChildPowerSupplyOutput(this).Count == 1)
				{
					orderNumber = powerSupplyDevice.OrderOnCommunicationLink;
					//navigate to the left of the power supply until power units are found that could be assigned to this power supply
					while (orderNumber > 1)
					{
						//There is no unpowered device to the left of the power supply
						if (!unPoweredDrawUnitDevices.Any(device => device.OrderOnCommunicationLink == (orderNumber - 1)))
							break;

						ILinkAssignable powerDrawnDevice = (unPoweredDrawUnitDevices.Where(device => device.OrderOnCommunicationLink == (orderNumber - 1))).First();

						PowerSupplyOutput currPowerSupplyOutput = powerSupplyDevice.GetChildPowerSupplyOutput(this)[0];

						// Stops at the first neighbour that already has a supply, would exceed the
						// remaining power, or is incompatible, so only an unbroken run next to the
						// supply is taken.
						if (powerDrawnDevice.PowerSupplyOutputAssignedTo != null
							|| !currPowerSupplyOutput.IsRemainingPowerAvailableForDevice(powerDrawnDevice)
							|| !powerDrawnDevice.IsDeviceCompatibleWithPowerSupply(powerSupplyDevice))
							break;
						else
						{
							currPowerSupplyOutput.AssignPowerDrawnDevice(powerDrawnDevice);
							ReArrangeDevicesOnLink(powerDrawnDevice, powerSupplyDevice, currPowerSupplyOutput);
						}

						orderNumber--;
					}
				}

				// The rightward walk runs for every supply and starts again from the supply's own
				// order.
				orderNumber = powerSupplyDevice.OrderOnCommunicationLink;
				//navigate to the right of the power supply  until power units are found that could be assigned to this power supply
				while (orderNumber < maxOrderNumber)
				{
					//There is no unpowered device to the right of the power supply
					if (!unPoweredDrawUnitDevices.Any(device => device.OrderOnCommunicationLink == (orderNumber + 1)))
						break;

					ILinkAssignable powerDrawnDevice = (unPoweredDrawUnitDevices.Where(device => device.OrderOnCommunicationLink == (orderNumber + 1))).First();

					// Picks the last output that still has enough power for this device, or null
					// when none does.
					PowerSupplyOutput currPowerSupplyOutput = powerSupplyDevice.GetChildPowerSupplyOutput(this).LastOrDefault(powerSupply => powerSupply.IsRemainingPowerAvailableForDevice(powerDrawnDevice));

					if (currPowerSupplyOutput != null && powerDrawnDevice.PowerSupplyOutputAssignedTo == null && powerDrawnDevice.IsDeviceCompatibleWithPowerSupply(powerSupplyDevice))
					{
						currPowerSupplyOutput.AssignPowerDrawnDevice(powerDrawnDevice);
						ReArrangeDevicesOnLink(powerDrawnDevice, powerSupplyDevice, currPowerSupplyOutput);
						// Steps past the device just assigned.
						orderNumber = orderNumber + 1;
					}
					else
					{
						// A neighbour already powered by this same supply is stepped over, so the
						// walk can continue past it; any other neighbour ends the walk.
						if (powerDrawnDevice.PowerSupplyOutputAssignedTo != null && powerDrawnDevice.PowerSupplyOutputAssignedTo.BelridorParent == powerSupplyDevice)
							orderNumber = orderNumber + 1;
						else
							break;
					}
				}
			}
		}

		/// <summary> Recalculate power assignment after paste.</summary>
		/// <param name="powerSupplyAndPowerDrawnDevicesMap"> dictionary containing powered and unpowered groups</param>
		private void ReAssignPowerAssignmentAfterPaste(Dictionary<DomainDeviceBase, Dictionary<DomainDeviceBase, PowerSupplyOutput>> powerSupplyAndPowerDrawnDevicesMap)
		{
			// The outer key only selects the inner map; each inner entry pairs a draw device with
			// the output it should draw from.
			foreach (DomainDeviceBase powerSupplyDevice in powerSupplyAndPowerDrawnDevicesMap.Keys)
			{
				foreach (DomainDeviceBase unpoweredDevice in powerSupplyAndPowerDrawnDevicesMap[powerSupplyDevice].Keys)
				{
					PowerSupplyOutput powerSupply = powerSupplyAndPowerDrawnDevicesMap[powerSupplyDevice][unpoweredDevice];
					// Entries the output cannot take are skipped and that device is left without
					// this assignment. Assignments happen in dictionary enumeration order, so
					// earlier entries use up an output's power first.
					if (powerSupply.CanAssignPowerDrawnDevice(unpoweredDevice))
						powerSupply.AssignPowerDrawnDevice(unpoweredDevice);
				}
			}
		}

		/// <summary> Recalculate group numbers. </summary>
		private void RecalculatePowerAssignmentGroupNumber()
		{
			// Link types without power assignment keep whatever group numbers they already had.
			if (!this.LinkInfo.LinkType.SupportsPowerAssignment())
				return;

			// Reset all the Power Assignment Group Number
			this.devicesOnLink.OfType<DomainDeviceBase>().Select(delegate (DomainDeviceBase device) { return device.PowerAssignmentGroupNumber = 0; }).ToList();

			// Numbers are handed out from 1 in link order. All devices were reset to 0 beforehand,
			// so 0 marks a device as not yet numbered.
			int groupNumber = 1;

			//reLink: Added ToList bacause(In case of plugin device there may be some chance that PowerAssignmentGroupNumber is modified.
			//no need to iterate over changed item, just need to iterate over the initial snapshot.
			DomainDeviceBase previousDevice = null ;
			// The foreach casts each device to DomainDeviceBase, so every device on a link that
			// supports power assignment must be one. For example, the order U1, U2, S, D (drawing
			// from S), U3 gives the numbers 1, 1, 2, 2, 3.
			foreach (DomainDeviceBase device in this.devicesOnLink.ToList())
			{
				// A supply that was already numbered through one of its draw devices earlier in
				// the list is skipped here.
				if (device.PowerAssignmentGroupNumber == 0)
				{
					if (!this.IsPowerSupplyDevice(device))
					{
						if (device.PowerSupplyOutputAssignedTo == null)
						{
							// An unpowered non-supply joins the previous device's group only if
							// that device is also unpowered, is not a supply, and is in the same
							// project; otherwise it starts a new group.
							if (previousDevice != null && previousDevice.GetAncestorObject(ObjectType.Project).Id == device.GetAncestorObject(ObjectType.Project).Id && previousDevice.PowerSupplyOutputAssignedTo == null && !IsPowerSupplyDevice(previousDevice))
								device.PowerAssignmentGroupNumber = previousDevice.PowerAssignmentGroupNumber;
							else
								device.PowerAssignmentGroupNumber = groupNumber++;
						}
						else
						{
							DomainDeviceBase powerSupplydevice = device.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
							// A draw device met before its supply gives the supply a number first,
							// so both share it; the supply is skipped when it is reached later.
							if (powerSupplydevice.PowerAssignmentGroupNumber == 0)
								powerSupplydevice.PowerAssignmentGroupNumber = groupNumber++;
							device.PowerAssignmentGroupNumber = powerSupplydevice.PowerAssignmentGroupNumber;
						}
					}
					else
						device.PowerAssignmentGroupNumber = groupNumber++;
				}

				// Updated even for skipped devices, so the join test always looks at the immediate
				// predecessor.
				previousDevice = device; 
			}
		}

		/// <summary> Assign Group Number For Power Supply Devices.</summary>
		/// <param name="powerSupplyDevice"> power supply device</param>
		/// <param name="groupNumber"> group number</param>
		private void AssignGroupNumberForPowerSupplyDevice(DomainDeviceBase powerSupplyDevice, int groupNumber)
		{
			// Throws for any device that IsPowerSupplyDevice rejects.
			if (!this.IsPowerSupplyDevice(powerSupplyDevice))
				throw new BelridorInvalidArgumentException(I18NStringKey.ParameterOfNonNULLValueAndOfValidTypeNeededPassedExiting, typeof(Link).ToString());

			// Gives every draw device on every output the supply's number, without filtering by
			// link; the nested ToList calls force the lazy Selects to run.
			powerSupplyDevice.GetChildPowerSupplyOutput(this).Select(pso => pso.GetAssignedPowerDrawnDevices().Select(delegate (DomainDeviceBase assignedDevice) { return assignedDevice.PowerAssignmentGroupNumber = groupNumber; }).ToList()).ToList();

			powerSupplyDevice.PowerAssignmentGroupNumber = groupNumber;
		}

		/// <summary> Get Min and max order number of power assignment group.</summary>
		/// <param name="powerSupplyDeviceInGroup"> power supply device in group</param>
		/// <param name="minOrderNumber"> min order number</param>
		/// <param name="maxOrderNumber"> max order number</param>
		private void GetMinMaxOrderNumberInPowerAssignmentGroup(DomainDeviceBase powerSupplyDeviceInGroup, ref int minOrderNumber, ref int maxOrderNumber)
		{
			List<DomainDeviceBase> unpoweredDevices = new List<DomainDeviceBase>();
			// The range starts at the supply's own order and widens to cover its draw devices on
			// this link; for example, a supply at 5 with draws at 3, 4 and 6 gives 3..6.
			minOrderNumber = powerSupplyDeviceInGroup.OrderOnCommunicationLink;
			maxOrderNumber = powerSupplyDeviceInGroup.OrderOnCommunicationLink;

			foreach (PowerSupplyOutput pso in powerSupplyDeviceInGroup.GetChildPowerSupplyOutput(this))
			{
				//Taking only link devices into SerialLinks
				unpoweredDevices.AddRange(pso.GetAssignedPowerDrawnDevices().Where(device => device.LinkToCommunicationsMasterDevice == this).ToList());
			}

			// Without draw devices on this link the range is just the supply's own position.
			if (unpoweredDevices.Count > 0)
			{
				int tminOrderNumber = unpoweredDevices.Min(device => device.OrderOnCommunicationLink);
				int tmaxOrderNumber = unpoweredDevices.Max(device => device.OrderOnCommunicationLink);

				if (tminOrderNumber < minOrderNumber)
					minOrderNumber = tminOrderNumber;

				if (tmaxOrderNumber > maxOrderNumber)
					maxOrderNumber = tmaxOrderNumber;
			}
		}

		/// <summary> Get Min and max order number of power assignment group. </summary>
		/// <param name="powerSupplyOutputInDevice"> power supply device</param>
		/// <param name="minOrderNumber"> min order number</param>
		/// <param name="maxOrderNumber"> max order number</param>
		private void GetMinMaxOrderNumberInPowerAssignmentGroup(PowerSupplyOutput powerSupplyOutputInDevice, ref int minOrderNumber, ref int maxOrderNumber)
	   {
			List<DomainDeviceBase> poweredDevices = new List<DomainDeviceBase>();
			// BelridorParent is cast to DomainDeviceBase, and the range starts at that device's
			// order.
			DomainDeviceBase powerSupplyDeviceInGroup = (powerSupplyOutputInDevice.BelridorParent as DomainDeviceBase);
			minOrderNumber = powerSupplyDeviceInGroup.OrderOnCommunicationLink;
		   maxOrderNumber = minOrderNumber;

			 // Uses the parameterless GetChildPowerSupplyOutput and walks the outputs in its
			 // order, collecting draws up to and including the given output. For example, outputs
			 // A, B, C with B given covers A and B. If the given output is not found, all outputs
			 // count.
			 var powerSuppplys = powerSupplyDeviceInGroup.GetChildPowerSupplyOutput();
			for(var i =0; i<powerSuppplys.Count; i++)
			{
				var pso = powerSuppplys[i];
				//Taking only link devices into SerialLinks
				poweredDevices.AddRange(pso.GetAssignedPowerDrawnDevices().Where(device => device.LinkToCommunicationsMasterDevice == this).ToList());

				//No further processing required for poweredDevices
				if (pso == powerSupplyOutputInDevice)
					break;
			}

			// The range only ever widens outward, as in the device overload.
			if (poweredDevices.Count > 0)
			{
				int tminOrderNumber = poweredDevices.Min(device => device.OrderOnCommunicationLink);
				int tmaxOrderNumber = poweredDevices.Max(device => device.OrderOnCommunicationLink);

				if (tminOrderNumber < minOrderNumber)
					minOrderNumber = tminOrderNumber;

				if (tmaxOrderNumber > maxOrderNumber)
					maxOrderNumber = tmaxOrderNumber;
			}
		}

		#endregion
		#endregion
		#endregion
	}
}
