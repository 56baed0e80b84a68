/*
 * Collects control station devices located outside an area and its child areas that control zones
 * inside it. Every zone control UI assigned to each zone of the area is traced to its parent
 * device, whose nearest Area ancestor decides whether it counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    public static class LocalZoneCrossConnectionHelper
    {
        public static System.Collections.ObjectModel.ReadOnlyCollection<ControlStationDevice> GetCrossConnectedDevices( Area area )
        {
            List<ControlStationDevice> controlStationDevices = new List<ControlStationDevice>();
            foreach ( Zone zone in area.GetAllZones() )
            {
                // Devices are not deduplicated: a device linked to several zones of the area
                // appears once per link.
                foreach ( ControlStationDevice device in zone.GetAllAssignedZoneControlUIs().Select( zoneControl => zoneControl.ParentControlStationDevice ) )
                {
                    // A null device or one without an Area ancestor is skipped.
                    Area parentArea = device?.GetAncestorObject( ObjectType.Area ) as Area;
                    if ( null != parentArea && parentArea != area
                                            && !area.GetAllChildAreas( false ).Contains( parentArea ) )
                    {
                        controlStationDevices.Add( device );
                    }
                }
            }
            return controlStationDevices.AsReadOnly();
        }
    }
}
