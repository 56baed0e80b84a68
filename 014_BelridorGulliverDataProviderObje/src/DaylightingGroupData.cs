/*
 * Exposes a daylighting group for the processor configuration: whether it is the default group, as
 * 1 or 0, and an integration ID.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaylightingGroupData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaylightingGroupData(IDomainObject domainObject) : base(domainObject)
        {
            daylightingGroup = domainObject as DaylightingGroup;
        }

        private DaylightingGroup daylightingGroup = null;

        /// <summary>
        /// Always 0; unlike the other field, it is not read from the wrapped group.
        /// </summary>
        public long IntegrationID => 0;

        /// <summary>
        /// Convert.ToUInt32 turns true into 1 and false into 0.
        /// </summary>
        public long IsDefaultGroup => Convert.ToUInt32(daylightingGroup.IsDefaultGroup);

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    daylightingGroup = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
