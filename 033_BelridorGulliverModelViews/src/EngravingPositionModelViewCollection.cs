/*
 * Binds a read-only observable collection of engraving positions to their model views through the
 * shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class EngravingPositionModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<EngravingPosition, EngravingPositionModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged.
        /// </summary>
        public EngravingPositionModelViewCollection(BelridorObservableReadOnlyCollection<EngravingPosition> engravingPositionCollection, DomainObjectModelViewBase ownerModelView)
            : base(engravingPositionCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<EngravingPositionModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<EngravingPositionModelViewCollection>.Log;
            }
        }
    }
}
