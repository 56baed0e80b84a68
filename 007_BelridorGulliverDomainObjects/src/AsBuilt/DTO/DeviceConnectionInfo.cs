/*
 * Packages the result of a device-and-connections lookup. Each connectable becomes a
 * ConnectableDTO, and remote zones become ZoneDTOs under their original integer keys. Button
 * groups, engravings and remote area associations are copied into new lists. The device's name,
 * colour info id and optional engraving suggestion id are lifted from the device info.
 * ControlStationDeviceDTO exposes an instance of this as ConnectionOwnerInfo.
 */
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System.Collections.Generic;

namespace AsBuilt.DTO
{
    public class DeviceConnectionInfo
    {
        public DeviceConnectionInfo() { }
        public DeviceConnectionInfo(DeviceInfoAndConnectionsResult ldResult)
        {
            // Null when the device info or its engraving suggestion is absent.
            EngravingSuggestionInfoId = ldResult.DeviceInfo?.EngravingSuggestionInfo?.Id;
            Connectables = new List<ConnectableDTO>();
            foreach (var connectable in ldResult.Connectables)
            {
                var connectableDTO = new ConnectableDTO(connectable);
                Connectables.Add(connectableDTO);
            }
            RemotelyAssignedZones = new Dictionary<int, ZoneDTO>();
            foreach (var remoteZone in ldResult.RemotelyAssignedZones)
            {
                // Keys are copied unchanged; Dictionary.Add throws if the source yields the same
                // key twice.
                RemotelyAssignedZones.Add(remoteZone.Key, new ZoneDTO(remoteZone.Value));
            }
            DeviceColorInfoId = ldResult.DeviceInfo.ColorInfoID;
            DeviceName = ldResult.DeviceInfo.DeviceName;
            DeviceButtonGroupInfo = new List<DeviceButtonGroupInfo>();
            foreach (var deviceButtonGroupinfo in ldResult.DeviceButtonGroupInfos)
            {
                // Only the button group index and the standalone template button group id are
                // carried over.
                DeviceButtonGroupInfo.Add(new DeviceButtonGroupInfo(deviceButtonGroupinfo.ButtonGroupIndex, deviceButtonGroupinfo.StandAloneQSTemplateButtonGroupInfoID));
            }

            EngravingInfos = new List<EngravingInfo>();
            foreach (var engravingInfo in ldResult.EngravingInfos)
            {
                // Each engraving is rebuilt field by field: button number, backlight, both text
                // lines, icon character and position, engraving option and engraving type.
                EngravingInfos.Add(new EngravingInfo(engravingInfo.ButtonNum, engravingInfo.BackLightLevel, engravingInfo.Text1, engravingInfo.Text2, engravingInfo.IconCharacter, engravingInfo.ButtonEngravingOption, engravingInfo.EngravingIconPosition, engravingInfo.EngravingType));
            }
            RemoteAreaAssociations = new List<DomainObjectInfo>();
            foreach (var area in ldResult.RemoteAreaAssociations)
            {
                RemoteAreaAssociations.Add(new DomainObjectInfo { DomainObjectID = area.Id, ObjectType = area.ObjectType });
            }
        }

        public List<ConnectableDTO> Connectables { get; set; }
        public Dictionary<int, ZoneDTO> RemotelyAssignedZones { get; set; }
        public List<DeviceButtonGroupInfo> DeviceButtonGroupInfo { get; set; }
        public List<EngravingInfo> EngravingInfos { get; set; }
        public List<DomainObjectInfo> RemoteAreaAssociations { get; set; }
        public uint? EngravingSuggestionInfoId { get; set; }
        public uint DeviceColorInfoId { get; set; }
        public string DeviceName { get; set; }
    }
}
