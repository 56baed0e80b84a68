/*
 * Turns whatever a PoE port is linked to into a report item: switch ports, processors and
 * touch-screen or other control-station devices. Each public method fills a PoEConnectedItemData
 * with ids, paths, localized labels, device type and floor name, then sets the connection type
 * that decides how the link is drawn. ConnectedToId ties each item back to the port or device it
 * hangs from. Building-network items have no source and use port 0.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
	public class PoEConnectedItemDataGenerator
	{
        /// <summary>
        /// Used as ConnectedToId for building-network items, which have no source port.
        /// </summary>
        private const uint BuildingNetworkSourcePort = 0;

		public static IPoEConnectedItem GenerateConnectedItemAssignToData(PoEPort port, uint connectedToId)
		{
			var itemData = CreateConnectedItemFromPort(port, connectedToId);
			itemData.ConnectionType = PoEReportConnectionType.PoEPort;
			return itemData;
		}
		
		public static IPoEConnectedItem GenerateConnectedItemPoEConnectableData(IPoEPortConnectable portConnectable, uint connectedToId)
		{
			// The cast expects every IPoEPortConnectable to be a ProjectDomainObjectBase. Object
			// types other than the three cases below leave itemData null, and null is returned.
			var domainObjectBase = (ProjectDomainObjectBase)portConnectable;
			PoEConnectedItemData itemData = null;

			switch (domainObjectBase.ObjectType)
			{
				case ObjectType.Processor:
					var parent = (ProjectDomainObjectBase)domainObjectBase.BelridorParent;
					// A processor is labelled by its parent panel with "Panel:" and "Location:"
					// prefixes. ConnectionType is ProcInSidePanel when the port it is assigned to
					// sits in that same panel, and PowerDrawingDevice when the cable comes from
					// another panel's switch.
					itemData = new PoEConnectedItemData
					{
						Id = domainObjectBase.Id,
						Name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DisplayName_Panel) + ": " + parent.Name,
						ParentFullPath = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id_3027_Location) + ": " + DOPathSplitter.GetFullPathWithoutRootArea(parent),
						ParentId = parent.Id,
						FullPath = DOPathSplitter.GetFullPathWithoutRootArea(domainObjectBase),
						ConnectionType = parent.Equals(((Processor)domainObjectBase).PoEPortAssignedTo.GetAncestorObject(ObjectType.Panel))? PoEReportConnectionType.ProcInSidePanel : PoEReportConnectionType.PowerDrawingDevice,
                        DeviceType = PoEReportDataHelper.GetPoEDeviceType(domainObjectBase as EnclosureDevice),
						ConnectedToId = connectedToId,
						FloorName = GetParentFloorName(parent)
					};

                    // With more than one processor system, the system name goes on its own line
                    // above the panel label, e.g. "System: A", a new line, then "Panel: P1".
                    if (PoEReportDataHelper.ProcessorSystemCount > 1 && (domainObjectBase as Processor).ProcessorSystemAssignedTo is ProcessorSystem processorSystem)
                    {
                        var processorSystemName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id_3149_System) + ": " + processorSystem.Name;
                        itemData.Name = processorSystemName + System.Environment.NewLine + itemData.Name;
                    }
					break;

				case ObjectType.PoEPort:
					itemData = CreateConnectedItemFromPort(portConnectable as PoEPort, connectedToId);
					itemData.ConnectionType = PoEReportConnectionType.PoEPort;
					break;

				case ObjectType.ControlStationDevice:
					itemData = CreateConnectedItemFromDevice(domainObjectBase as DomainDeviceBase, connectedToId);
					itemData.ConnectionType = PoEReportConnectionType.PowerDrawingDevice;
					break;

			}
			
			return itemData;
		}

		public static IPoEConnectedItem GenerateConnectedItemBuildingNetworkData(PoEPort port)
		{
            var itemData = CreateConnectedItemFromPort(port, BuildingNetworkSourcePort);
			itemData.ConnectionType = PoEReportConnectionType.BuildingNetwork;
			return itemData;
		}

		private static PoEConnectedItemData CreateConnectedItemFromPort(PoEPort port, uint connectedToId)
		{
			var itemData = new PoEConnectedItemData();
			itemData.ConnectedToId = connectedToId;

			// The port's parent is its switch, despite the variable name, so ParentId and
			// ParentFullPath describe the switch. The PoESwitch casts below rely on this.
			var panel = (ProjectDomainObjectBase)port.BelridorParent;

			itemData.Id = port.Id;
			itemData.PortNumber = port.Number;
			itemData.Name = port.Name;
			itemData.ParentFullPath = DOPathSplitter.GetFullPathWithoutRootArea(panel);
			itemData.ParentId = panel.Id;
			itemData.FullPath = DOPathSplitter.GetFullPathWithoutRootArea(port);
			// LTE maps to LTEModem and InputPOESwitch keeps its own type. Every other switch type,
			// including EmergencyPortsSwitch, is reported as PoESwitch here, unlike the mapping in
			// PoEDeviceDataGenerator.GetPoEDeviceType.
			if ((port.BelridorParent as PoESwitch).SwitchType == SwitchType.LTE)
			{
				itemData.DeviceType = PoEDeviceType.LTEModem;
			}
			else if ((port.BelridorParent as PoESwitch).SwitchType == SwitchType.InputPoESwitch)
			{
				itemData.DeviceType = PoEDeviceType.InputPOESwitch;
			}
			else
			{
				itemData.DeviceType = PoEDeviceType.PoESwitch;
			}			
			itemData.FloorName = GetParentFloorName(panel);

			return itemData;
		}

		private static PoEConnectedItemData CreateConnectedItemFromDevice(DomainDeviceBase device, uint connectedToId)
		{
			var itemData = new PoEConnectedItemData();
			var parent = (ProjectDomainObjectBase)device.BelridorParent;

			itemData.ConnectedToId = connectedToId;
			itemData.Id = device.Id;
			itemData.ModelNumber = device.BelridorModelNumber;
			itemData.Name = parent.Name;
			itemData.ParentFullPath = DOPathSplitter.GetFullPathWithoutRootArea(parent);
			itemData.ParentId = parent.Id;
			itemData.FullPath = DOPathSplitter.GetFullPathWithoutRootArea(device);
			itemData.ConnectionType = PoEReportConnectionType.PowerDrawingDevice;
			// Every device built here is typed as a touch-screen keypad, whatever its model.
			itemData.DeviceType = PoEDeviceType.ScarletMacawTouchScreenKeypad;
			itemData.FloorName = GetParentFloorName(device);

			// Only touch-screen control stations get the "System:", "Panel:" and "Location:"
			// prefixes. Other devices keep the bare parent name and path.
			if (device is ControlStationDevice controlStationDevice &&
				controlStationDevice.IsTouchScreenDevice)
			{
				if (controlStationDevice.ProcessorSystemAssignedTo != null)
				{
					// Gives a two-line label, e.g. "System: S1", a new line, then "Panel:
					// Kitchen".
					itemData.Name = $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id_3149_System)}: {controlStationDevice.ProcessorSystemAssignedTo.Name}" +
						$"{System.Environment.NewLine}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DisplayName_Panel)}: {itemData.Name}";
				}
				else
				{
					itemData.Name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DisplayName_Panel) + ": " + 
					    itemData.Name;
				}

				// Add "Location: " label for the  device
				itemData.ParentFullPath = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id_3027_Location) + ": " + itemData.ParentFullPath;
			}

			return itemData;
		}

		private static string GetParentFloorName(ProjectDomainObjectBase domainObjectBase)
		{
			var floorName = string.Empty;
			// Walks up to the nearest Area ancestor and asks it for its floor. The cast expects
			// such an ancestor to exist. When no floor is found, the name stays empty.
			var floor = ((Area)domainObjectBase.GetAncestorObject(ObjectType.Area)).GetParentFloor();
			if (floor != null)
			{
				floorName = floor.Name;
			}

			return floorName;
		}
	}
}
