/*
 * Flattens the site-wide Domain settings into database fields. These cover occupancy levels and
 * timeouts, daylighting behaviour, DALI emergency tests, failure notification, compatibility flags
 * and the next free object ID. Time zone, latitude and longitude are read from the current project
 * through Project.Fetch rather than from the domain, and Fetch is called on every read. Flags and
 * enums are turned into numbers, so every field except the time zone string is numeric.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DomainData : DataObjectBase
    {
        private Domain domain;

        public DomainData(IDomainObject domainObject) : base(domainObject)
        {
            // `as` yields null for any type other than Domain, and every domain getter would then
            // throw NullReferenceException.
            domain = domainObject as Domain;
        }

        public string TimeZoneString
        {
            get
            {
                // Passed through GetDefaultValue, unlike latitude and longitude, which are
                // returned as Project.Fetch gives them with no scaling here.
                return GetDefaultValue(Project.Fetch().TimeZoneString);
            }
        }
        public Int64 LatitudeTimesTen
        {
            get { return Project.Fetch().Latitude; }
        }

        public Int64 LongitudeTimesTen
        {
            get { return Project.Fetch().Longitude; }
        }

        public Int64 DefaultOccupiedLevel
        {
            get
            {
                return domain.OccupiedLevel;
            }
        }

        public Int64 DefaultUnoccupiedLevel
        {
            get
            {
                return domain.UnoccupiedLevel;
            }
        }

        public Int64 GracePeriod
        {
            get
            {
                // Convert.ToUInt32 maps a bool to 1 or 0 and throws OverflowException on a
                // negative number, so none of these fields is ever negative.
                return Convert.ToUInt32(domain.GracePeriod);
            }
        }

        public Int64 PreCondition
        {
            get
            {
                return Convert.ToUInt32(domain.PreCondition);
            }
        }

        public Int64 DefaultTimeout
        {
            get
            {
                // DefaultTimeout is the domain's SensorTimeout under another name.
                return domain.SensorTimeout;
            }
        }

        public Int64 DefaultAfterHoursTimeout
        {
            get
            {
                return domain.AfterHoursTimeout;
            }
        }

        public Int64 DefaultWarningLevelTimeout
        {
            get
            {
                return domain.WarningLevelTimeout;
            }
        }

        public Int64 OccGroupsUseDefaultValue
        {
            get
            {
                // Records whether all occupancy groups use the global values.
                return Convert.ToUInt32(domain.AllOccupancyGroupsHaveGlobalValue);
            }
        }

        public Int64 StopQSShadesIfMoving
        {
            get
            {
                return Convert.ToUInt32(domain.StopQSShadesIfMoving);
            }
        }

        public Int64 DaylightingToOff
        {
            get
            {
                return Convert.ToUInt32(domain.DaylightingToOff);
            }
        }

        public Int64 DaylightingAlwaysEnabled
        {
            get
            {
                return Convert.ToUInt32(domain.DaylightingAlwaysEnabled);
            }
        }

        public Int64 DaylightingPropertiesDefinitionLevel
        {
            get
            {
                // Stored as its enum number.
                return (int)domain.DaylightingPropertiesDefinitionLevel;
            }
        }

        public Int64 BaseAddress
        {
            get
            {
                return domain.BaseAddress;
            }
        }
        public Int64 DALIEmergencyGroupAssignmentAutomatic
        {
            get
            {
                return Convert.ToUInt32(domain.IsEmergencyGroupDefinitionAutomatic);
            }
        }

        public Int64 DALIFunctionTestRecurrence
        {
            get
            {
                // Cast to UInt32 before widening to Int64, so a recurrence can never be written as
                // a negative number.
                return (UInt32)domain.FunctionTestRecurrence;
            }
        }

        public Int64 DALIDurationTestRecurrence
        {
            get
            {
                return (UInt32)domain.DurationTestRecurrence;
            }
        }

        public Int64 DALIEmergencyProlongTime
        {
            get
            {
                return (UInt32)domain.DaliEmergencyProlongTime;
            }
        }

        public Int64 LimitedRestrikeEnabled
        {
            get
            {
                // LimitedRestrikeEnabled is taken from EcoSystemLimitedRestrike.
                return Convert.ToUInt32(domain.EcoSystemLimitedRestrike);
            }
        }

        public Int64 FailureNotifyDelayInMinutes
        {
            get
            {
                return domain.FailureNotificationDelay;
            }
        }

        public Int64 SeenzaCompatibilityMode
        {
            get
            {
                return Convert.ToUInt32(domain.SeenzaCompatibilityMode);
            }
        }
        public Int64 NextObjectId
        {
            get
            {
                // Copied as it is; this adapter neither reserves nor advances the ID.
                return domain.NextObjectId;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cleared only on explicit disposal; only the project-based fields stay
                    // readable after it.
                    domain = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
