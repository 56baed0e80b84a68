/*
 * Binds a read-only observable collection of enclosures to enclosure model views through the
 * shared base collection, with an option to defer loading.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class EnclosureModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Enclosure, EnclosureModelView>
    {
        /// <summary>
        /// Delegates with loadCollection set to true, so the two-argument form always asks for
        /// immediate loading.
        /// </summary>
        public EnclosureModelViewCollection(BelridorObservableReadOnlyCollection<Enclosure> enclosureCollection, DomainObjectModelViewBase ownerModelView):this(enclosureCollection, ownerModelView, true)
        {
        }

        /// <summary>
        /// Passes loadCollection through to the base class unchanged.
        /// </summary>
        public EnclosureModelViewCollection(BelridorObservableReadOnlyCollection<Enclosure> enclosureCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(enclosureCollection, ownerModelView, loadCollection)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<EnclosureModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<EnclosureModelViewCollection>.Log;
            }
        }
    }
}
