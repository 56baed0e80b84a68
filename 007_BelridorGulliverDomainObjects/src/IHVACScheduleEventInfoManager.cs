/*
 * Exposes HVAC schedule event data for all zones keyed by ObjectType: one component info per type
 * and a list of event infos per type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IHVACScheduleEventInfoManager
    {
        Dictionary<ObjectType, HvacScheduleEventComponentInfo> HvacScheduleEventComponentInfoListOfAllZones { get; }
        Dictionary<ObjectType, List<HvacScheduleEventInfo>> HvacScheduleEventInfoListOfAllZones { get; }
    }
}
