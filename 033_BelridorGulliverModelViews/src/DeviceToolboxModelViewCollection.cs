/*
 * Binds a read-only observable collection of device toolboxes to their model views through the
 * shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class DeviceToolboxModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<DeviceToolbox, DeviceToolboxModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged.
        /// </summary>
        public DeviceToolboxModelViewCollection(BelridorObservableReadOnlyCollection<DeviceToolbox> deviceToolboxCollection, DomainObjectModelViewBase ownerModelView)
            : base(deviceToolboxCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<DeviceToolboxModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<DeviceToolboxModelViewCollection>.Log;
            }
        }
    }
}
