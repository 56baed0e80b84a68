/*
 * Copies a shade group's identity, shade type and communication type into an export record. It
 * then builds one ShadeZoneDTO per assigned zone, and each of those builds its switch-leg record,
 * so converting a group walks down to every leg and its fixture.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace AsBuilt.DTO
{
    public class ShadeGroupDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ShadeGroupDTO() { }
        public ShadeGroupDTO(ShadeGroup shadeGroup) : base(shadeGroup.ObjectType, shadeGroup.Id, shadeGroup.Name)
        {
            ShadeType = shadeGroup.ShadeType;
            ShadeCommunicationType = shadeGroup.ShadeCommunicationType;
            ShadeZoneDTOs = new List<ShadeZoneDTO>();
            // Zones are converted in the order GetAssignedZones returns them. An empty result
            // leaves ShadeZoneDTOs as an empty list, not null.
            foreach (var zone in shadeGroup.GetAssignedZones() )
            {
                var shadeZoneDTO = new ShadeZoneDTO(zone);
                ShadeZoneDTOs.Add(shadeZoneDTO);
            }
        }

        public ShadeType ShadeType { get; set; }
        public ShadeCommunicationType ShadeCommunicationType { get; set; }
        public List<ShadeZoneDTO> ShadeZoneDTOs { get; set; }
    }
}
