/*
 * Flattens one Area domain object into the numeric and text fields the data provider reads.
 * Booleans become 0 or 1 through Convert.ToUInt32, enums and amounts are cast to long, references
 * to other objects become IDs through the base class's GetDefaultID, and optional values go
 * through GetDefaultValue. Every property reads the wrapped area again on each access, so the
 * values reflect the area's state when they are read, not when the wrapper was built. The wrapper
 * holds the area only until Dispose(true) clears the field; properties must not be read after
 * that.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around Area that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AreaData : DataObjectBase
    {
        #region Private Data Members

        /// <summary>
        /// Set once in the constructor and cleared in Dispose. Every property dereferences it, so
        /// it must hold an Area for the wrapper to be usable.
        /// </summary>
        private Area area;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a AreaData around passed AreaObject
        /// </summary>
        /// <param name="areaObject">the area object to wrap</param>
        public AreaData(IDomainObject areaObject)
            : base(areaObject)
        {
            // The as cast leaves the field null when the passed object is not an Area, while the
            // base constructor still receives the original object.
            area = areaObject as Area;
        }
        #endregion


        #region Public Methods and Properties
        /// <summary>
        /// Gets the integration ID.
        /// </summary>
        /// <value>
        /// The integration ID.
        /// </value>
        public long? IntegrationId
        {
            get { return GetDefaultValue(area.IntegrationId); }
        }

        /// <summary>
        /// Gets the area GUID.
        /// </summary>
        /// <value>
        /// The area GUID.
        /// </value>
        public string UserUniqueId
        {
            get { return GetDefaultValue(area.UserUniqueId); }
        }
        /// <summary>
        /// Gets the hierarchy level.
        /// </summary>
        /// <value>
        /// The hierarchy level.
        /// </value>
        public long HierarchyLevel
        {
            // Passed through unchanged, with no default handling, unlike the nullable identifiers
            // above.
            get { return area.HierarchyLevel; }
        }

        /// <summary>
        /// Gets the occupancy group identifier.
        /// </summary>
        /// <value>
        /// The occupancy group identifier.
        /// </value>
        public long? OccupancyGroupId
        {
            // The occupancy group the area is assigned to is reduced to that group's ID by
            // GetDefaultID.
            get { return GetDefaultID(area.OccupancyGroupAssignedTo); }
        }

        /// <summary>
        /// Gets the is leaf.
        /// </summary>
        /// <value>
        /// The is leaf.
        /// </value>
        public long IsLeaf
        {
            // Convert.ToUInt32 maps true to 1 and false to 0, and the result is widened to long.
            // The other boolean properties in this class use the same 0/1 encoding.
            get { return Convert.ToUInt32(area.IsLeaf); }
        }

        /// <summary>
        /// Gets the partitioned area operation.
        /// </summary>
        /// <value>
        /// The partitioned area operation.
        /// </value>
        public long IsPartitioned
        {
            get { return Convert.ToUInt32(area.IsPartitioned); }
        }

        /// <summary>
        /// Gets the master/slave assignment.
        /// </summary>
        /// <value>
        /// The assignment.
        /// </value>
        public long IsPartitionedSubSpace
        {
            get { return Convert.ToUInt32(area.IsPartitionedSubArea); }
        }

        /// <summary>
        /// Gets the load shed allowed.
        /// </summary>
        /// <value>
        /// The load shed allowed.
        /// </value>
        public long LoadShedAllowed
        {
            get { return Convert.ToUInt32(area.LoadShedAllowed); }
        }

        /// <summary>
        /// Gets the goal load shed minimum value.
        /// </summary>
        /// <value>
        /// The goal load shed minimum value.
        /// </value>
        public long GoalLoadShedAmount
        {
            // An explicit cast rather than Convert is used, so no rounding is applied. If the
            // source is fractional, the cast truncates toward zero, so 12.9 becomes 12.
            get { return (long)area.GoalLoadShedAmount; }
        }

        /// <summary>
        /// Gets the re-programming flag (HW136110).
        /// </summary>
        /// <value>
        /// The re-programming flag.
        /// </value>
        public long PartitioningFlagReProgramming
        {
            // Each partitioning flag tests one PartitionType member with HasFlag, so several of
            // these five properties can be 1 at the same time. An area with both
            // ReProgramming and ReZoning set gives 1 here, 1 for
            // PartitioningFlagReZoneing and 0 for the other three.
            get { return Convert.ToUInt32(area.PartitionType.HasFlag(PartitionType.ReProgramming)); }
        }

        /// <summary>
        /// Gets the re-zoning flag (HW136110).
        /// </summary>
        /// <value>
        /// The re-zoning flag.
        /// </value>
        public long PartitioningFlagReZoneing
        {
            get { return Convert.ToUInt32(area.PartitionType.HasFlag(PartitionType.ReZoning)); }
        }

        /// <summary>
        /// Gets the re-scening flag (HW136110).
        /// </summary>
        /// <value>
        /// The re-scening flag.
        /// </value>
        public long PartitioningFlagReSceneing
        {
            get { return Convert.ToUInt32(area.PartitionType.HasFlag(PartitionType.ReSceneing)); }
        }

        /// <summary>
        /// Gets the zone chaining flag (HW136110).
        /// </summary>
        /// <value>
        /// The zone chaining flag.
        /// </value>
        public long PartitioningFlagZoneChaining
        {
            // Zone chaining and scene chaining are separate PartitionType members that are tested
            // independently. This property reads ZoneChaining.
            get { return Convert.ToUInt32(area.PartitionType.HasFlag(PartitionType.ZoneChaining)); }
        }

        /// <summary>
        /// Gets the scene chaining flag (HW136110).
        /// </summary>
        /// <value>
        /// The scene chaining flag.
        /// </value>
        public long PartitioningFlagSceneChaining
        {
            // This property reads SceneChaining, the counterpart of the
            // member tested just above.
            get { return Convert.ToUInt32(area.PartitionType.HasFlag(PartitionType.SceneChaining)); }
        }


        /// <summary>
        /// Gets the ref daylighting group identifier.
        /// </summary>
        /// <value>
        /// The ref daylighting group identifier.
        /// </value>
        public long? RefDaylightingGroupId
        {
            // The assigned daylighting group is reported as its ID, in the same way as
            // OccupancyGroupId.
            get { return GetDefaultID(area.DaylightingGroupAssignedTo); }
        }

        /// <summary>
        /// Gets the daylighting design type.
        /// </summary>
        /// <value>
        /// The daylighting design type.
        /// </value>
        public long DaylightingDesignType
        {
            // The daylighting design type goes through Convert.ToUInt32 and is sent as its numeric
            // value.
            get { return Convert.ToUInt32(area.DaylightingDesignType); }
        }

        /// <summary>
        /// Gets the occ control type.
        /// </summary>
        /// <value>
        /// The occ control type.
        /// </value>
        public long OccControlType
        {
            get { return Convert.ToUInt32(area.AreaOccupancyControlType); }
        }

        /// <summary>
        /// Gets the nighttime daylight commissioning done.
        /// </summary>
        /// <value>
        /// The nighttime daylight commissioning done.
        /// </value>
        public long NighttimeDaylightCommissioningDone
        {
            get { return Convert.ToUInt32(area.NighttimeDaylightCommissioningDone); }
        }
        /// <summary>
        /// Gets the daytime daylight commissioning done.
        /// </summary>
        /// <value>
        /// The daytime daylight commissioning done.
        /// </value>
        public long DaytimeDaylightCommissioningDone
        {
            get { return Convert.ToUInt32(area.DaytimeDaylightCommissioningDone); }
        }

        /// <summary>
        /// Gets whether this is a GG area.
        /// </summary>
        /// <value>
        /// Is it a GG Area.
        /// </value>
        public long IsGreenGlanceArea
        {
            // Always 0, because Convert.ToUInt32(false) is 0. The area itself is not consulted.
            get { return Convert.ToUInt32(false); }
        }

        /// <summary>
        /// Gets the Green Glance area name
        /// </summary>
        /// <value>
        /// The name of green glance area.
        /// </value>
        public string GreenGlanceAreaName
        {
            // Reads the area's Name through GetDefaultValue.
            get { return GetDefaultValue(area.Name); }
        }

        /// <summary>
        /// Gets the Id of the communication master device
        /// </summary>
        /// <value>
        /// The Id of the communication master device, else null if none is available
        /// </value>
        public long? MasterProcessorId
        {
            get { return GetDefaultValue(area.MasterProcessorId); }
        }

        /// <summary>
        /// Gets the value that dictates how the nightlight should act when in emergency mode. 
        /// 0: Inactive; 1: Active
        /// </summary>
        public long NightlightFollowsEmergency
        {
            // The area computes this value itself, and it is returned without further conversion.
            get { return area.IsNightLightFollowsEmergency(); }
        }

        /// <summary>
        /// Gets the targetSetPoint Id of the area
        /// </summary>
        /// The targetSetPoint Id of the area
        public long ActiveTargetSetPointId
        {
            // The active target set point object is reduced to its ID by GetDefaultID.
            get { return GetDefaultID(area.ActiveTargetSetPoint); }
        }

        /// <summary>
        /// Gets the BACNet ID.
        /// </summary>
        /// <value>
        /// The BACNet ID.
        /// </value>
        public long? BacNetId
        {
            get { return GetDefaultValue(area.BACNetId); }
        }
        /// <summary>
        /// Gets the Hyperion Area Parameters (HW137679).
        /// </summary>
        /// <value>
        /// The Hyperion Area Parameters ID.
        /// </value>
        public long? RefHyperionAreaParameters
        {
            // The settings ID comes from the area's GetHyperionSettingsId call, not from a stored
            // reference, so it is looked up again on every read.
            get { return GetDefaultValue(area.GetHyperionSettingsId()); }
        }

        /// <summary>
        /// Gets the Daylighting Type
        /// </summary>
        public long DaylightingType
        {
            // The enum is cast to int and then widened implicitly to long, so its numeric value is
            // what is sent.
            get { return (int)area.DaylightingType; }
        }

        /// <summary>
        /// Gets the Minimum Light Level
        /// </summary>
        public long MinimumLightLevel
        {
            // Like GoalLoadShedAmount, this uses an explicit cast to long without rounding.
            get { return (long)area.MinimumLightLevel; }
        }

        /// <summary>
        /// Gets the flag which indicates to switch off lights when the subarea reaches its minimum light level
        /// </summary>
        public long DaylightingToOff
        {
            get { return Convert.ToUInt32(area.DaylightingToOff); }
        }

        /// <summary>
        /// Gets the flag which indicates daylighting is always enabled
        /// </summary>
        public long DaylightingAlwaysEnabled
        {
            get { return Convert.ToUInt32(area.DaylightingAlwaysEnabled); }
        }

        /// <summary>
        /// Gets the flag which indicates if the area is a region space.
        /// </summary>
        public long IsRegion
        {
            get { return Convert.ToUInt32(area.IsRegion); }
        }

        /// <summary>
        /// Upper 10 bits are Floor ID and lower 22 bits are Space ID
        /// </summary>
        public long CustomSortOrder
        {
            // The cast to long only changes the type. Any packing of floor and space bits is done
            // by the area, not here.
            get { return (long)area.CustomSortOrder; }
        }

        /// <summary>
        /// Returns the associated area template id
        /// </summary>
        public long? AssociatedAreaTemplateId
        {
            get { return GetDefaultID(area.AssociatedAreaTemplate); }
        }

        /// <summary>
        /// Returns the space full on contribution value
        /// </summary>
        public long FullOnContribution
        {
            // Explicit cast to long, the same treatment as MinimumLightLevel.
            get { return (long)area.FullOnContribution; }
        }

        /// <summary>
        /// Returns the area type
        /// </summary>
        public long AreaType
        {
            // The area type enum is sent as its numeric value.
            get { return ((long)area.AreaType); }
        }

        /// <summary>
        /// Returns the associated graphical floor plan id
        /// </summary>
        public long? AssociatedGraphicalFloorPlanId
        {
            get { return GetDefaultID(area.AssociatedGraphicalFloorPlan); }
        }

        /// <summary>
        /// Returns the square feet value
        /// </summary>
        public long? SquareFeet
        {
            get { return GetDefaultValue(area.SquareFeet); }
        }

        /// <summary>
        /// Looks up the area's entry in the project-items map and returns its MyProjectObjectId as
        /// a string. The lookup is repeated on every read.
        /// </summary>
        public string MyProjectsGUID
        {
            get
            {
                var r = area.GetMyProjectItemsToDomainObjectMap();
                return r.MyProjectObjectId.ToString();
            }
        }

        /// <summary>
        /// True only for a floor area whose GetAreas returns exactly one area. A floor with one
        /// child gives true, a floor with two gives false, and a non-floor area gives false without
        /// GetAreas being called.
        /// </summary>
        public bool Hidden
        {
            get
            {
                bool hidden = false;
                if (area.IsFloor())
                {
                    if (area.GetAreas().Count == 1)
                    {
                        hidden = true;
                    }
                }
                return hidden;
            }
        }

        /// <summary>
        /// Passed straight through from the area with no default handling.
        /// </summary>
        public string Xid => area.Xid;
        #endregion

        #region IDisposable Overrides
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> if we want to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The isDisposed check skips the work once the object is disposed. With disposing
            // true, the wrapper drops its reference to the area.
            if (!isDisposed)
            {
                if (disposing)
                {
                    area = null;
                }
                // Runs inside the guard so the base class does its own cleanup on both the
                // disposing path and the finalizer path.
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
