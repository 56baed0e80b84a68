/*
 * Exposes a power interface assignment's fixture count and load interface model info ID as 64-bit
 * values. Both are read from the assignment that the constructor casts once.
 */
using System;

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PowerInterfaceAssignmentData : DataObjectBase
    {
        private PowerInterfaceAssignment powerInterfaceAssignment;

        public PowerInterfaceAssignmentData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            powerInterfaceAssignment = domainObject as PowerInterfaceAssignment;
        }
        
        public Int64 NumberOfFixtures
        {
            get
            {
                return powerInterfaceAssignment.NumberOfFixtures;
            }
        }

        public Int64 LoadInterfaceModelInfoId
        {
            get
            {
                // Returned as stored, with no lookup through the base ID helper.
                return powerInterfaceAssignment.LoadInterfaceModelInfoId;
            }
        }

        /// <summary>
        /// Drops the assignment reference only during an explicit dispose guarded by isDisposed,
        /// then runs base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
            if (!isDisposed)
            {
                if (disposing)
                {
                    powerInterfaceAssignment = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
