/*
 * Switches a device to a different product model while carrying over whichever assignments the new
 * parts still accept, and spreads ballast sensors over suitable enclosures.
 * ChangeModelInfoInternal first takes snapshots of everything tied to the old child parts: zones
 * and per-UI settings by zone control UI position, switch legs by output-number order, link node
 * data, the T-link position, power supply assignments, wireless and secondary sensors, sensor
 * associations, the RF channel and options. It then detaches zones and switch legs, deletes and
 * recreates the descendants for the new model, and replays each snapshot only where the new parts
 * are compatible. All snapshots must be taken before DeleteDescendants, and link reordering stays
 * suspended until link nodes are restored. AssignZoneOnZoneControlUI wraps a single zone
 * assignment and deletes a zone left orphaned by a failed validation before rethrowing.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
	public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IGloballyUniquelyIdentifiable, IBleapActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
	{
		/// <summary>
		/// Places each sensor in collection order. A sensor that is the secondary of its
		/// SensorGroup is only held, not assigned, so order matters. If the group's ambient
		/// occupancy ballast sensor comes after it, both go onto one enclosure. If the ambient
		/// occupancy sensor comes first, secondarySensor is still null and only that sensor is
		/// placed. Every other sensor goes to the next available ballast sensor connection.
		/// </summary>
		public void ReassignBallastSensors(ReadOnlyCollection<Sensor> assignedSensors)
		{
			Sensor secondarySensor = null;
			Link linkAssignedTo = null;
			// These are the connection types an enclosure must offer when a group's ambient
			// occupancy and daylight harvesting sensors are placed together. The one-item list
			// below is used when only the ambient occupancy sensor is placed.
			var listContainsBallastSensors = new List<SensorTypes>();
			listContainsBallastSensors.Add(SensorTypes.AmbientOccupancyCombinationBallast);
			listContainsBallastSensors.Add(SensorTypes.DayLightingHarvestingBallast);
			var listContainsAmbientOccupancyBallastSensors = new List<SensorTypes>();
			listContainsAmbientOccupancyBallastSensors.Add(SensorTypes.AmbientOccupancyCombinationBallast);
			foreach (var sensor in assignedSensors)
			{
				// The secondary sensor is remembered here and assigned later, together with its
				// group's ambient occupancy ballast sensor.
				if ((sensor.BelridorParent is SensorGroup) && ((SensorGroup)sensor.BelridorParent).HasSecondarySensor && ((SensorGroup)sensor.BelridorParent).IsSecondarySensor(sensor))
				{
					secondarySensor = sensor;
				}
				else if (sensor.SensorInfo.SensorTypes == SensorTypes.AmbientOccupancyCombinationBallast &&
				         sensor.BelridorParent is SensorGroup && ((SensorGroup)sensor.BelridorParent).HasSecondarySensor)
				{
					// The link of this device's link-owner node picks where to look for an
					// enclosure. If no node owns a link, linkAssignedTo keeps its previous value,
					// which is null for the first such sensor.
					foreach (var linkNode in GetLinkNodes())
					{
						if (linkNode.LinkNodeInfo.IsLinkOwner)
						{
							linkAssignedTo = linkNode.LinkAssignedTo;
							break;
						}
					}

					if (secondarySensor == null)
					{
						var targetSensorConnection = (GetBallastWithAvailableSensorConnections(listContainsAmbientOccupancyBallastSensors, linkAssignedTo) as EnclosureDevice)
							.ChildSensorConnections.Where(s => s.SensorConnectionDetailInfo.SensorTypes == SensorTypes.AmbientOccupancyCombinationBallast).ToList()[0];
						AssignSensor(targetSensorConnection, sensor);
					}
					else
					{
						// Both sensors go onto one enclosure, keeping the pair together. The
						// ambient occupancy sensor takes the first ambient occupancy connection
						// and the held secondary takes the first daylight harvesting connection.
						var availableBallastDevice = GetBallastWithAvailableSensorConnections(listContainsBallastSensors, linkAssignedTo) as EnclosureDevice;
						var targetSensorConnection = availableBallastDevice.ChildSensorConnections
							.Where(s => s.SensorConnectionDetailInfo.SensorTypes == SensorTypes.AmbientOccupancyCombinationBallast).ToList()[0];
						AssignSensor(targetSensorConnection, sensor);
						var secondarySensorConnection = availableBallastDevice.ChildSensorConnections
							.Where(s => s.SensorConnectionDetailInfo.SensorTypes == SensorTypes.DayLightingHarvestingBallast).ToList()[0];
						AssignSensor(secondarySensorConnection, secondarySensor);
						secondarySensor = null;
					}
				}
				else
				{
					// This branch also covers ambient occupancy ballast sensors whose group has no
					// secondary sensor.
					AssignSensorToNextAvailableBallastSensorConnection(sensor);
				}
			}
		}

		internal virtual void ChangeModelInfoInternal(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo newModelInfo)
		{
			// The method returns at once when newModelInfo equals the current ModelInfo under ==,
			// so none of the rebuild runs.
			if (ModelInfo == newModelInfo)
			{
				return;
			}

			PowerSupplyOutput previousPowerSupplyOutput = null;
			var linkNodeDatas = new List<LinkNodeData>();
			Link previousLink = null;
			// tracking the previous RF channel number, to restore it after changing the ModelInfo
			byte? previousRFChannelNumber = null;

			// Store the previous model info of the device for later reference
			var previousModelInfo = ModelInfo;

			// Fetch the mapping information
			buttonMappingInfo = ModelInfo.FetchButtonMappingInfo(newModelInfo);

			// stores the assigned switch legs to the same order of switch legs of device
			var assignedSwitchLegsCount = ChildSwitchLegControllers.Count;
			SwitchLeg[] assignedSwitchLegs = new SwitchLeg[assignedSwitchLegsCount];

			// item (switch leg controller documents) contains assigned switch leg, after sorting the item we should save switch leg
			var childZoneControlUIs = ChildZoneControlUIs.Count;
			Zone[] assignedZones = new Zone[childZoneControlUIs];
			SeeTempModeLedIntensityType seeTempModeLedIntensity = SeeTempModeLedIntensityType.Off;
			TemperatureLedIntensityType temperatureLedIntensity = TemperatureLedIntensityType.Off;
			// stores the sameTriacBallast type i.e. GRX-JOIN-CCO TRIAC BALLAST or GGX-JOIN-CCO TRIAC BALLAST, to same order of zone control ui of device
			var triacBallastList = new Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo[childZoneControlUIs];
			// Switch legs are indexed by ascending output number, so slot i is later matched with
			// the controller holding the i-th lowest output number on the new device. Zones are
			// indexed by the child collection's own order.
			assignedSwitchLegs = ChildSwitchLegControllers.OrderBy(p => p.OutputNumber).Select(p => p.AssignedSwitchLeg).ToArray();
			assignedZones = ChildZoneControlUIs.Select(p => p.AssignedZone).ToArray();
			// These collections are captured before any unassignment so
			// ReassignZoneToZoneControlUI can work from them after the descendants are rebuilt.
			var previousZonesWithAssignedZoneControlUIs = GetZonesWithAssignedZoneControlUIsCollection();
			var previousZonesWithRemotlyAssignedZoneControlUIs = GetZonesWithRemotlyAssignedZoneControlUIsCollection();
			// remembering some info tied to the ZoneControl UI on the old device, so we can reapply this info on the new device
			var zoneControlUIsSaveAlwaysList = new bool[childZoneControlUIs];
			var localButtonPresetLevelList = new byte[childZoneControlUIs];
			var lowEndList = new ushort[childZoneControlUIs];
			var highEndList = new ushort[childZoneControlUIs];
			var pressFadeOnTimeOrRateValueList = new ushort[childZoneControlUIs];
			var pressFadeOffTimeOrRateValueList = new ushort[childZoneControlUIs];
			var isRemoteZoneList = new bool[childZoneControlUIs];
			var previousSwitchLegControllers = ChildSwitchLegControllers.OrderBy(p => p.OutputNumber).ToList();

			// Per-UI settings are copied by position. The restore loop applies entry i to the new
			// device's i-th zone control UI, so a model with fewer UIs drops the extra entries.
			for (int loopIndex = 0; loopIndex < childZoneControlUIs; loopIndex++)
			{
				zoneControlUIsSaveAlwaysList[loopIndex] = ChildZoneControlUIs[loopIndex].SaveAlways;
				localButtonPresetLevelList[loopIndex] = ChildZoneControlUIs[loopIndex].LocalButtonPresetLevel;
				pressFadeOnTimeOrRateValueList[loopIndex] = ChildZoneControlUIs[loopIndex].PressFadeOnTimeOrRateValue;
				pressFadeOffTimeOrRateValueList[loopIndex] = ChildZoneControlUIs[loopIndex].PressFadeOffTimeOrRateValue;
				isRemoteZoneList[loopIndex] = ChildZoneControlUIs[loopIndex].IsRemoteZone;

				var zone = ChildZoneControlUIs[loopIndex].AssignedZone;
				// Low and high end are read from the zone's first switch leg only. A zone without
				// switch legs leaves 0 in both slots.
				if (zone != null && zone.GetAssignedSwitchLegs().Any())
				{
					lowEndList[loopIndex] = zone.GetAssignedSwitchLegs().First().LowEnd;
					highEndList[loopIndex] = zone.GetAssignedSwitchLegs().First().HighEnd;
				}

				// The ballast interface is saved only for zones driven by a triac switch leg
				// controller, so it can be set back on the zone after the rebuild.
				if (ChildZoneControlUIs[loopIndex].AssignedZone != null
				    && assignedZones[loopIndex] != null
				    && ChildZoneControlUIs[loopIndex].AssociatedSwitchLegController != null && ChildZoneControlUIs[loopIndex].AssociatedSwitchLegController.SwitchLegControllerInfo
					    .IsTriacSwitchLegController)
				{
					triacBallastList[loopIndex] = assignedZones[loopIndex].GetAssignedSwitchLegs().First().BallastInterface;
				}
			}

			// Unassign the children associated with the switch leg and switch leg controller
			for (int loopIndex = 0; loopIndex < assignedSwitchLegsCount; loopIndex++)
			{
				// Both detach loops run before DeleteDescendants. The saved arrays still hold the
				// zones and switch legs, so they can be reassigned to the new parts.
				if (assignedSwitchLegs[loopIndex] != null)
				{
					previousSwitchLegControllers[loopIndex].UnassignSwitchLeg(assignedSwitchLegs[loopIndex]);
				}
			}

			for (int loopIndex = 0; loopIndex < childZoneControlUIs; loopIndex++)
			{
				if (ChildZoneControlUIs[loopIndex].AssignedZone != null
				    && assignedZones[loopIndex] != null)
				{
					ChildZoneControlUIs[loopIndex].UnassignZone(assignedZones[loopIndex]);
				}
			}

			// For the three-button HVAC stations, the LED intensities are read from the first zone
			// control UI. They are written back at the end only if the new model is also one of
			// these types.
			if (ModelInfo.ControlStationDeviceInfo != null)
			{
				if (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.CW3ButtonAlbioHvac ||
					ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WW3ButtonAlbioHvac)
				{
					if (ChildZoneControlUIs[0] is HeatingVentilationAirConditioningZoneControlUI hvacZoneControlUI)
					{
						seeTempModeLedIntensity = hvacZoneControlUI.SeeTempModeLedIntensity;
						temperatureLedIntensity = hvacZoneControlUI.TemperatureLedIntensity;
					}
				}

			}

			// Unassign the LinkNodes before changing the ModelInfo
			foreach (var linkNode in ChildLinkNodes)
			{
				// Only non-owner link nodes are saved. The restore loop skips owner nodes as well.
				if (!linkNode.LinkNodeInfo.IsLinkOwner)
				{
					linkNodeDatas.Add(linkNode.GetLinkNodeData());
				}
			}

			if (LinkNodeToCommunicationsMasterDevice is not null)
			{
				previousLink = LinkNodeToCommunicationsMasterDevice.LinkAssignedTo;
			}

			// preparing TLink data for later restoration
			int sortOrder = 0;
			TLink tLink = null;
			int newMaximumDeviceNumber = 0;
			int deviceNumber = 0;

			if (previousLink is not null)
			{
				// Reordering is suspended only when the new model can still join a link of this
				// type. It is turned back on after each matching node is restored and again near
				// the end.
				if (newModelInfo.LinkNodeInfoList.Any(item => item.LinkInfoList
						.Any(childItem => childItem.LinkType == previousLink.LinkInfo.LinkType)))
				{
					previousLink.SkipReordering = true;
				}

				//sorting the tree pushes the TLinkNode to the very bottom of the tree.
				//this messes up our saved information in the variables below, as the savings were based on the correct link node structure.
				//this forceful sorting needs to be prevented
				if (previousLink.RequiresTTapLink)
				{
					// The node's parent T-link, sort order and device number, plus the link's
					// maximum device number, are saved so the new T-link node can be placed back
					// at the same spot in the daisy chain.
					var oldTLinkNode = TLinkNode.GetTLinkNodeOfDevice(this);
					oldTLinkNode.IsDeviceModelInfoChangeInProgress = true;

					tLink = oldTLinkNode.BelridorParent as TLink;
					sortOrder = oldTLinkNode.SortOrder;
					deviceNumber = oldTLinkNode.DeviceNumber;
					newMaximumDeviceNumber = previousLink.MaximumDeviceNumber;
				}
			}

			// store the power supply values before changing the ModelInfo
			previousPowerSupplyOutput = PowerSupplyOutputAssignedTo;

			// Wireless sensors from all wireless connections are pooled, so they can be
			// redistributed over whatever wireless connections the new model has.
			var wirelessSensorCollection = ChildSensorConnections.Where(sensorConnection => sensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWireless()).ToList();
			var wirelessSensorList = new List<SensorBase>();

			for (int i = 0; i < wirelessSensorCollection.Count; i++)
			{
				wirelessSensorList.AddRange(wirelessSensorCollection[i].ObservableAssignedSensors);
			}

			// preparing DeviceSensorAssociation data for later restoration
			var deviceSensorAssociationsDictionary = new Dictionary<Sensor, int>();
			// Each associated sensor keeps its sort order, so associations are reapplied in
			// ascending order later.
			foreach (DeviceSensorAssociation deviceSensorAssociation in ChildDeviceSensorAssociations)
			{
				if (deviceSensorAssociation.AssociatedSensor != null)
				{
					deviceSensorAssociationsDictionary.Add(deviceSensorAssociation.AssociatedSensor, deviceSensorAssociation.SensorSortOrder);
				}
			}

			// For each non-contact-closure connection with a sensor, the first assigned sensor is
			// stored under the connection number. The sensor's SensorGroup is stored instead when
			// it has no secondary sensor, has all its sensors on this device, and is not stored
			// yet.
			var sensorConnectionCollection = (ChildSensorConnections).Where(sensorConnection => (!sensorConnection.SensorConnectionDetailInfo.IsContactClosureInputSensorConnection)).ToList();
			var secondarySensorDictionary = new Dictionary<uint, SensorBase>();

			for (int i = 0; i < sensorConnectionCollection.Count; i++)
			{
				if (sensorConnectionCollection[i].ObservableAssignedSensors.Count > 0)
				{
					SensorGroup secondarySensor = sensorConnectionCollection[i].ObservableAssignedSensors[0].BelridorParent as SensorGroup;

					if (secondarySensor != null && !secondarySensor.HasSecondarySensor && secondarySensor.AllSensorsAssignedOnSameDevice && !secondarySensorDictionary.ContainsValue(secondarySensor))
					{
						secondarySensorDictionary.Add(sensorConnectionCollection[i].SensorConnectionNumber, secondarySensor);
					}
					else
					{
						secondarySensorDictionary.Add(sensorConnectionCollection[i].SensorConnectionNumber, sensorConnectionCollection[i].ObservableAssignedSensors[0]);
					}
				}
			}

			// Outputs are keyed by SortOrder, and the key is later used as an index into
			// ObservablePowerSupplyOutputs. For example, key 2 is restored only if the new model
			// has at least three outputs.
			var powerSupplyOutputSensorDictionary = new Dictionary<int, List<Sensor>>();
			foreach (var powerSupplyOutput in ChildPowerSupplyOutputs)
			{
				powerSupplyOutputSensorDictionary.Add(powerSupplyOutput.SortOrder, powerSupplyOutput.ObservableAssignedPowerDrawnSensors.ToList());
			}

			var powerSupplyOutputDeviceDictionary = new Dictionary<int, List<DomainDeviceBase>>();
			foreach (var powerSupplyOutput in ChildPowerSupplyOutputs)
			{
				powerSupplyOutputDeviceDictionary.Add(powerSupplyOutput.SortOrder, powerSupplyOutput.ObservableAssignedPowerDrawnDevices.ToList());
			}

			if (RFController != null)
			{
				previousRFChannelNumber = RFController.RFChannelNumber;
			}

			// Options are copied into a new list before the descendants are deleted and recreated.
			var availableOptions = ChildAvailableOptions.ToList();

			// The order is required: old descendants are deleted first, then ModelInfo is set,
			// then the new parts are built from newModelInfo with previousModelInfo passed
			// alongside.
			DeleteDescendants(true, newModelInfo);

			// ModelInfo is set with SuppressEvent on. The change is announced later through
			// RaisePropertyChangeAndMarkDirty, once zones, switch legs and sensors are restored.
			SuppressEvent = true;
			ModelInfo = newModelInfo;
			SuppressEvent = false;

			CreateDescendants(newModelInfo, true, previousModelInfo);

			// The old RF channel is kept only if the new controller's frequency type lists it.
			// Otherwise the channel stays as created.
			if (previousRFChannelNumber.HasValue && RFController != null)
			{
				// ModelInfo change doesn't affect the RFController.Phase property, so no need to track it to restore - updating the remaining properties of the RFController
				if (RFChannelInfoDataProvider.GetProvider().GetRFChannels(RFController.RFFrequencyType).Any(
							channel => channel.Channel == previousRFChannelNumber))
				{
					RFController.RFChannelNumber = previousRFChannelNumber.Value;
				}
			}

			// Counts are read again because the new model may have a different number of zone
			// control UIs and switch leg controllers.
			childZoneControlUIs = ChildZoneControlUIs.Count;
			assignedSwitchLegsCount = ChildSwitchLegControllers.Count;
			var switchLegControllers = ChildSwitchLegControllers.OrderBy(p => p.OutputNumber).ToList();
			for (int loopIndex = 0; loopIndex < childZoneControlUIs; loopIndex++)
			{
				if (assignedZones.Length > loopIndex)
				{
					var zone = assignedZones[loopIndex];
					var zoneControlUI = ChildZoneControlUIs[loopIndex];
					zoneControlUI.IsRemoteZone = isRemoteZoneList[loopIndex];

					// An incompatible zone is skipped, but the saved settings are still applied to
					// the UI at the same index. A PreValidationException from the assignment
					// propagates and ends the model change here.
					if (zone != null && zone.IsCompatibleTo(zoneControlUI))
					{
						AssignZoneOnZoneControlUI(zone, zoneControlUI);
					}

					zoneControlUI.SaveAlways = zoneControlUIsSaveAlwaysList[loopIndex];
					zoneControlUI.LocalButtonPresetLevel = localButtonPresetLevelList[loopIndex];
					zoneControlUI.PressFadeOnTimeOrRateValue = pressFadeOnTimeOrRateValueList[loopIndex];
					zoneControlUI.PressFadeOffTimeOrRateValue = pressFadeOffTimeOrRateValueList[loopIndex];
					var assignedZone = zoneControlUI.AssignedZone;
					if (assignedZone != null && assignedZone.GetAssignedSwitchLegs().Any())
					{
						assignedZone.GetAssignedSwitchLegs().First().LowEnd = lowEndList[loopIndex];
						assignedZone.GetAssignedSwitchLegs().First().HighEnd = highEndList[loopIndex];
					}
				}
			}

			// This runs after the index-based loop, using the zone collections captured before
			// unassignment.
			ReassignZoneToZoneControlUI(previousZonesWithAssignedZoneControlUIs);
			ReassignZoneToZoneControlUI(previousZonesWithRemotlyAssignedZoneControlUIs);

			{
				// Assigning back ballast type based on save index
				var countInList = childZoneControlUIs < triacBallastList.Length ? childZoneControlUIs : triacBallastList.Length;

				for (int loopIndex = 0; loopIndex < countInList; loopIndex++)
				{
					if (triacBallastList[loopIndex] != null
					    && ChildZoneControlUIs[loopIndex].AssignedZone != null
					    && ChildZoneControlUIs[loopIndex].AssociatedSwitchLegController != null
					    && ChildZoneControlUIs[loopIndex].AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
					{
						// Set back the Ballast on the zone on the save list
						ChildZoneControlUIs[loopIndex].AssignedZone.SetBallastInterface(triacBallastList[loopIndex]);
					}
				}
			}

			// Assigning later
			for (int loopIndex = 0; loopIndex < assignedSwitchLegsCount; loopIndex++)
			{
				// A saved leg is reassigned only when the controller at the same output-number
				// position doesn't already hold it and accepts it. The saved leg's name is then
				// copied onto the assigned leg.
				if ((assignedSwitchLegs.Length > loopIndex) && (assignedSwitchLegs[loopIndex] != null)
								&& switchLegControllers[loopIndex].AssignedSwitchLeg != assignedSwitchLegs[loopIndex]
								&& switchLegControllers[loopIndex].IsCompatibleTo(assignedSwitchLegs[loopIndex]))
				{
					switchLegControllers[loopIndex].AssignSwitchLeg(assignedSwitchLegs[loopIndex]);
					switchLegControllers[loopIndex].AssignedSwitchLeg.Name = (assignedSwitchLegs[loopIndex]).Name;
				}
			}

			// The pooled wireless sensors are redistributed only if the new model has at least one
			// wireless connection.
			wirelessSensorCollection = (ChildSensorConnections).Where(sensorConnection => sensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWireless()).ToList();

			if (wirelessSensorCollection.Count > 0)
			{
				foreach (SensorBase sensorBase in wirelessSensorList)
				{
					AssignToNextAvailableSensorConnection(sensorBase);
				}
			}

			// For example - powpak has spare sensor connctions no.16, we have switch the assignment of bidocs between two (17 and 18).
			// so if this device get one found (say15),then we need to rebuild the asssignments. because assignments were based on 17 and 18.
			if (secondarySensorDictionary.Count > 0)
			{
				var sensorConnectionNumbers = secondarySensorDictionary.Keys;

				foreach (uint sensorConnectionNumber in sensorConnectionNumbers)
				{
					// The connection is looked up by its saved number on the new device. A missing
					// number or an incompatible sensor leaves that entry unassigned.
					var sensorConnection = ChildSensorConnections.Where(sensorConnection => sensorConnection.SensorConnectionNumber == sensorConnectionNumber).FirstOrDefault();
					if (sensorConnection != null && SensorCanBeAssignedToSensorConnection(secondarySensorDictionary[sensorConnectionNumber], sensorConnection))
					{
						// The sensor is first detached from whichever connection of this device
						// holds it, so it can move to the connection with the saved number.
						if (secondarySensorDictionary[sensorConnectionNumber].ObservableChildSensorSensorConnectionAssociation.Count > 0)
						{
							//unassigned the secondary bidoc in embedded device in which it was assigned to.
							secondarySensorDictionary[sensorConnectionNumber].ObservableChildSensorSensorConnectionAssociation.First(sc => sc.AssociatedSensorConnection.BelridorParent.Equals(this))
							.AssociatedSensorConnection.UnassignSensor(secondarySensorDictionary[sensorConnectionNumber]);
						}

						sensorConnection.AssignSensor(secondarySensorDictionary[sensorConnectionNumber]);
					}
				}
			}

			if (ChildDeviceSensorAssociations.Count > 0)
			{
				// Associations are restored in ascending saved sort order, each only while a free
				// association for that sensor type exists.
				foreach (KeyValuePair<Sensor, int> sensorAssociation in deviceSensorAssociationsDictionary.OrderBy(item => item.Value).ToList())
				{
					if (GetNextAvailableDeviceSensorAssociation(sensorAssociation.Key.SensorInfo.SensorTypes) != null)
					{
						AssignToNextAvailableDeviceSensorAssociation(sensorAssociation.Key, sensorAssociation.Value);
					}
				}
			}

			RaisePropertyChangeAndMarkDirty("ModelInfo");

			foreach (var linkNode in ChildLinkNodes)
			{
				if (!linkNode.LinkNodeInfo.IsLinkOwner)
				{
					// updating the LinkNode
					var linkNodeData = linkNodeDatas.FirstOrDefault(
						previousLinkNodeData => previousLinkNodeData.LinkAssignedTo != null
							&& linkNode.IsCompatibleWithLinkType(previousLinkNodeData.LinkAssignedTo.LinkInfo.LinkType));

					if (linkNodeData != null)
					{
						var linkAssignedTo = linkNodeData.LinkAssignedTo;
						try
						{
							linkNode.UpdateLinkNodeData(linkNodeData);
							linkNodeDatas.Remove(linkNodeData);
						}
						finally
						{
							linkAssignedTo.SkipReordering = false;
						}
					}
				}

			}

			// updating the TLinkNode
			var tLinkNode = TLinkNode.GetTLinkNodeOfDevice(this);
			if (tLinkNode != null)
			{
				// sortOrder is raised by one when the helper reports that adding the new T-link
				// node shifted positions. The node is then moved into the saved T-link's daisy
				// chain, and its device number and the link's maximum are put back.
				if (IsSortOrderNeedsUpdationAfterAdditionOfNewTLinkNode(tLink, previousLink, tLinkNode, sortOrder))
				{
					sortOrder++;
				}

				tLink.MoveTLinkNodeToDaisyChain(tLinkNode, tLink, sortOrder);

				tLinkNode.DeviceNumber = deviceNumber;
				previousLink.MaximumDeviceNumber = newMaximumDeviceNumber;
			}

			// The device is reattached to its old output only if the rebuild left it unassigned
			// and it is not a Qs enclosure. It must also be a shade enclosure, or the old output
			// must still serve this device's link.
			if (previousPowerSupplyOutput != null && PowerSupplyOutputAssignedTo == null 
				// No need of Assignment of Enclosure devices to power supply output in Software. 
				// Only in JSON structure device is temporarily assigned to power supply output till NP/Interim policy result.
				&& (ModelInfo.EnclosureDeviceInfo == null || ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.QsEnclosure)
				// shades don't assign power supply output
				&& (IsShadeEnclosureDevice() || previousPowerSupplyOutput.GetLinksAssignedTo().Any(l => l.Equals(LinkToCommunicationsMasterDevice))))
			{
				previousPowerSupplyOutput.AssignPowerDrawnDevice(this);
			}

			foreach (var powerSupplyOutput in powerSupplyOutputSensorDictionary)
			{
				foreach (Sensor sensor in powerSupplyOutput.Value)
				{
					if (ObservablePowerSupplyOutputs.Count > powerSupplyOutput.Key)
					{
						ObservablePowerSupplyOutputs[powerSupplyOutput.Key].AssignPowerDrawnSensors(sensor);
					}
				}
			}

			foreach (var powerSupplyOutput in powerSupplyOutputDeviceDictionary)
			{
				foreach (var device in powerSupplyOutput.Value)
				{
					// Devices are put back only while the output has enough remaining supply for
					// each device's link draw. Earlier devices in the list take capacity first.
					if (ObservablePowerSupplyOutputs.Count > powerSupplyOutput.Key
						&& ObservablePowerSupplyOutputs[powerSupplyOutput.Key].RemainingPowerSupply >= device.PowerDrawFromLink)
					{
						ObservablePowerSupplyOutputs[powerSupplyOutput.Key].AssignPowerDrawnDevice(device);
					}
				}
			}

			if (ModelInfo.ControlStationDeviceInfo != null)
			{
				if (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.VentById
					|| ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Ventait
					|| ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.CW5ButtonAlbioHvac
					|| ModelInfo.IsPalladiomKeypad()
					|| (ModelInfo.FamilyCategoryInfoList.Count > 0 && (ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.WeatherSense
					|| ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.WeatherSenseInterim)))
				{
					// Old options are re-added only for these product families, and each one only
					// when CanAddAvailableOption accepts it against the previous model.
					foreach (var item in availableOptions)
					{
						if (CanAddAvailableOption(item, previousModelInfo))
						{
							//Add the nested available option with the new model only if it is valid with the new device.
							AddNewAvailableOption(item.AvailableOptionalModelInfo);
						}
					}
				}
			}
			if (previousLink is not null)
			{
				// Reordering is turned back on for the old link whether or not it was suspended
				// above.
				previousLink.SkipReordering = false;
			}

			if (ModelInfo.ControlStationDeviceInfo != null)
			{
				if (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.CW3ButtonAlbioHvac ||
					ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WW3ButtonAlbioHvac)
				{
					if (ChildZoneControlUIs[0] is HeatingVentilationAirConditioningZoneControlUI hvacZoneControlUI)
					{
						// The HVAC LED intensities saved before the rebuild are reapplied. They
						// stay Off if the old model was not one of these types.
						hvacZoneControlUI.SeeTempModeLedIntensity = seeTempModeLedIntensity;
						hvacZoneControlUI.TemperatureLedIntensity = temperatureLedIntensity;
					}
				}

			}

			// fire the property change events
			OnPropertyChanged("BelridorModelNumber");
			OnPropertyChanged("ModelNumber");
			OnPropertyChanged("Description");
			OnPropertyChanged("DeviceClassType");
		}

		/// <summary>
		/// Assigns a zone to a zone control UI. In cases of conceal semi devices, zone assignment can fail somewhere before assignment,
		/// leaving a zone created but not assigned. So in such cases, existing create zone should be deleted.
		/// </summary>
		/// <param name="zoneToAssignOnNewDevice"> The zone to assign.</param>
		/// <param name="targetZoneControlUI">The zone control UI.</param>
		/// <exception cref="PreValidationException">If the assignment fails.</exception>
		private static void AssignZoneOnZoneControlUI(Zone zoneToAssignOnNewDevice, ZoneControlUI targetZoneControlUI)
		{
			// The exception is always rethrown after any cleanup, so the caller still sees the
			// validation failure.
			try
			{
				//try block is for replacing device with validation failures when trying to assign zone
				targetZoneControlUI.AssignZone(zoneToAssignOnNewDevice);
			}
			catch (PreValidationException)
			{
				// deleting the zone only if it not a remote zone and the auto assignment is supported.
				// because remote zones and zones with no auto assign support are persistent and shouldn't be deleted.
				if (!targetZoneControlUI.IsRemoteZone && GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
				{
					//deleting zone if it is a valid zone and not the one which is being reassigned
					try
					{
						// A failure while deleting is logged and swallowed, so the original
						// PreValidationException is the one rethrown.
						zoneToAssignOnNewDevice.Delete();
					}
					catch (Exception ex)
					{
						Log.LogError(ex, "Error on deleting zone when unassigned: {ZoneID}", zoneToAssignOnNewDevice.Id);
					}
				}
				throw;
			}
		}
	}

}
