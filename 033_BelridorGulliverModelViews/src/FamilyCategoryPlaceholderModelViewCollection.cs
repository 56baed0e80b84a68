/*
 * Binds a read-only observable collection of family category placeholders to their model views
 * through the shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class FamilyCategoryPlaceholderModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<FamilyCategoryPlaceholder, FamilyCategoryPlaceholderModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged, so loading follows the
        /// base class's two-argument path.
        /// </summary>
        public FamilyCategoryPlaceholderModelViewCollection(BelridorObservableReadOnlyCollection<FamilyCategoryPlaceholder> familyCategoryPlaceholderCollection, DomainObjectModelViewBase ownerModelView)
            : base(familyCategoryPlaceholderCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<FamilyCategoryPlaceholderModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<FamilyCategoryPlaceholderModelViewCollection>.Log;
            }
        }
    }
}
