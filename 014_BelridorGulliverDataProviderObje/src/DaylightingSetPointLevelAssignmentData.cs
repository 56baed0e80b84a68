/*
 * Presents one daylighting set-point level assignment as database fields. Booleans become 1 or 0,
 * and the target light level is converted to lux. The processor and dual-stage levels are computed
 * by the assignment itself, and the linked set-point definition becomes an ID. Every getter reads
 * the wrapped assignment, so values must be read before Dispose clears that reference.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaylightingSetPointLevelAssignmentData : DataObjectBase
    {
        private DaylightingSetPointLevelAssignment daylightingSetPointLevelAssignment;
        public DaylightingSetPointLevelAssignmentData(IDomainObject domainObject) : base(domainObject)
        {
            // `as` yields null for any other object type, and every getter would then throw
            // NullReferenceException, so callers must pass a DaylightingSetPointLevelAssignment.
            daylightingSetPointLevelAssignment = domainObject as DaylightingSetPointLevelAssignment;
        }
        public Int64 IsCalibrated
        {
            get
            {
                // true gives 1 and false gives 0.
                return daylightingSetPointLevelAssignment.IsCalibrated ? 1 : 0;
            }
        }

        public Int64 TargetLightLevel
        {
            get
            {
                // Narrowed to int before Area.GetValueInLuxForLight turns it into a lux value.
                return Area.GetValueInLuxForLight((int)daylightingSetPointLevelAssignment.TargetLightLevel);
            }
        }
        public Int64 Level
        {
            get
            {
                return daylightingSetPointLevelAssignment.CalculateProcessorLevel();
            }
        }

        public Int64 DualStageLevel
        {
            get
            {
                return daylightingSetPointLevelAssignment.CalculateDualStageDaylightingLevel();
            }
        }

        public Int64 RefDaylightingSetPointDefinition
        {
            get
            {
                return GetDefaultID(daylightingSetPointLevelAssignment.SetPointDefinition);
            }
        }

        public Int64 SetPointNumber
        {
            get
            {
                return daylightingSetPointLevelAssignment.DaylightingSetPointNumber;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    daylightingSetPointLevelAssignment = null;
                }
                // The reference is nulled only on explicit disposal, and the isDisposed guard
                // keeps the base from being disposed twice.
                base.Dispose(disposing);
            }
        }
    }
}
