/*
 * Binds a read-only observable collection of load type values to their model views through the
 * shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class LoadTypeValuesModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<LoadTypeValues, LoadTypeValuesModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged.
        /// </summary>
        public LoadTypeValuesModelViewCollection(BelridorObservableReadOnlyCollection<LoadTypeValues> loadTypeValuesCollection, DomainObjectModelViewBase ownerModelView)
            : base(loadTypeValuesCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<LoadTypeValuesModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<LoadTypeValuesModelViewCollection>.Log;
            }
        }
    }
}
