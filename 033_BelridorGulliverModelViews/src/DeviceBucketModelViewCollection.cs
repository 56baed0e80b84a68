/*
 * Binds a read-only observable collection of device buckets to their model views through the
 * shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class DeviceBucketModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<DeviceBucket, DeviceBucketModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged.
        /// </summary>
        public DeviceBucketModelViewCollection(BelridorObservableReadOnlyCollection<DeviceBucket> deviceBucketCollection, DomainObjectModelViewBase ownerModelView)
            : base(deviceBucketCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<DeviceBucketModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<DeviceBucketModelViewCollection>.Log;
            }
        }
    }
}
