/*
 * Binds a read-only observable collection of control stations to control station model views
 * through the shared base collection, with an option to defer loading.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class ControlStationModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ControlStation, ControlStationModelView>
    {
        /// <summary>
        /// Delegates with loadCollection set to true, so the two-argument form always asks for
        /// immediate loading.
        /// </summary>
        public ControlStationModelViewCollection(BelridorObservableReadOnlyCollection<ControlStation> controlStations, DomainObjectModelViewBase ownerModelView): this(controlStations, ownerModelView, true)
        { }
        /// <summary>
        /// Passes loadCollection through to the base class unchanged.
        /// </summary>
        public ControlStationModelViewCollection(BelridorObservableReadOnlyCollection<ControlStation> controlStations, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(controlStations, ownerModelView, loadCollection)
        { }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<ControlStationModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<ControlStationModelViewCollection>.Log;
            }
        }
    }
}
