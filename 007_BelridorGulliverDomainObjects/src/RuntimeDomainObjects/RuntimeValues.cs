/*
 * Mutable struct bundling one runtime object's live readings: light status, scene, level,
 * occupancy, daylighting, set-point, control station and partition wall. Its public fields are
 * copied whenever the struct is assigned.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public struct RuntimeValues
    {
        public RuntimeDomainObjectBase runtimeDomainObject;
        public LightStatusValue lightStatus;
        public string currentScene;
        public uint lightLevel;
        public OccupancyStatusEnum occupancyStatus;
        public DaylightingStateEnum daylightingStatus;
        public SetPointEnum currentSetPoint;
        public bool controlStationStatus;
        public bool partitionWallStatus;
    }
}
