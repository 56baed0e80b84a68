/*
 * Binds a read-only observable collection of faceplate system group colors to their model views
 * through the shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class FaceplateSystemGroupColorModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<FaceplateSystemGroupColor, FaceplateSystemGroupColorModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged, so loading follows the
        /// base class's two-argument path.
        /// </summary>
        public FaceplateSystemGroupColorModelViewCollection(BelridorObservableReadOnlyCollection<FaceplateSystemGroupColor> faceplateSystemColorCollection, DomainObjectModelViewBase ownerModelView)
            : base(faceplateSystemColorCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<FaceplateSystemGroupColorModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<FaceplateSystemGroupColorModelViewCollection>.Log;
            }
        }
    }
}
