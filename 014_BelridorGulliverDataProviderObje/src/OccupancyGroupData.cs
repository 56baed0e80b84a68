/*
 * Exposes an occupancy group's settings as numbers and flags. The occupied, warning and unoccupied
 * levels are cast to uint and converted by the static
 * OccupancyGroup.CalculateOccupancyProcessorLevel. Timeouts come either straight from properties
 * or from group methods. Each linked programming model is exported as a pair: an id from
 * GetDefaultID and a type from GetDefaultObjectType. Every getter reads through the reference set
 * in the constructor, which Dispose clears.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OccupancyGroupData : DataObjectBase
    {
        private OccupancyGroup occupancyGroup;

        public OccupancyGroupData(IDomainObject domainObject) : base(domainObject)
        {
            occupancyGroup = domainObject as OccupancyGroup;
        }

        //unused data provider properties

        public long IntegrationId
        {
            get
            {
                // Always returns 0, whatever the group holds.
                return 0;
            }
        }

        public bool IsDefaultGroup
        {
            get
            {
                return occupancyGroup.IsDefaultGroup;
            }
        }

        public long MasterProcId
        {
            get
            {
                // MasterProcessorId goes through GetDefaultValue before export.
                return GetDefaultValue(occupancyGroup.MasterProcessorId);
            }
        }

        public long OccupiedLevel
        {
            get
            {
                // The occupied, warning and unoccupied levels all take the same uint cast and
                // static conversion, so they share one processor scale.
                return OccupancyGroup.CalculateOccupancyProcessorLevel((uint)occupancyGroup.OccupiedLevel);
            }
        }

        public long WarningLevel
        {
            get
            {
                return OccupancyGroup.CalculateOccupancyProcessorLevel((uint)occupancyGroup.WarningLevel);
            }
        }

        public long Timeout
        {
            get
            {
                // Reads SensorTimeout directly, while AfterHoursTimeout below is computed by the
                // group.
                return occupancyGroup.SensorTimeout;
            }
        }

        public long UnoccupiedLevel
        {
            get
            {
                return OccupancyGroup.CalculateOccupancyProcessorLevel((uint)occupancyGroup.UnoccupiedLevel);
            }
        }

        public long AfterHoursTimeout
        {
            get
            {
                // GetAfterHoursTimeout works out the value on the group instead of exporting a
                // stored property.
                return occupancyGroup.GetAfterHoursTimeout();
            }
        }

        public long WarningLevelTimeout
        {
            get
            {
                return occupancyGroup.WarningLevelTimeout;
            }
        }

        public bool RollbackEnable
        {
            get
            {
                return occupancyGroup.RollbackEnabled;
            }
        }

        public bool HasGracePeriod
        {
            get
            {
                return occupancyGroup.GracePeriod;
            }
        }

        public long PreCondition
        {
            get
            {
                // PreCondition comes from the PreCondition property as 1 or 0.
                // OccupancyFlagPreCondition instead tests the PreCondition bit from
                // GetOccupancyFlags, so the two come from separate sources.
                return Convert.ToUInt32(occupancyGroup.PreCondition);
            }
        }

        public bool OccupancyFlagPreCondition
        {
            get
            {
                // Tests only the PreCondition bit, so other flags set on the group do not
                // affect the result.
                return occupancyGroup.GetOccupancyFlags().HasFlag (OccupancyFlags.PreCondition);
            }
        }

        public bool OccupancyFlagReTripVacancy
        {
            get
            {
                // Reads the GracePeriod (re-trip vacancy) bit from a fresh GetOccupancyFlags call.
                return occupancyGroup.GetOccupancyFlags ().HasFlag (OccupancyFlags.GracePeriod);
            }
        }

        public long GracePeriodInSeconds
        {
            get
            {
                // The seconds come from GetRetripVacancyPeriod, while HasGracePeriod reads the
                // separate GracePeriod flag.
                return occupancyGroup.GetRetripVacancyPeriod ();
            }
        }

        public long? RefOccProgrammingModelId
        {
            get
            {
                // Together with ProgrammingModelObjectType, this identifies the linked programming
                // model as an id plus a type.
                return GetDefaultID(occupancyGroup.ProgrammingModel);
            }
        }

        public long ProgrammingModelObjectType
        {
            get
            {
                return GetDefaultObjectType(occupancyGroup.ProgrammingModel);
            }
        }

        public long WarningLevelProgrammingModelID
        {
            get
            {
                // The warning-level model is exported as its own id and type pair, in the same way
                // as the main programming model.
                return GetDefaultID(occupancyGroup.WarningLevelProgrammingModel);
            }
        }

        public long WarningLevelProgrammingModelObjectType
        {
            get
            {
                return GetDefaultObjectType(occupancyGroup.WarningLevelProgrammingModel);
            }
        }

        public long OccupancyProgrammingType
        {
            get
            {
                // Exports the raw enum number of OccupancyProgrammingType.
                return (int)occupancyGroup.OccupancyProgrammingType;
            }
        }

        public long? SensorManualTimeout
        {
            get
            {
                // SensorManualTimeout goes through GetDefaultValue and is exported as long?.
                return GetDefaultValue(occupancyGroup.SensorManualTimeout);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    occupancyGroup = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
