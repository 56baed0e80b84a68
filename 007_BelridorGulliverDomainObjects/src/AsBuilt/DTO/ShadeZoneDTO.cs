/*
 * Wraps a shade zone's identity and converts its associated switch leg at once into a full
 * ShadeSwitchLegDTO, so each zone carries its leg's shade, fixture and drawing data.
 */
namespace AsBuilt.DTO
{
    public class ShadeZoneDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ShadeZoneDTO() { }
        public ShadeZoneDTO(Belridor.Gulliver.DomainObjects.ShadeZone shadeZone) : base(shadeZone.ObjectType, shadeZone.Id, shadeZone.Name)
        {
            var shadeSwitchLeg = shadeZone.AssociatedShadeSwitchLeg;
            ShadeSwitchLeg = new ShadeSwitchLegDTO(shadeSwitchLeg);
        }
        public ShadeSwitchLegDTO ShadeSwitchLeg { get; set; }
    }
}
