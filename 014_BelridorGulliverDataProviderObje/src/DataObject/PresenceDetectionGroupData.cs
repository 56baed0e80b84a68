/*
 * Wraps a presence-detection group domain object and exposes its timeouts, primary processor id
 * and Xid as read-only properties. The constructor uses an "as" cast, so any other domain object
 * leaves the field null and every property getter then throws a NullReferenceException. Dispose
 * clears the reference, after which the getters also throw.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects.DataObject
{
    /// <summary>
    /// Data object for Presence Detection Group
    /// </summary>
    public class PresenceDetectionGroupData : DataObjectBase
    {
        private PresenceDetectionGroup presenceDetectionGroup;

        public PresenceDetectionGroupData(IDomainObject domainObject) : base(domainObject)
        {
            presenceDetectionGroup = domainObject as PresenceDetectionGroup;
        }

        public int InitialVacancyTimeoutInSeconds => presenceDetectionGroup.InitialVacancyTimeoutInSeconds;
        public int DelayedVacancyTimeoutInSeconds => presenceDetectionGroup.DelayedVacancyTimeoutInSeconds;
        public int GracePeriodTimeoutInSeconds => presenceDetectionGroup.GracePeriodTimeoutInSeconds;
        /// <summary>
        /// Unlike the other properties, the processor id is passed through the base class's
        /// GetDefaultValue instead of being returned directly.
        /// </summary>
        public long PrimaryProcID => base.GetDefaultValue(presenceDetectionGroup.MasterProcessorId);
        public int FailsafeTimeoutSeconds => presenceDetectionGroup.FailsafeTimeoutSeconds;
        public string Xid => presenceDetectionGroup.Xid;
        protected override void Dispose(bool disposing)
        {
            // Once isDisposed is set, repeated calls skip both the clearing and the base call.
            if (!isDisposed)
            {
                if (disposing)
                {
                    presenceDetectionGroup = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
