/*
 * Lists the occupancy groups that can serve as occupancy conditions by walking every templated and
 * non-templated area. An area contributes only if it has an occupancy group and at least one
 * occupancy or vacancy source. The wrapper holds the group, not the area, so the result has one
 * entry per qualifying area.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class OccupancyConditionGenerator : ConditionGeneratorBase<OccupancyConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Sources are tried in order. First is an occ/vac sensor in the area, unless it is
                // an OccupancySensor marked DoesnotParticipateInAreaOccupancy. Next is a control
                // station device of either listed class or of an occupancy/vacancy model type.
                // Last is an occ/vac sensor on an enclosure device, where that opt-out flag is not
                // checked.
                return (from i in RootArea.GetAllTemplatesAndNonTemplatedAreas()
                        where i.OccupancyGroupAssignedTo != null && (i.ObservableSensors.Any(sensor => sensor.IsOccVacSensor && !(sensor is OccupancySensor && ((OccupancySensor)sensor).
                        DoesnotParticipateInAreaOccupancy))
                        || i.GetControlStationDevices().Any(device =>
                        device.DeviceClassType == DeviceClassType.GreenMotionSensor ||
                        device.DeviceClassType == DeviceClassType.EchoPlusHybrid ||
                        device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsOccupancyVacancy()) ||
                        i.GetEnclosureDevices().Any(device => device.ObservableSensors.Any(sensor => sensor.IsOccVacSensor)))
                        select new ConditionObjectWrapper(i.OccupancyGroupAssignedTo, ConditionType)).ToList();
            }

            return base.Generate(item);
        }

        private OccupancyConditionGenerator() : base(ConditionType.Occupancy)
        {

        }
    }
}
