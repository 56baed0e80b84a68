/*
 * Groups runtime activities by kind, with every value given explicitly from Unknown = 0 to
 * CampusActivities = 20.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Backed by byte, so the type takes one byte and any value added to it must lie in 0 to 255.
    /// </summary>
    public enum ActivityGroupType : byte
    {
        Unknown = 0,
        Lights = 1,
        Shades = 2,
        OccupancyAndAfterHours = 3,
        DeviceControl = 4,
        Schedules = 5,
        AlertsAndDiagnostics = 6,
        Daylighting = 7,
        Tuning = 8,
        QuickControls = 9,
        LoadShed=10,
        PartitionWalls=11,
        AreaGroups=12,
        Sequences = 13,
        Variables = 14,
        Users = 15,
        Hyperion= 16,
        HVAC = 17,
        ColorTempLights = 18,
        GPDVariables = 19,
        CampusActivities  = 20,
       
        
    }
}
