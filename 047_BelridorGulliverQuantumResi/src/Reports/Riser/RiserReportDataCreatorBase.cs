/*
 * Builds the view-data tree for a riser diagram from the devices on a floor. GetDevicesData
 * collects the floor's graphical areas, or only the areas assigned to a riser. PopulateDevicesData
 * then sorts each visible device into a DevicesData bucket keyed by area: processor, radio module,
 * wireless, ancillary, link-connected or plain wired. Derived classes then call the panel builders
 * (GetOwnerAndLinksContainer, AddWiredLinkedDevices, AddNonWiredLinkedDevices) to nest
 * RiserViewData panels. Inside each panel, GetDevicesGroupedByQuantity folds equal devices into
 * one counted item, and GetRiserDeviceViewData turns each item into a styled, quantity-labelled
 * child.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
	/// <summary>
	/// Shared base for riser data creators; all panel and item styles come from the one
	/// configuration singleton held below.
	/// </summary>
	public abstract class RiserReportDataCreatorBase
	{
		/// <summary>
		/// Singleton instance, so every creator reads and changes the same configuration objects.
		/// </summary>
		protected FloorPlanShapeConfigurationManager floorPlanConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance;

		/// <summary>
		/// Implemented by derived classes to build the view data for one floor, optionally limited
		/// to one riser, beneath the given parent.
		/// </summary>
		public abstract IRiserViewData CreateGroupViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData);

		/// <summary>
		/// Adds the processor as a connection-owner item at the given grid cell, with its count set
		/// to the MultiplierCount of the Area it sits in. For example, an area with MultiplierCount
		/// 3 shows the processor with a quantity of 3.
		/// </summary>
		protected void AddProcessorViewData(uint rowId, uint columnId, RiserViewData ownerContainerViewData, ProjectDomainObjectBase owner)
		{
			Area area = owner.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area) as Area;
			IRiserViewData connectionOwnerViewData = GetConnectionOwnerViewData(owner, ownerContainerViewData, rowId, columnId, area.MultiplierCount);
			// Set after GetConnectionOwnerViewData, replacing the device configuration that
			// PopulateDeviceAdditionalInfo assigned there.
			connectionOwnerViewData.DrawingConfiguration = floorPlanConfiguration.RiserProcessorConfiguration;
			ownerContainerViewData.AddChildData(connectionOwnerViewData);
		}

		/// <summary>
		/// Creates one wrapper panel in the cell, holding two panels in fixed order: first the
		/// owner (processor) panel, then the links panel. Callers fill them later through the out
		/// parameters; index is passed unchanged to AddChildData to place the wrapper.
		/// </summary>
		protected void GetOwnerAndLinksContainer(RiserViewData riserCellContentViewData, out RiserViewData ownerContainerViewData, out RiserViewData linksContainerViewData, int? index = null)
		{
			RiserViewData riserViewData = new RiserViewData(RiserViewType.PanelView, riserCellContentViewData);
			riserCellContentViewData.AddChildData(riserViewData, index);
			ownerContainerViewData = new RiserViewData(RiserViewType.PanelView, riserViewData)
			{
				DrawingConfiguration = floorPlanConfiguration.RiserProcessorPanelConfiguration
			};
			linksContainerViewData = new RiserViewData(RiserViewType.PanelView, riserViewData);
			riserViewData.AddChildDataRange(ownerContainerViewData, linksContainerViewData);
		}

		/// <summary>
		/// Builds a panel holding grouped device items, falling back to the standard device panel
		/// style when no configuration is given. The panel is returned but not attached, so the
		/// caller must add it to parentContainerViewData.
		/// </summary>
		protected IRiserViewData GetDeviceContainer(IRiserViewData parentContainerViewData, string containerText, IEnumerable<ProjectDomainObjectBase> devices, Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration drawingConfiguration = null)
		{
			Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration configuration = drawingConfiguration ?? floorPlanConfiguration.RiserDevicePanelConfiguration;
			RiserViewData riserViewData = new RiserViewData(RiserViewType.PanelView, parentContainerViewData)
			{
				DrawingConfiguration = configuration,
				Text = containerText
			};
			AddDevicesInContainerViewData(riserViewData, devices);
			return riserViewData;
		}

		/// <summary>
		/// Groups the devices and ancillary model infos into counted items, turns each into view
		/// data, drops nulls and adds the rest in SortOrder. contextLink is passed through to the
		/// grouping step.
		/// </summary>
		protected void AddDevicesInContainerViewData(IRiserViewData deviceContainerViewData, IEnumerable<ProjectDomainObjectBase> devices = null, IEnumerable<ModelInfo> ancillaryDevicesModelInfo = null, Link contextLink = null)
		{
			IEnumerable<IRiserViewData> viewDataItems = from item in (from dxfDevice in GetDevicesGroupedByQuantity(devices, ancillaryDevicesModelInfo, contextLink)
				select GetRiserDeviceViewData(dxfDevice, deviceContainerViewData, dxfDevice.Quantity)).Where((IRiserViewData viewData) => viewData != null)
				orderby item.SortOrder
				select item;
			deviceContainerViewData.AddChildDataRange(viewDataItems.ToArray());
		}

		/// <summary>
		/// Counts ancillary model infos so that each one stands for its area's MultiplierCount
		/// units. For example, two equal model infos in an area with MultiplierCount 4 give one
		/// item: the first sets Quantity 4, the match adds 4, so the result is 8.
		/// </summary>
		private void AddAncillaryModelInfosWithMultiplierCountInContainer(IRiserViewData deviceContainerViewData, IDictionary<ProjectDomainObjectBase, IList<ModelInfo>> ancillaryDevicesModelInfo)
		{
			List<DeviceLocationControlIntentItem> dxfDeviceItems = new List<DeviceLocationControlIntentItem>();
			foreach (KeyValuePair<ProjectDomainObjectBase, IList<ModelInfo>> areaDevicePair in ancillaryDevicesModelInfo)
			{
				areaDevicePair.Value.ForEach(delegate(ModelInfo modelInfo)
				{
					// The key is cast to GraphicalArea when its ObjectType says so and to Area
					// otherwise, so keys of any other type throw here.
					int multiplierCount = ((areaDevicePair.Key.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.GraphicalArea) ? ((GraphicalArea)areaDevicePair.Key).MultiplierCount : ((Area)areaDevicePair.Key).MultiplierCount);
					AddOrUpdateDevice(dxfDeviceItems, new DeviceLocationControlIntentItem(modelInfo), multiplierCount);
				});
			}
			IRiserViewData[] viewDataItems = (from item in (from dxfDevice in (IEnumerable<DeviceLocationControlIntentItem>)dxfDeviceItems
				select GetRiserDeviceViewData(dxfDevice, deviceContainerViewData, dxfDevice.Quantity)).Where((IRiserViewData viewData) => viewData != null)
				orderby item.SortOrder
				select item).ToArray();
			deviceContainerViewData.AddChildDataRange(viewDataItems);
		}

		/// <summary>
		/// Merges new devices into a container that already has items. Items equal to an existing
		/// child raise that child's quantity and relabel it; the rest are appended, sorted only
		/// among themselves.
		/// </summary>
		protected void AddUpdateDevicesInContainerViewData(IRiserViewData deviceContainerViewData, IEnumerable<ProjectDomainObjectBase> devices, IEnumerable<ModelInfo> ancillaryDevicesModelInfo = null)
		{
			IList<DeviceLocationControlIntentItem> devicesGroupedByQuantity = GetDevicesGroupedByQuantity(devices, ancillaryDevicesModelInfo);
			List<DeviceLocationControlIntentItem> newDeviceItems = new List<DeviceLocationControlIntentItem>();
			foreach (DeviceLocationControlIntentItem item in devicesGroupedByQuantity)
			{
				RiserItemViewData riserItemViewData = deviceContainerViewData.ChildViewData.OfType<RiserItemViewData>().FirstOrDefault((RiserItemViewData childItem) => childItem.DeviceData.Equals(item));
				if (riserItemViewData != null)
				{
					UpdateDeviceItem(riserItemViewData.DeviceData, item, item.Quantity);
					// The text is rebuilt from the total after UpdateDeviceItem, not from the
					// added amount.
					riserItemViewData.Text = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30881, riserItemViewData.DeviceData.Quantity);
				}
				else
				{
					newDeviceItems.Add(item);
				}
			}
			IRiserViewData[] viewDataItems = (from sortedItem in (from dxfDevice in (IEnumerable<DeviceLocationControlIntentItem>)newDeviceItems
				select GetRiserDeviceViewData(dxfDevice, deviceContainerViewData, dxfDevice.Quantity)).Where((IRiserViewData viewData) => viewData != null)
				orderby sortedItem.SortOrder
				select sortedItem).ToArray();
			deviceContainerViewData.AddChildDataRange(viewDataItems);
		}

		/// <summary>
		/// Wraps a device as a connection owner at the given row and column and styles it like any
		/// device item, using quantity for its label.
		/// </summary>
		private IRiserViewData GetConnectionOwnerViewData(ProjectDomainObjectBase device, IRiserViewData parentViewData, uint rowId, uint columnId, int? quantity)
		{
			RiserConnectionOwnerViewData riserConnectionOwnerViewData = new RiserConnectionOwnerViewData(new DeviceLocationControlIntentItem(device), parentViewData, rowId, columnId);
			PopulateDeviceAdditionalInfo(riserConnectionOwnerViewData, quantity);
			return riserConnectionOwnerViewData;
		}

		/// <summary>
		/// Folds equal items, as defined by DeviceLocationControlIntentItem.Equals, into one entry,
		/// so order of first appearance is kept. Devices are added before ancillary model infos,
		/// and either collection may be null. Each later match adds 1 to the first entry's Quantity
		/// and joins its names.
		/// </summary>
		protected IList<DeviceLocationControlIntentItem> GetDevicesGroupedByQuantity(IEnumerable<ProjectDomainObjectBase> devices, IEnumerable<ModelInfo> ancillaryDevicesModelInfo = null, Link contextLink = null)
		{
			List<DeviceLocationControlIntentItem> dxfDeviceItems = new List<DeviceLocationControlIntentItem>();
			if (devices != null)
			{
				devices.ForEach(delegate(ProjectDomainObjectBase device)
				{
					DeviceLocationControlIntentItem deviceLocationControlIntentItem = new DeviceLocationControlIntentItem(device)
					{
						IsItemForRiser = true
					};
					if (deviceLocationControlIntentItem.IsDeviceContainer)
					{
						// Containers are marked so that equality also compares their child
						// devices; without this, two enclosures holding different devices could
						// merge.
						deviceLocationControlIntentItem.CheckChildDevicesForEquality = true;
					}
					AddOrUpdateDevice(dxfDeviceItems, deviceLocationControlIntentItem);
				});
			}
			if (ancillaryDevicesModelInfo != null)
			{
				ancillaryDevicesModelInfo.ForEach(delegate(ModelInfo modelInfo)
				{
					DeviceLocationControlIntentItem ancillaryDxfDevice = new DeviceLocationControlIntentItem(modelInfo);
					AddOrUpdateDevice(dxfDeviceItems, ancillaryDxfDevice);
				});
			}
			return dxfDeviceItems;
		}

		/// <summary>
		/// Collects categorized devices for a floor. With no riser, it takes every graphical area
		/// on the floor's sheets; with a riser, it takes only that riser's areas whose
		/// DefaultParentFloor is one of those sheets.
		/// </summary>
		protected virtual DevicesData GetDevicesData(Area floor, DomainObjects.Riser riser)
		{
			DevicesData devicesData = new DevicesData();
			List<GraphicalSheet> sheets = floor.GetGraphicalSheets();
			IEnumerable<GraphicalArea> graphicalAreas = null;
			graphicalAreas = ((riser == null) ? sheets.SelectMany((GraphicalSheet sheet) => sheet.GetGraphicalDomainObjects().OfType<GraphicalArea>()) : from ga in riser.GetAssignedGraphicalAreas()
				where sheets.Contains(ga.DefaultParentFloor)
				select ga);
			graphicalAreas.ForEach(delegate(GraphicalArea areaGDO)
			{
				// Areas with no visible devices and no visible interfaces or drivers are skipped
				// entirely, so they never appear in Areas.
				if (RiserUtility.GetVisibleDevicesForGraphicalArea(areaGDO).Any() || RiserUtility.GetVisibleInterfacesAndDriversForGraphicalArea(areaGDO).Any())
				{
					devicesData.Areas.Add(areaGDO);
					PopulateDevicesData(devicesData, areaGDO, RiserUtility.GetVisibleDevicesForGraphicalArea(areaGDO));
					RiserUtility.GetVisibleInterfacesAndDriversForGraphicalArea(areaGDO).ForEach(delegate(ModelInfo ancillaryMI)
					{
						devicesData.AddAncillaryModelInfo(areaGDO, ancillaryMI);
					});
				}
			});
			// Warehouse areas belong only to the full-floor view or the unspecified riser; a named
			// riser never includes them.
			if (riser == null || riser.IsUnspecifiedRiser)
			{
				IEnumerable<Area> warehouseAreas = from sheet in sheets
					where sheet.IsWareHouseAreaExist && (sheet.GetWarehouseArea().GetInterfacesAndDrivers().Any() || RiserUtility.GetVisibleDevicesForWarehouseArea(sheet.GetWarehouseArea()).Any())
					select sheet.GetWarehouseArea();
				PopulateWareHouseAreaDevices(devicesData, warehouseAreas);
			}
			return devicesData;
		}

		/// <summary>
		/// Adds each warehouse area with its visible devices and all its interfaces and drivers as
		/// ancillary model infos; unlike graphical areas, these are not filtered by visibility.
		/// </summary>
		protected virtual void PopulateWareHouseAreaDevices(DevicesData devicesData, IEnumerable<Area> warehouseAreas)
		{
			warehouseAreas.ForEach(delegate(Area area)
			{
				devicesData.Areas.Add(area);
				PopulateDevicesData(devicesData, area, RiserUtility.GetVisibleDevicesForWarehouseArea(area));
				area.GetInterfacesAndDrivers().ForEach(delegate(ModelInfo ancillaryMI)
				{
					devicesData.AddAncillaryModelInfo(area, ancillaryMI);
				});
			});
		}

		/// <summary>
		/// Builds the panel for devices wired on a specific link. Its border colour and dash come
		/// from the style of the link's first connection type. The configuration object is changed
		/// in place, so the override stays on it for any later user of the same instance.
		/// </summary>
		protected void AddWiredLinkedDevices(uint rowId, uint columnId, RiserViewData devicesContainerPanel, Link link, IList<ProjectDomainObjectBase> devices, RiserPanelViewConfiguration configuration)
		{
			IShapeData connectionShapeStyle = RiserStyleFactory.GetConnectionShapeStyle(link.ConnectionTypes.FirstOrDefault());
			configuration.Border.OverrideBorderColor(connectionShapeStyle.BorderColor);
			configuration.Border.OverrideBorderStyle(connectionShapeStyle.DashWidth, connectionShapeStyle.DashOffset);
			RiserConnectedPanelViewData riserConnectedPanelViewData = new RiserConnectedPanelViewData(link, devicesContainerPanel, rowId, columnId)
			{
				AnnotationData = RiserConnectedItemAnnotationData.GetAnnotationData(link, configuration),
				DrawingConfiguration = configuration
			};
			devicesContainerPanel.AddChildData(riserConnectedPanelViewData);
			AddDevicesInContainerViewData(riserConnectedPanelViewData, devices, null, link);
		}

		/// <summary>
		/// Link-type variant used when devices are grouped under a placeholder link type rather
		/// than an actual Link.
		/// </summary>
		protected void AddWiredLinkedDevices(uint rowId, uint columnId, RiserViewData devicesContainerPanel, LinkType linkType, IList<ProjectDomainObjectBase> devices, RiserPanelViewConfiguration configuration)
		{
			RiserConnectedPanelViewData containerForWiredLinkedDevices = GetContainerForWiredLinkedDevices(rowId, columnId, devicesContainerPanel, linkType, configuration);
			AddDevicesInContainerViewData(containerForWiredLinkedDevices, devices);
		}

		/// <summary>
		/// Creates and attaches an empty connected panel for a link type; only the border colour is
		/// overridden here, not the dash pattern.
		/// </summary>
		protected static RiserConnectedPanelViewData GetContainerForWiredLinkedDevices(uint rowId, uint columnId, RiserViewData devicesContainerPanel, LinkType linkType, RiserPanelViewConfiguration configuration)
		{
			IShapeData connectionShapeStyle = RiserStyleFactory.GetConnectionShapeStyle(linkType.GetLinkConnectionType());
			configuration.Border.OverrideBorderColor(connectionShapeStyle.BorderColor);
			RiserConnectedPanelViewData riserConnectedPanelViewData = new RiserConnectedPanelViewData(linkType, devicesContainerPanel, rowId, columnId)
			{
				AnnotationData = RiserConnectedItemAnnotationData.GetAnnotationData(linkType.GetLinkConnectionType(), configuration),
				DrawingConfiguration = configuration
			};
			devicesContainerPanel.AddChildData(riserConnectedPanelViewData);
			return riserConnectedPanelViewData;
		}

		/// <summary>
		/// Adds the panels for devices that are not under a link. With parentArea set, it reads
		/// only that area's buckets and uses the per-area panel styles. With null, it merges every
		/// area's buckets and uses the "ByNone" styles. Panels are added in fixed order: wireless,
		/// radio module, ancillary, then the remaining wired devices, and empty groups produce no
		/// panel.
		/// </summary>
		protected void AddNonWiredLinkedDevices(DevicesData devicesData, RiserViewData devicesContainerPanel, ProjectDomainObjectBase parentArea = null)
		{
			IEnumerable<ProjectDomainObjectBase> ungroupedWirelessDevices;
			IEnumerable<ProjectDomainObjectBase> ungroupedLimelightDevices;
			IEnumerable<ProjectDomainObjectBase> ungroupedAncillaryDevices;
			IEnumerable<ModelInfo> ancillaryModelInfos;
			IEnumerable<ProjectDomainObjectBase> ungroupedDevices;
			Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration devicePanelConfiguration;
			Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration linkConnectablePanelConfiguration;
			// A missing dictionary key means the area has nothing in that category, so an empty
			// list is used instead of throwing.
			if (parentArea != null)
			{
				ungroupedWirelessDevices = (devicesData.WirelessDevies.ContainsKey(parentArea) ? devicesData.WirelessDevies[parentArea] : new List<ProjectDomainObjectBase>());
				ungroupedLimelightDevices = (devicesData.LimelightDevices.ContainsKey(parentArea) ? devicesData.LimelightDevices[parentArea] : new List<ProjectDomainObjectBase>());
				ungroupedAncillaryDevices = (devicesData.AncillaryDevices.ContainsKey(parentArea) ? devicesData.AncillaryDevices[parentArea] : new List<ProjectDomainObjectBase>());
				ancillaryModelInfos = (devicesData.AncillaryModelInfos.ContainsKey(parentArea) ? devicesData.AncillaryModelInfos[parentArea] : new List<ModelInfo>());
				ungroupedDevices = (devicesData.WiredDevices.ContainsKey(parentArea) ? devicesData.WiredDevices[parentArea] : new List<ProjectDomainObjectBase>());
				devicePanelConfiguration = floorPlanConfiguration.RiserDevicePanelConfiguration;
				linkConnectablePanelConfiguration = floorPlanConfiguration.RiserLinkConnectablePanelConfiguration;
			}
			else
			{
				ungroupedWirelessDevices = devicesData.WirelessDevies.SelectMany((KeyValuePair<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> kvp) => kvp.Value);
				ungroupedLimelightDevices = devicesData.LimelightDevices.SelectMany((KeyValuePair<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> kvp) => kvp.Value);
				ungroupedAncillaryDevices = devicesData.AncillaryDevices.SelectMany((KeyValuePair<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> kvp) => kvp.Value);
				ancillaryModelInfos = devicesData.AncillaryModelInfos.SelectMany((KeyValuePair<ProjectDomainObjectBase, IList<ModelInfo>> kvp) => kvp.Value);
				ungroupedDevices = devicesData.WiredDevices.SelectMany((KeyValuePair<ProjectDomainObjectBase, IList<ProjectDomainObjectBase>> map) => map.Value);
				devicePanelConfiguration = floorPlanConfiguration.RiserDevicePanelConfigurationByNone;
				linkConnectablePanelConfiguration = floorPlanConfiguration.RiserLinkConnectablePanelConfigurationByNone;
			}
			if (ungroupedWirelessDevices.Any())
			{
				IRiserViewData wirelessDeviceContainer = GetDeviceContainer(devicesContainerPanel, string.Empty, ungroupedWirelessDevices, devicePanelConfiguration);
				devicesContainerPanel.AddChildData(wirelessDeviceContainer);
			}
			if (ungroupedLimelightDevices.Any())
			{
				IRiserViewData limelightDeviceContainer = GetDeviceContainer(devicesContainerPanel, string.Empty, ungroupedLimelightDevices, linkConnectablePanelConfiguration);
				// The annotation is built for the FullRangeLuminaireSystem link type and needs
				// devicePanelConfiguration to be a RiserPanelViewConfiguration, or the cast
				// throws.
				limelightDeviceContainer.AnnotationData = RiserConnectedItemAnnotationData.GetAnnotationData(LinkType.FullRangeLuminaireSystem.GetLinkConnectionType(), (RiserPanelViewConfiguration)devicePanelConfiguration);
				devicesContainerPanel.AddChildData(limelightDeviceContainer);
			}
			if (ungroupedAncillaryDevices.Any() || ancillaryModelInfos.Any())
			{
				RiserViewData riserViewData = new RiserViewData(RiserViewType.PanelView, devicesContainerPanel)
				{
					DrawingConfiguration = devicePanelConfiguration
				};
				devicesContainerPanel.AddChildData(riserViewData);
				// Per area, the model infos count once each. Merged across areas, they go through
				// the multiplier path so each area's MultiplierCount scales its own infos before
				// they are combined.
				if (parentArea != null)
				{
					AddDevicesInContainerViewData(riserViewData, ungroupedAncillaryDevices, ancillaryModelInfos);
				}
				else
				{
					AddDevicesInContainerViewData(riserViewData, ungroupedAncillaryDevices);
					AddAncillaryModelInfosWithMultiplierCountInContainer(riserViewData, devicesData.AncillaryModelInfos);
				}
			}
			if (ungroupedDevices.Any())
			{
				IRiserViewData wiredDeviceContainer = GetDeviceContainer(devicesContainerPanel, string.Empty, ungroupedDevices, devicePanelConfiguration);
				devicesContainerPanel.AddChildData(wiredDeviceContainer);
			}
		}

		/// <summary>
		/// Puts each device into exactly one bucket for the area, checking in priority order.
		/// Ancillary model infos such as controllers and power supplies are recorded for every
		/// device first, whatever bucket the device lands in.
		/// </summary>
		protected void PopulateDevicesData(DevicesData devicesData, ProjectDomainObjectBase area, IEnumerable<ProjectDomainObjectBase> devices)
		{
			devices.ForEach(delegate(ProjectDomainObjectBase domainObject)
			{
				GetAncillaryDeviceModelInfo(domainObject).ForEach(delegate(ModelInfo ancillaryModelInfo)
				{
					devicesData.AddAncillaryModelInfo(area, ancillaryModelInfo);
				});
				if (IsCommercialProcessor(domainObject))
				{
					devicesData.AddProcessor(area, domainObject);
				}
				else if (RiserUtility.IsVisibleLimeLightRadioModule(domainObject))
				{
					devicesData.AddLimelightDevice(area, domainObject);
				}
				else if (IsWireless(domainObject) && !RiserUtility.IsCCXorKNETConnectableDevice(domainObject))
				{
					devicesData.AddWirelessDevice(area, domainObject);
				}
				else if (IsAncillaryDevice(domainObject) || IsLUTELIAddedAsAncillaryDevice(domainObject))
				{
					devicesData.AddAncillaryDevice(area, domainObject);
				}
				else
				{
					// Reached only by devices in none of the earlier categories; anything that
					// cannot be tied to a link ends in the wired bucket.
					bool isLinkConnected = false;
					ConnectionInfo connectionInfo = ((IGraphicalDomainObject)domainObject.DefaultAssignedGraphicalObject).ConnectionInfo;
					if (connectionInfo != null)
					{
						if (RiserPlaceHolderLinkHelper.CreatePlaceHolderLinks)
						{
							LinkType placeHolderLinkType = RiserPlaceHolderLinkHelper.GetPlaceHolderLinkType(connectionInfo);
							// The zero value of LinkType means the helper found no placeholder
							// type, so the device stays unlinked.
							if (placeHolderLinkType != 0)
							{
								devicesData.AddLinkConnectedDevice(placeHolderLinkType, area, domainObject);
								isLinkConnected = true;
							}
						}
						else
						{
							// A direct processor wired link is preferred; only if none supports
							// canvas connections are links reached through the connected
							// connectables searched.
							Link link = connectionInfo.GetProcessorWiredLinkConnections().OfType<Link>().FirstOrDefault((Link l) => l.LinkInfo.LinkType.IsCanvasConnectionSupported());
							if (link == null)
							{
								link = connectionInfo.GetConnectedConnectables().SelectMany((IConnectable c) => c.ConnectedTo()).OfType<Link>()
									.FirstOrDefault((Link l) => l.LinkInfo.LinkType.IsCanvasConnectionSupported());
							}
							if (link != null)
							{
								// For wall-station enclosures, the link found above only confirms
								// the device is linked; placement follows the children's
								// power-supply link associations instead.
								if (domainObject is Enclosure enclosure && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.WallStation)
								{
									var deviceLinkPairs = enclosure.ObservableEnclosureDevices.SelectMany((EnclosureDevice childDevice) => from psla in childDevice.ObservablePowerSupplyLinkAssociations
										select new { Device = childDevice, Link = psla.LinkAssignedTo });
									IEnumerable<Link> distinctLinks = deviceLinkPairs.Select(pair => pair.Link).Distinct();
									// The whole enclosure goes under one link only when every
									// child has at least one association and all of them point to
									// one link. Otherwise each (child, link) pair is added, so a
									// child with two associations appears under both links, and a
									// child with none adds nothing here.
									if (enclosure.ObservableEnclosureDevices.All((EnclosureDevice childDevice) => deviceLinkPairs.Any(pair => pair.Device == childDevice)) && distinctLinks.Count() == 1)
									{
										devicesData.AddLinkConnectedDevice(distinctLinks.First(), area, enclosure);
									}
									else
									{
										foreach (var item in deviceLinkPairs)
										{
											devicesData.AddLinkConnectedDevice(item.Link, area, item.Device);
										}
									}
									isLinkConnected = true;
								}
								else
								{
									devicesData.AddLinkConnectedDevice(link, area, domainObject);
									isLinkConnected = true;
								}
							}
						}
					}
					if (!isLinkConnected)
					{
						devicesData.AddWiredDevice(area, domainObject);
					}
				}
			});
		}

		/// <summary>
		/// Counts one more unit when an equal item already exists and otherwise stores the new item
		/// with its own Quantity. Derived classes may override this to change what counts as a
		/// match.
		/// </summary>
		protected virtual void AddOrUpdateDevice(List<DeviceLocationControlIntentItem> dxfDeviceItems, DeviceLocationControlIntentItem dxfDevice)
		{
			DeviceLocationControlIntentItem deviceLocationControlIntentItem = dxfDeviceItems.FirstOrDefault((DeviceLocationControlIntentItem item) => item.Equals(dxfDevice));
			if (deviceLocationControlIntentItem != null)
			{
				UpdateDeviceItem(deviceLocationControlIntentItem, dxfDevice, 1);
			}
			else
			{
				dxfDeviceItems.Add(dxfDevice);
			}
		}

		/// <summary>
		/// Like the overload above, but both a match and a new item count quantity units. For
		/// example, a new item with quantity 4 starts at 4 regardless of its prior value.
		/// </summary>
		protected void AddOrUpdateDevice(List<DeviceLocationControlIntentItem> dxfDeviceItems, DeviceLocationControlIntentItem dxfDevice, int quantity)
		{
			DeviceLocationControlIntentItem deviceLocationControlIntentItem = dxfDeviceItems.FirstOrDefault((DeviceLocationControlIntentItem item) => item.Equals(dxfDevice));
			if (deviceLocationControlIntentItem != null)
			{
				UpdateDeviceItem(deviceLocationControlIntentItem, dxfDevice, quantity);
				return;
			}
			dxfDevice.Quantity = quantity;
			dxfDeviceItems.Add(dxfDevice);
		}

		/// <summary>
		/// Adds quantity to the matched item and joins the new item's names into its three name
		/// fields, so the label lists every merged device.
		/// </summary>
		private static void UpdateDeviceItem(DeviceLocationControlIntentItem matchedDxfDevice, DeviceLocationControlIntentItem newDxfDevice, int quantity)
		{
			matchedDxfDevice.Quantity += quantity;
			matchedDxfDevice.Name = ReportUtilities.ConcatItemNames(matchedDxfDevice.Name, newDxfDevice.Name);
			matchedDxfDevice.ParentAreaName = ReportUtilities.ConcatItemNames(matchedDxfDevice.ParentAreaName, newDxfDevice.ParentAreaName);
			matchedDxfDevice.NameWithParentArea = ReportUtilities.ConcatItemNames(matchedDxfDevice.NameWithParentArea, newDxfDevice.NameWithParentArea);
		}

		/// <summary>
		/// An enclosure holding devices that is marked as a container becomes a bordered group: its
		/// title is the upper-cased base name plus the quantity text, and its children are its
		/// devices grouped by quantity. Anything else becomes a single styled item.
		/// </summary>
		protected IRiserViewData GetRiserDeviceViewData(DeviceLocationControlIntentItem deviceItem, IRiserViewData parentViewData, int? quantity)
		{
			RiserItemViewData riserItemViewData = null;
			if (deviceItem.DomainObject != null && deviceItem.DomainObject.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.Enclosure)
			{
				Enclosure enclosure = (Enclosure)deviceItem.DomainObject;
				if (enclosure.ObservableEnclosureDevices.Any() && deviceItem.IsDeviceContainer)
				{
					riserItemViewData = new RiserItemViewData(deviceItem, parentViewData)
					{
						DrawingConfiguration = floorPlanConfiguration.RiserDeviceGroupConfiguration,
						IsBorderVisible = true
					};
					// A null quantity uses a different localized string, with no count in it.
					string quantityText = (quantity.HasValue ? BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30881, quantity.Value) : BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30882));
					string baseName = enclosure.GetBaseName();
					baseName = (string.IsNullOrEmpty(baseName) ? string.Empty : baseName.ToUpperInvariant());
					riserItemViewData.Text = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30922, baseName, quantityText);
					foreach (DeviceLocationControlIntentItem childDeviceItem in GetDevicesGroupedByQuantity(enclosure.ObservableEnclosureDevices))
					{
						RiserItemViewData childViewData = new RiserItemViewData(childDeviceItem, parentViewData);
						// Each child is labelled with its own grouped count, not the enclosure's
						// quantity.
						PopulateDeviceAdditionalInfo(childViewData, childDeviceItem.Quantity);
						riserItemViewData.AddChildData(childViewData);
					}
				}
			}
			if (riserItemViewData == null)
			{
				riserItemViewData = new RiserItemViewData(deviceItem, parentViewData);
				PopulateDeviceAdditionalInfo(riserItemViewData, quantity);
			}
			return riserItemViewData;
		}

		/// <summary>
		/// Applies the device style, quantity label and decorator to an item. A null quantity
		/// instead shows a bordered item with the alternative text. The report preferences are read
		/// again on every call.
		/// </summary>
		private void PopulateDeviceAdditionalInfo(RiserItemViewData riserDeviceView, int? quantity)
		{
			riserDeviceView.DrawingConfiguration = floorPlanConfiguration.RiserDeviceConfiguration;
			if (quantity.HasValue)
			{
				riserDeviceView.Text = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30881, quantity.Value);
			}
			else
			{
				riserDeviceView.IsBorderVisible = true;
				riserDeviceView.Text = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)30882);
			}
			PreferenceEnumerations.RiserReportOptions riserReportOptions = (PreferenceEnumerations.RiserReportOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "RiserReportOptions", PreferenceTypes.Enum);
			if ((RiserGroupBy)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "RiserReportGroupBy") == RiserGroupBy.RoomType)
			{
				// When grouping by room type, these two lines clear the option flag bits with
				// values 2 and 8, since -3 is ~2 and -9 is ~8 in two's complement.
				riserReportOptions &= unchecked((PreferenceEnumerations.RiserReportOptions)(-3));
				riserReportOptions &= unchecked((PreferenceEnumerations.RiserReportOptions)(-9));
			}
			riserDeviceView.DeviceDecoratorStyle = DeviceDecoratorStyle.GetStyleForRiserOptions(riserReportOptions);
			// Only non-wireless connectable devices get a wiring layer. It is named after the
			// first link connection type other than HWQS; when there is none, the style's layer is
			// left as it is.
			if (riserDeviceView.DeviceData.DomainObject is IConnectableOwner connectableOwner && !IsWireless(riserDeviceView.DeviceData.DomainObject))
			{
				ConnectionType connectionType = connectableOwner.GetConnectables().SelectMany((IConnectable c) => c.ConnectionTypes).FirstOrDefault((ConnectionType ct) => ct is LinkConnection && ct != LinkConnection.HWQS);
				if (connectionType != null)
				{
					riserDeviceView.DeviceDecoratorStyle.WiringLayer = new DxfLayerInfo(RiserStyleFactory.GetLayerName(connectionType));
				}
			}
		}

		/// <summary>
		/// Lists the extra models a device needs: a control station's fan coil controller, a
		/// sensor's power supply, or per-device extras for an enclosure or enclosure device. Other
		/// object types yield an empty list.
		/// </summary>
		private IEnumerable<ModelInfo> GetAncillaryDeviceModelInfo(ProjectDomainObjectBase device)
		{
			List<ModelInfo> ancillaryDeviceModelInfos = new List<ModelInfo>();
			switch (device.ObjectType)
			{
			case Infrastructure.DomainObjectFramework.ObjectType.ControlStation:
			{
				ControlStationDevice controlStationDevice = ((ControlStation)device).ObservableControlStationDevices[0];
				// The controller is skipped only for a thermostat with no HVAC controller; every
				// other device class always adds it.
				if (controlStationDevice.DeviceClassType != Infrastructure.DomainObjectFramework.DeviceClass.Thermostat || controlStationDevice.DoesHVACControllerExistsForThermostat(Infrastructure.DomainObjectFramework.DeviceClass.Thermostat))
				{
					ancillaryDeviceModelInfos.Add(((ControlStation)device).ObservableControlStationDevices[0].SelectedFanCoilUnitController);
				}
				break;
			}
			case Infrastructure.DomainObjectFramework.ObjectType.Sensor:
				ancillaryDeviceModelInfos.Add(((Sensor)device).VoltageCompatiblePowerSupplyingDevice);
				break;
			case Infrastructure.DomainObjectFramework.ObjectType.Enclosure:
				(device as Enclosure).ObservableEnclosureDevices.ForEach(delegate(EnclosureDevice ed)
				{
					ancillaryDeviceModelInfos.AddRange(GetAncillaryModelInfos(ed));
				});
				break;
			case Infrastructure.DomainObjectFramework.ObjectType.EnclosureDevice:
			{
				EnclosureDevice enclosureDevice = device as EnclosureDevice;
				ancillaryDeviceModelInfos.AddRange(GetAncillaryModelInfos(enclosureDevice));
				break;
			}
			}
			return ancillaryDeviceModelInfos;
		}

		/// <summary>
		/// Returns the LUTELI power pack result first, then the transformer when one is required.
		/// </summary>
		private List<ModelInfo> GetAncillaryModelInfos(EnclosureDevice enclosureDevice)
		{
			List<ModelInfo> modelInfos = new List<ModelInfo>();
			modelInfos.Add(GetPowPakForLUTELI(enclosureDevice));
			ModelInfo transformerModelIfRequired = enclosureDevice.GetTransformerModelIfRequired();
			if (transformerModelIfRequired != null)
			{
				modelInfos.Add(transformerModelIfRequired);
			}
			return modelInfos;
		}

		/// <summary>
		/// For a LUTELI device, returns the model of the first available option whose first family
		/// category is PowPakClassic; any other device type, or no such option, gives null.
		/// </summary>
		private ModelInfo GetPowPakForLUTELI(EnclosureDevice enclosureDevice)
		{
			if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LUTELI)
			{
				AvailableOption availableOption = enclosureDevice.GetAvailableOptions().FirstOrDefault((AvailableOption option) => option.AvailableOptionalModelInfo != null && option.AvailableOptionalModelInfo.FamilyCategoryInfoList.Any() && option.AvailableOptionalModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PowPakClassic);
				if (availableOption != null)
				{
					return availableOption.AvailableOptionalModelInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Decides in a fixed order, and the first test that matches wins. Wireless input sensor
		/// types, or link connections that are all wireless, mean wireless. Then any template model
		/// with a wired link means not wireless, even if it also has a wireless link. Then wireless
		/// template links, wireless sensor associations or UnGroupedWireless mean wireless.
		/// </summary>
		private bool IsWireless(ProjectDomainObjectBase domainObject)
		{
			IEnumerable<DeviceTemplateBase> associatedTemplate = ((IGraphicalDomainObject)domainObject.DefaultAssignedGraphicalObject).GetAssociatedTemplate().OfType<DeviceTemplateBase>();
			IGraphicalDomainObject graphicalDomainObject = (IGraphicalDomainObject)domainObject.DefaultAssignedGraphicalObject;
			if (graphicalDomainObject.ConnectionInfo.ConnectableConnectionTypes.OfType<InputConnection>().Any((InputConnection connType) => connType.SensorTypes.IsWireless()))
			{
				return true;
			}
			IEnumerable<LinkConnection> linkConnections = graphicalDomainObject.ConnectionInfo.ConnectableConnectionTypes.OfType<LinkConnection>();
			// Any() is needed because All() is true for an empty sequence, which would make
			// devices with no link connections count as wireless.
			if (linkConnections.Any() && linkConnections.All((LinkConnection connType) => connType.IsWirelessLinkConnection()))
			{
				return true;
			}
			if (associatedTemplate.Any((DeviceTemplateBase item) => item.ModelInfo.IsModelValidFor((ModelInfo mi) => mi.LinkNodeInfoList.Any((LinkNodeInfo ln) => ln.LinkInfoList.Any((LinkInfo info) => info.LinkType.IsWired())))))
			{
				return false;
			}
			if (associatedTemplate.Any((DeviceTemplateBase item) => item.ModelInfo.IsModelValidFor((ModelInfo mi) => mi.LinkNodeInfoList.Any((LinkNodeInfo ln) => ln.LinkInfoList.Any((LinkInfo info) => info.LinkType.IsWirelessLinkConnection())))))
			{
				return true;
			}
			if (associatedTemplate.Any((DeviceTemplateBase item) => item.ModelInfo.DeviceSensorAssociationInfoList.Any((DeviceSensorAssociationInfo association) => association.SensorTypes.IsWireless()) || item.ModelInfo.SystemTypes == SystemTypes.UnGroupedWireless))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only enclosures can be commercial processors, and an enclosure with HasMyRoomProcessor
		/// is excluded even when IsProcessor is true.
		/// </summary>
		private bool IsCommercialProcessor(ProjectDomainObjectBase device)
		{
			if (device.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.Enclosure)
			{
				Enclosure enclosure = (Enclosure)device;
				return enclosure.IsProcessor && !enclosure.HasMyRoomProcessor;
			}
			return false;
		}

		/// <summary>
		/// Processor enclosures are never ancillary. Other connectable devices are ancillary when
		/// none of their link connections can be drawn on the canvas. Objects that are not
		/// IConnectableOwner never are.
		/// </summary>
		private bool IsAncillaryDevice(ProjectDomainObjectBase device)
		{
			if (device is Enclosure enclosure && enclosure.IsProcessor)
			{
				return false;
			}
			if (device is IConnectableOwner connectableOwner)
			{
				return !connectableOwner.GetConnectables().SelectMany((IConnectable conable) => conable.ConnectionTypes.OfType<LinkConnection>()).Any((LinkConnection lc) => lc.IsSupportedLinkConnectionOnCanvas());
			}
			return false;
		}

		/// <summary>
		/// For an enclosure only its first device is tested, and an empty enclosure is never
		/// treated this way.
		/// </summary>
		private bool IsLUTELIAddedAsAncillaryDevice(ProjectDomainObjectBase device)
		{
			EnclosureDevice enclosureDevice = null;
			if (device.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.Enclosure)
			{
				if (((Enclosure)device).ObservableEnclosureDevices.Any())
				{
					enclosureDevice = ((Enclosure)device).ObservableEnclosureDevices[0];
				}
			}
			else if (device.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.EnclosureDevice)
			{
				enclosureDevice = (EnclosureDevice)device;
			}
			bool isAncillary = false;
			if (enclosureDevice != null && enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LUTELI)
			{
				if (RiserPlaceHolderLinkHelper.CreatePlaceHolderLinks)
				{
					// In placeholder mode, a LUTELI counts as ancillary when the project has no
					// panel or when its sensor has an assigned association.
					isAncillary = !RiserPlaceHolderLinkHelper.ProjectContainsPanel.Value || enclosureDevice.Sensor.ObservableAssignedDeviceSensorAssociation.Any();
				}
				else
				{
					// Otherwise it counts as ancillary only when it has no link to a
					// communications master device.
					isAncillary = enclosureDevice.LinkToCommunicationsMasterDevice == null;
				}
			}
			return isAncillary;
		}
	}
}
