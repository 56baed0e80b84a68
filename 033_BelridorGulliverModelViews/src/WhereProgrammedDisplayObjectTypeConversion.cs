/*
 * Picks the where-programmed heading for a model view from its ObjectType. For occupancy groups
 * and sensors, one flag on the concrete model view also decides the heading. Any object type not
 * listed, and any sensor that fails its check, falls to Unknown, so callers can treat Unknown as
 * the single result for anything that has no heading.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public static class WhereProgrammedDisplayObjectTypeConversion
    {
        /// <summary>
        /// A null modelView throws NullReferenceException at the switch, before any case is chosen.
        /// </summary>
        public static WhereProgrammedDisplayObjectType GetDisplayObjectFromObjectType(DomainObjectModelViewBase modelView)
        {
            WhereProgrammedDisplayObjectType whereProgrammedDisplayObjectType;
            switch (modelView.ObjectType)
            {
                // Plain devices and control station devices share the Devices heading.
                case ObjectType.Device: 
                case ObjectType.ControlStationDevice: 
                    whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.Devices;
                    break;

                case ObjectType.SceneTemplate: 
                    whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.AreaScenes; 
                    break;

                // A group with an occupancy-enable area goes under AreasLinkedPartitionListing;
                // any other group goes under NotPartOfPartition. The cast throws
                // InvalidCastException if a model view with this object type is not an
                // OccupancyGroupModelView.
                case ObjectType.OccupancyGroup:
                    {
                        whereProgrammedDisplayObjectType = (((OccupancyGroupModelView)modelView).IsOccupancyEnableAreaPresentInGroup
                            ? WhereProgrammedDisplayObjectType.AreasLinkedPartitionListing
                            : WhereProgrammedDisplayObjectType.NotPartOfPartition);

                        break;
                    }

                case ObjectType.OccupancyEnableButton: 
                    whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.Occupancy; 
                    break;

                case ObjectType.TimeClock: 
                    whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.Timeclocks; 
                    break;

                case ObjectType.Sequence: 
                    whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.Sequences; 
                    break;

                // Both sensor object types share this branch and the SensorBaseModelView cast. A
                // sensor that is not programmable for sensor mode gets Unknown, the same as an
                // unlisted type.
                case ObjectType.Sensor:
                case ObjectType.LegacyDaylightingSensor:
                {
                    whereProgrammedDisplayObjectType = (((SensorBaseModelView)modelView).IsProgrammableForSensorMode
                        ? WhereProgrammedDisplayObjectType.Sensors
                        : WhereProgrammedDisplayObjectType.Unknown);
                        break;
                    }
                case ObjectType.DaylightingNaturalLightOptimization: whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.NaturalLightOptimization; break;
                case ObjectType.CloudCoverageBucket: whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.CloudCoverageBucket; break;
                
                case ObjectType.SharedSceneTemplate: whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.SharedScenes; break;

                case ObjectType.SecurityDoorMount:
                    {
                        whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.Door;
                    }
                    break;

                default: whereProgrammedDisplayObjectType = WhereProgrammedDisplayObjectType.Unknown; break;
            }

            return whereProgrammedDisplayObjectType;
        }
    }
}
