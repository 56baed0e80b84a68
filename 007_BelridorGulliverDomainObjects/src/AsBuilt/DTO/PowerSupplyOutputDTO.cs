/*
 * Records a power-supply output by its output number and by the id and type of the device that
 * owns it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace AsBuilt.DTO
{
    public class PowerSupplyOutputDTO : AsBuiltDomainObjectsBaseDTO
    {
        public PowerSupplyOutputDTO() { }
        public PowerSupplyOutputDTO(PowerSupplyOutput powerSupplyOutput) : base(powerSupplyOutput.ObjectType, powerSupplyOutput.Id, powerSupplyOutput.Name)
        {
            // The parent must be a DomainDeviceBase; any other parent gives null here, and the
            // next line then fails.
            var device = powerSupplyOutput.BelridorParent as DomainDeviceBase;
            ParentInfo = new DomainObjectInfo() { DomainObjectID = device.Id, ObjectType = device.ObjectType };
            OutputNumber = powerSupplyOutput.OutputNumber;
        }

        public DomainObjectInfo ParentInfo { get; set; }
        public ushort OutputNumber { get; set; }
    }
}
