/*
 * Decides whether a device or smart lamp may be offered for assignment to a communication link,
 * and builds the lists a link-assignment view shows. DoesDevicePassFilter runs a chain of
 * rejection checks (direct assignability, panel position, product type, existing assignment, link
 * compatibility) and then switches on the chosen filter option. Some options set flag3, which
 * sends the device to a second switch on the QS device category.
 * IsAnyDeviceInAreaAvailableForLinkAssignment and GetFilteredCollectionForLinkAssignment walk leaf
 * areas and their device groups and call the device filter; the first also calls the smart-lamp
 * filter. GetLinkTypeFromLinkAssignableItemType turns filter options into link types and reads the
 * product type from the global configuration, so results depend on that shared setting. No state
 * is kept between calls.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using ProductInfoHelper = Belridor.Gulliver.DomainObjects.ProductInfoHelper;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using ThirdPartyHvacDevices = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
namespace Belridor.Gulliver.QuantumResi.Design
{
	/// <summary>
	/// Stateless helpers; every answer is computed from the passed model views and the current
	/// product type.
	/// </summary>
	public static class LinkAssignableDeviceFilterHelper
	{
		/// <summary>
		/// Returns false at the first failing check, so the order below matters. The All option
		/// returns true only after every rejection check has passed. Passing a null link skips
		/// every check that needs one.
		/// </summary>
		public static bool DoesDevicePassFilter(DeviceModelViewBase device, bool includeAssignedItems, LinkAssignableItemType selectedFilterOption, QSDeviceType selectedQSDeviceFilterOption, LinkModelView link = null)
		{
			// flag is true only for the stand_alone product type, and flag2 only for Quantum or
			// myRoom products.
			bool flag = GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS;
			bool flag2 = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
			EnclosureDeviceModelView enclosureDevice = device as EnclosureDeviceModelView;
			// A device that cannot be assigned directly stays in play only for these product
			// types. It also needs power supply outputs and must not be a processor, a plugin
			// power supply or a cellular power supply.
			if (!device.CanBeAssignedToLink)
			{
				if (!flag && !flag2 && !GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
				{
					return false;
				}
				if (device.PowerSupplyOutputModelViewCollection.Count == 0 || device.IsProcessor || device.IsDeviceSpecificPluginPowerSupply || (device.EnclosureDeviceInfo != null && device.EnclosureDeviceInfo.EnclosureDeviceType.IsCellularPowerSupply()))
				{
					return false;
				}
			}
			// Door contact control stations are never offered.
			if (device.ControlStationDeviceInfo != null && device.ControlStationDeviceInfo.DeviceType == DeviceType.DoorContactDevice)
			{
				return false;
			}
			EnclosureModelView enclosureModelView = device.ParentModelView as EnclosureModelView;
			// In GP, legacy GP and generic panels, a door contact device passes only at position 1
			// or lower; for example, one at position 2 is rejected.
			if (device.EnclosureDeviceInfo != null && enclosureModelView != null && (enclosureModelView.IsGPPanel || enclosureModelView.IsLegacyGPPanel || enclosureModelView.IsGenericPanel) && enclosureDevice.Position > 1 && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DoorContactDevice)
			{
				return false;
			}
			// When the panel supports the legacy interface, only the first such interface device
			// in the panel's collection order passes. With two of them, the second is rejected.
			if (device.EnclosureDeviceInfo != null && enclosureModelView != null && enclosureModelView.IsInterfaceForLegacyPanelSupported && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.VantageInterfaceForLegacyLightingControlUnit && !enclosureModelView.DeviceModelViewCollection.Where((DeviceModelViewBase x) => x.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.VantageInterfaceForLegacyLightingControlUnit).ElementAt(0).Equals(device))
			{
				return false;
			}
			// Applies to every device in a QS DIN rail panel, but in an LV DIN rail panel only to
			// the communication interface module.
			if (device.EnclosureDeviceInfo != null && enclosureModelView != null && (enclosureModelView.IsQSDinRailPanel || (enclosureModelView.IsLVDinRailPanel && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CommunicationInterfaceModule)))
			{
				// Rejects the device if the panel holds a processor other than this device. If
				// this device is itself the processor, it is rejected when a link of a type other
				// than quantum, quantumRTISystem or stand_alone is given.
				if (enclosureModelView.PanelComponentModelViewCollection.Any((IPanelComponentModelView component) => component is ProcessorModelView && (component != enclosureDevice || (link != null && link.LinkType != LinkType.Quantum && link.LinkType != LinkType.quantumRTISystem && link.LinkType != LinkType.StandAloneQS))))
				{
					return false;
				}
				// The device must be the lowest-positioned panel component that has link nodes;
				// components with equal positions keep their collection order. The link-type
				// restriction is checked again here.
				if (enclosureModelView.PanelComponentModelViewCollection.OrderBy((IPanelComponentModelView e) => e.Position).FirstOrDefault((IPanelComponentModelView component) => component.ComponentModelInfo.LinkNodeInfoList.Any()) != enclosureDevice || (link != null && link.LinkType != LinkType.Quantum && link.LinkType != LinkType.quantumRTISystem && link.LinkType != LinkType.StandAloneQS))
				{
					return false;
				}
			}
			// A power supply whose LinkTypeList is non-empty only matches those link types; an
			// empty list places no limit.
			if (device.ModelInfo.PowerSupplyInfo != null && link != null && !device.ModelInfo.PowerSupplyInfo.LinkTypeList.Count.Equals(0) && !device.ModelInfo.PowerSupplyInfo.LinkTypeList.Contains(link.LinkType))
			{
				return false;
			}
			// A door on a generic panel is rejected when the link it owns has no assigned device
			// nodes. A door with no owner link node, or whose owner link node is not on a link,
			// passes this check.
			if (device.EnclosureDeviceInfo != null && enclosureModelView != null && enclosureModelView.IsGenericPanel && device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Door)
			{
				LinkNodeModelView linkNodeModelView = device.LinkNodeModelViewCollection.FirstOrDefault((LinkNodeModelView linkNodeView) => linkNodeView.IsLinkOwner);
				if (linkNodeModelView != null && linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes.Count == 0)
				{
					return false;
				}
			}
			if (device.IsOccVacDaylightPICORFSensorAndAssignedOnDevice || device.IsQP4Device || device.IsWirelessTransmitterAssignedOnDevice)
			{
				return false;
			}
			// When assigned items are hidden, devices already on a link are rejected. The
			// exception is the stand_alone product, where such a device still shows if it has
			// power supply outputs. Any device with power-supply link associations is rejected as
			// well.
			if (!includeAssignedItems && ((device.IsAssignedToLink && (!flag || device.PowerSupplyOutputModelViewCollection.Count == 0)) || device.PowerSupplyLinkAssociationModelViewCollection.Count != 0))
			{
				return false;
			}
			// The link applies its own limits on repeaters and QS wireless shades to the device's
			// responsible link node.
			if (link != null && device.LinkNodeResponsibleForLinkAssignment != null && (!link.CanAssignRepeater(device.LinkNodeResponsibleForLinkAssignment) || !link.CanAssignQSWirelessShade(device.LinkNodeResponsibleForLinkAssignment)))
			{
				return false;
			}
			if (enclosureDevice != null && enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSLegacyPanelInterface)
			{
				return false;
			}
			// flag3 marks options whose result is refined by the QS device category switch after
			// the break.
			bool flag3 = false;
			switch (selectedFilterOption)
			{
			case LinkAssignableItemType.All:
				return true;
			case LinkAssignableItemType.DBI:
			case LinkAssignableItemType.ETPRFDevices:
			case LinkAssignableItemType.OblaniaNetDevices:
			case LinkAssignableItemType.LimelightConnectionDevices:
			case LinkAssignableItemType.WirelessPegasus:
				// Only this group guards against a missing responsible link node before testing
				// compatibility.
				if (device.LinkNodeResponsibleForLinkAssignment == null)
				{
					return false;
				}
				// The option is mapped to its link type; DBI, for example, maps to digital.
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(GetLinkTypeFromLinkAssignableItemType(selectedFilterOption));
			case LinkAssignableItemType.H48Devices:
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.H48);
			case LinkAssignableItemType.HWIDevices:
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.HWI);
			case LinkAssignableItemType.GRXDevices:
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.serialBus);
			case LinkAssignableItemType.HwqsPowerPanel:
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.HwqsPowerPanel);
			case LinkAssignableItemType.MODBUSDevices:
			{
				// MODBUS needs a third-party device in RS485 mode whose node accepts the modbus
				// link type.
				ThirdPartyDeviceModelView thirdPartyDeviceModelView = device as ThirdPartyDeviceModelView;
				return thirdPartyDeviceModelView != null && thirdPartyDeviceModelView.LinkNodeResponsibleForLinkAssignment != null && thirdPartyDeviceModelView.CommunicationMode == ThirdPartyHvacDevices.CommunicationMode.RS485 && device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.MODBUS);
			}
			case LinkAssignableItemType.ThermostatDevice:
			{
				ThirdPartyDeviceModelView thirdPartyDeviceModelView2 = device as ThirdPartyDeviceModelView;
				// An RS485 third-party device only needs thermostat link compatibility. Any other
				// device must be a load control station, for which the extra conditions below
				// apply.
				if (thirdPartyDeviceModelView2 != null && thirdPartyDeviceModelView2.LinkNodeResponsibleForLinkAssignment != null && thirdPartyDeviceModelView2.CommunicationMode == ThirdPartyHvacDevices.CommunicationMode.RS485)
				{
					return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.Thermostat);
				}
				LoadControlStationDeviceModelView loadControlStationDeviceModelView = device as LoadControlStationDeviceModelView;
				// A load control station passes only with a link given and only if it sits in the
				// link's associated area. None of its zones may have a switch leg assigned, and
				// its node must accept hvacThermostat.
				return link != null && (device.GetAncestorObject(ObjectType.Area) as AreaModelView).Area == link.AssociatedArea && loadControlStationDeviceModelView != null && !loadControlStationDeviceModelView.DeviceZoneModelViewCollection.Any((ZoneModelView zone) => zone.IsAnySwitchLegAssignedForZone) && device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.Thermostat);
			}
			case LinkAssignableItemType.HWQSRFDevices:
				// QS shade classes go straight to the category stage. Other devices need the
				// WaveRF system-type bit and compatibility with one of the three wave link types.
				if (device.DeviceClassType.IsDeviceClassForQSShade())
				{
					flag3 = true;
				}
				else
				{
					// SystemTypes is a bit set; ANDing it with WaveRF gives 0 when the model lacks
					// that bit.
					if ((SystemTypes.RF & device.ModelInfo.SystemTypes) == 0 || (!device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.wave_rf) && !device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.wave_adaptive) && !device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.wave_adaptiveV2)))
					{
						return false;
					}
					flag3 = true;
				}
				break;
			case LinkAssignableItemType.MyRoomRF:
				if ((SystemTypes.RF & device.ModelInfo.SystemTypes) == 0 || !device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.MyRoomRF))
				{
					return false;
				}
				flag3 = true;
				break;
			case LinkAssignableItemType.RA2RFDevices:
				// The two in-room shade classes skip the RF checks; other devices need the WaveRF
				// bit and ra2Rf compatibility.
				if (device.DeviceClassType == DeviceClass.InRoomShade || device.DeviceClassType == DeviceClass.InRoomShade2)
				{
					flag3 = true;
				}
				else
				{
					if ((SystemTypes.RF & device.ModelInfo.SystemTypes) == 0 || !device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.RadioRA2))
					{
						return false;
					}
					flag3 = true;
				}
				break;
			case LinkAssignableItemType.QSDevices:
			case LinkAssignableItemType.StandAloneQSDevices:
				// Outside QuantumResi and RadioRa3 products, a device is rejected if it sits in an
				// enclosure (other than an RS485 interface unit) whose processor already owns an
				// assigned link.
				if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && device.ParentModelView is EnclosureModelView && (device.ParentModelView as EnclosureModelView).EnclosureType != EnclosureType.RS485InterfaceUnit && (device.ParentModelView as EnclosureModelView).DeviceModelViewCollection.Any((DeviceModelViewBase x) => x.ObjectType == ObjectType.Processor && ((ProcessorModelView)x).LinkNodeModelViewCollection.Any((LinkNodeModelView linkNode) => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkAssignedTo != null)))
				{
					return false;
				}
				// A power supply that cannot be assigned directly returns true here and skips the
				// category stage.
				if (!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count != 0)
				{
					return true;
				}
				if (!device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(GetLinkTypeFromLinkAssignableItemType(selectedFilterOption)))
				{
					return false;
				}
				flag3 = true;
				break;
			case LinkAssignableItemType.myRoomPrimeDevices:
			case LinkAssignableItemType.myRoomPlusDevices:
				// Same rule about processors that already own links, applied to myRoom options for
				// every product type.
				if (device.ParentModelView is EnclosureModelView && (device.ParentModelView as EnclosureModelView).EnclosureType != EnclosureType.RS485InterfaceUnit && (device.ParentModelView as EnclosureModelView).DeviceModelViewCollection.Any((DeviceModelViewBase x) => x.ObjectType == ObjectType.Processor && ((ProcessorModelView)x).LinkNodeModelViewCollection.Any((LinkNodeModelView linkNode) => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkAssignedTo != null)))
				{
					return false;
				}
				if (!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count != 0)
				{
					return true;
				}
				// Regional availability: reject if platform types unavailable at the current
				// location support this link type. Then require that the model's location-based
				// platform types do support it.
				if (ProductInfoHelper.GetNotAvailableToolboxPlatformTypesForLocation().GetSupportedLinkTypes().Any((LinkType lt) => lt == GetLinkTypeFromLinkAssignableItemType(selectedFilterOption)))
				{
					return false;
				}
				if (!ProductInfoHelper.GetLocationBasedToolboxPlatformTypesForModel(device.ModelInfo).GetSupportedLinkTypes().Any((LinkType lt) => lt == GetLinkTypeFromLinkAssignableItemType(selectedFilterOption)))
				{
					return false;
				}
				if (!device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(GetLinkTypeFromLinkAssignableItemType(selectedFilterOption)))
				{
					return false;
				}
				flag3 = true;
				break;
			case LinkAssignableItemType.PowerPanel:
				// Unlike the QS options, a power supply that cannot be assigned directly is
				// rejected for power panels.
				if (!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count != 0)
				{
					return false;
				}
				// A PanelQuantum480 enclosure device whose first available option has an optional
				// model chosen is rejected.
				if (enclosureDevice != null && enclosureDevice.ModelInfo.EnclosureInfo != null && enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PanelQuantum480 && enclosureDevice.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo != null)
				{
					return false;
				}
				// Otherwise the node must accept panelPowerSupply.
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.PowerPanel);
			case LinkAssignableItemType.MyRoomPowerPanel:
				if (!device.CanBeAssignedToLink && device.PowerSupplyOutputModelViewCollection.Count != 0)
				{
					return false;
				}
				return device.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(LinkType.MyRoomPowerPanel);
			}
			// Options not handled by the switch above leave flag3 false and fall through to return
			// true.
			if (flag3)
			{
				switch (selectedQSDeviceFilterOption)
				{
				case QSDeviceType.All:
					// Even under All, wireless shade transmitters and daylighting modules must
					// also pass the shade communication check.
					if (device.DeviceFamilyType == DeviceFamily.ShadeWireless && device.EnclosureDeviceInfo != null && (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.WirelessTransmitter || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DaylightingModule))
					{
						return IsDeviceLinkAssignableShade(device, selectedFilterOption);
					}
					return true;
				case QSDeviceType.Dimmers:
					// Dimmers are control stations of the switching wireless or switching wired
					// family.
					if (device.ControlStationDeviceInfo != null && (device.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.SwitchingWireless || device.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.SwitchingWired))
					{
						return true;
					}
					return false;
				case QSDeviceType.Interfaces:
					// Interfaces must have no sensor info and belong to one of the listed
					// families.
					if (device.ModelInfo.FirstSensorInfo == null)
					{
						switch (device.DeviceFamilyType)
						{
						case DeviceFamily.InterfaceWired:
						case DeviceFamily.InterfaceWireless:
						case DeviceFamily.OccSensorWireless:
						case DeviceFamily.BridgingDeviceGeneric:
							return true;
						}
					}
					return false;
				case QSDeviceType.Keypads:
					if (device.ControlStationDeviceInfo != null)
					{
						// Keypads cover keypad families, plug-in tables and specific-plugin
						// bridges, plus the two PicoGeneric GRX classes. PicoGeneric_GRX2 matches
						// whatever its family.
						if (device.ControlStationDeviceInfo.DeviceFamilyType.IsKeyPadDeviceFamily() || device.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.PlugInTable || device.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.BridgingDeviceSpecificPlugin || (device.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.BridgingDeviceGeneric && device.DeviceClassType == DeviceClass.PicoGeneric_GRX) || device.DeviceClassType == DeviceClass.PicoGeneric_GRX2)
						{
							return true;
						}
						return false;
					}
					return false;
				case QSDeviceType.Sensors:
					// Sensors have sensor info, but PICO keypad classes are excluded even when
					// they carry it.
					if (device.ModelInfo.FirstSensorInfo != null && !device.DeviceClassType.IsPICOKeypad())
					{
						return true;
					}
					return false;
				case QSDeviceType.Shades:
					// Shades are wireless shade devices of the four listed enclosure types, and
					// they must also pass the communication check.
					if (device.DeviceFamilyType == DeviceFamily.ShadeWireless && device.EnclosureDeviceInfo != null)
					{
						if (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.WirelessTransmitter || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerAdapterGrxm || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DaylightingModule || device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DaylightingModuleWith3WallConnections)
						{
							return IsDeviceLinkAssignableShade(device, selectedFilterOption);
						}
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Smart lamps match only the All, OblaniaNet and WirelessPegasus options; every other option
		/// rejects them.
		/// </summary>
		internal static bool DoesSmartLampPassFilter(SmartLampModelView smartLamp, bool includeAssignedItems, LinkAssignableItemType selectedFilterOption)
		{
			// When assigned items are hidden, a lamp whose link node is already on a link is
			// rejected.
			if (!includeAssignedItems && smartLamp.LinkNodeModelView.LinkAssignedTo != null)
			{
				return false;
			}
			switch (selectedFilterOption)
			{
			case LinkAssignableItemType.All:
				return true;
			case LinkAssignableItemType.OblaniaNetDevices:
			case LinkAssignableItemType.WirelessPegasus:
				return smartLamp.LinkNodeModelView.IsCompatibleWithLinkType(GetLinkTypeFromLinkAssignableItemType(selectedFilterOption));
			default:
				return false;
			}
		}

		/// <summary>
		/// Returns true at the first device or smart lamp that qualifies. Without a link, linkType
		/// stays Unknown and the extra compatibility test is skipped.
		/// </summary>
		public static bool IsAnyDeviceInAreaAvailableForLinkAssignment(AreaModelView areaModelView, bool includeAssignedItems, LinkAssignableItemType selectedFilterOption, QSDeviceType selectedQSDeviceFilterOption, LinkModelView linkModelView)
		{
			List<AreaModelView> list = null;
			LinkType linkType = LinkType.Unknown;
			if (linkModelView != null)
			{
				linkType = linkModelView.LinkType;
			}
			// A leaf area is scanned on its own, and a parent area through its child leaf areas.
			if (areaModelView.IsLeaf)
			{
				list = new List<AreaModelView>();
				list.Add(areaModelView);
			}
			else
			{
				list = areaModelView.ChildLeafAreaModelViewList;
			}
			foreach (AreaModelView item in list)
			{
				foreach (DeviceGroupModelViewBase deviceGroupModelViewBase in item.DeviceGroupModelViewCollection)
				{
					// ClearConnect A HVAC devices are considered only once they are assigned to a
					// link.
					foreach (DeviceModelViewBase item2 in from device in deviceGroupModelViewBase.DeviceModelViewCollection
						where !device.IsClearConnectAHVACDevice || device.IsAssignedToLink
						select device)
					{
						if (DoesDevicePassFilter(item2, includeAssignedItems, selectedFilterOption, selectedQSDeviceFilterOption, linkModelView))
						{
							if (linkType != LinkType.Unknown)
							{
								// A power supply that cannot be assigned directly counts as
								// available without the link compatibility test.
								if (!item2.CanBeAssignedToLink && item2.PowerSupplyOutputModelViewCollection.Count != 0)
								{
									return true;
								}
								// An incompatible device does not end the search; scanning
								// continues with the next device.
								if (!item2.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(linkType))
								{
									continue;
								}
							}
							return true;
						}
					}
				}
				// Smart lamps of each leaf area are checked after all of that area's devices.
				if (item.SmartLampModelViewCollection.Any((SmartLampModelView sl) => DoesSmartLampPassFilter(sl, includeAssignedItems, selectedFilterOption) && (includeAssignedItems || sl.LinkNodeModelView.LinkAssignedTo == null)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For a non-leaf area, returns its direct child areas that contain at least one passing
		/// device. For a leaf area, returns the passing devices themselves. No link is passed, so
		/// link-specific checks are skipped.
		/// </summary>
		public static Collection<DomainObjectModelViewBase> GetFilteredCollectionForLinkAssignment(AreaModelView areaModelViewDataContext, bool showAssignedItems, LinkAssignableItemType selectedFilterOption, QSDeviceType selectedQSDeviceFilterOption)
		{
			Collection<DomainObjectModelViewBase> collection = new Collection<DomainObjectModelViewBase>();
			if (!areaModelViewDataContext.IsLeaf)
			{
				List<AreaModelView> list = null;
				foreach (AreaModelView areaModelView2 in areaModelViewDataContext.AreaModelViewCollection)
				{
					if (areaModelView2.IsLeaf)
					{
						list = new List<AreaModelView>();
						list.Add(areaModelView2);
					}
					else
					{
						list = areaModelView2.ChildLeafAreaModelViewList;
					}
					// flag is set at the first passing device and breaks out of all three nested
					// loops, so a child area is added once.
					bool flag = false;
					if (list != null)
					{
						foreach (AreaModelView areaModelView3 in list)
						{
							foreach (DeviceGroupModelViewBase deviceGroupModelViewBase in areaModelView3.DeviceGroupModelViewCollection)
							{
								foreach (DeviceModelViewBase deviceModelViewBase in deviceGroupModelViewBase.DeviceModelViewCollection)
								{
									if (DoesDevicePassFilter(deviceModelViewBase, showAssignedItems, selectedFilterOption, selectedQSDeviceFilterOption, null))
									{
										flag = true;
										break;
									}
								}
								if (flag)
								{
									break;
								}
							}
							if (flag)
							{
								break;
							}
						}
					}
					if (flag)
					{
						collection.Add(areaModelView2);
					}
				}
			}
			else
			{
				foreach (DeviceGroupModelViewBase deviceGroupModelViewBase2 in areaModelViewDataContext.DeviceGroupModelViewCollection)
				{
					foreach (DeviceModelViewBase deviceModelViewBase2 in deviceGroupModelViewBase2.DeviceModelViewCollection)
					{
						if (DoesDevicePassFilter(deviceModelViewBase2, showAssignedItems, selectedFilterOption, selectedQSDeviceFilterOption, null))
						{
							collection.Add(deviceModelViewBase2);
						}
					}
				}
			}
			return collection;
		}

		/// <summary>
		/// Decides using only the first switch leg controller: its zone's shade fixture must use
		/// Quantum communication for QS and myRoom options, or WaveRF for RF options. A device with
		/// no controllers, or any other option, gives false.
		/// </summary>
		public static bool IsDeviceLinkAssignableShade(DeviceModelViewBase device, LinkAssignableItemType selectedFilterOption)
		{
			if (device.SwitchLegControllerModelViewCollection.Count > 0)
			{
				switch (selectedFilterOption)
				{
				case LinkAssignableItemType.QSDevices:
				case LinkAssignableItemType.StandAloneQSDevices:
				case LinkAssignableItemType.myRoomPrimeDevices:
				case LinkAssignableItemType.myRoomPlusDevices:
					if (device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null && (device.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Quantum)
					{
						return true;
					}
					return false;
				case LinkAssignableItemType.HWQSRFDevices:
				case LinkAssignableItemType.RA2RFDevices:
					if (device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null && (device.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.WaveRF)
					{
						return true;
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Link-type counterpart of the shade check. It also requires a QS shade device class and
		/// groups link types into those that need Quantum shades and those that need WaveRF shades.
		/// </summary>
		public static bool IsDeviceLinkCompatibleShade(DeviceModelViewBase device, LinkType linkType)
		{
			if (device != null && device.DeviceClassType.IsDeviceClassForQSShade() && device.SwitchLegControllerModelViewCollection.Count > 0)
			{
				switch (linkType)
				{
				case LinkType.Quantum:
				case LinkType.StandAloneQS:
				case LinkType.panelPowerSupplyWireless:
				case LinkType.MyRoomPrime:
				case LinkType.MyRoomPlus:
				case LinkType.quantumRTISystem:
				case LinkType.myRoomPlusIP:
					if (device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null && (device.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.Quantum)
					{
						return true;
					}
					return false;
				case LinkType.wave_rf:
				case LinkType.RadioRA2:
				case LinkType.MyRoomRF:
				case LinkType.wave_adaptive:
				case LinkType.wave_adaptiveV2:
					if (device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null && (device.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType == ShadeCommunicationType.WaveRF)
					{
						return true;
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Options without a single link type, such as All, return Unknown.
		/// </summary>
		private static LinkType GetLinkTypeFromLinkAssignableItemType(LinkAssignableItemType linkAssignebleItemType)
		{
			switch (linkAssignebleItemType)
			{
			case LinkAssignableItemType.StandAloneQSDevices:
				return LinkType.StandAloneQS;
			case LinkAssignableItemType.QSDevices:
				// QSDevices maps to quantum for Quantum, stand-alone and myRoom products, and to
				// quantumRTISystem for all other products.
				if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
				{
					return LinkType.quantumRTISystem;
				}
				return LinkType.Quantum;
			case LinkAssignableItemType.DBI:
				return LinkType.Dbi;
			case LinkAssignableItemType.HwqsPowerPanel:
				return LinkType.HwqsPowerPanel;
			case LinkAssignableItemType.HWQSRFDevices:
				return LinkType.wave_rf;
			case LinkAssignableItemType.MyRoomRF:
				return LinkType.MyRoomRF;
			case LinkAssignableItemType.PowerPanel:
				return LinkType.PowerPanel;
			case LinkAssignableItemType.MyRoomPowerPanel:
				return LinkType.MyRoomPowerPanel;
			case LinkAssignableItemType.RA2RFDevices:
				return LinkType.RadioRA2;
			case LinkAssignableItemType.myRoomPrimeDevices:
				return LinkType.MyRoomPrime;
			case LinkAssignableItemType.myRoomPlusDevices:
				return LinkType.MyRoomPlus;
			case LinkAssignableItemType.ETPRFDevices:
				return LinkType.EnergiTriPakRF;
			case LinkAssignableItemType.LimelightConnectionDevices:
				return LinkType.LimelightRF;
			case LinkAssignableItemType.OblaniaNetDevices:
				return LinkType.OblaniaNet;
			case LinkAssignableItemType.WirelessPegasus:
				return LinkType.Pegasus;
			default:
				return LinkType.Unknown;
			}
		}
	}
}
