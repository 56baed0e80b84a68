/*
 * Presents an observable list of HvacZoneAreaAssociation objects as their view models. Two
 * constructors differ only in the loadCollection flag, which the shorter one sets to true before
 * calling the other. The flag, list and owner then go to ModelViewCollectionBase, which also
 * creates every view model, since no factory is overridden. How loadCollection affects loading is
 * decided in the base class.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class HvacZoneAreaAssociationModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<HvacZoneAreaAssociation, HvacZoneAreaAssociationModelView>
    {
        /// <summary>
        /// Initializes an instance of HvacZoneAreaAssociationModelViewCollection
        /// </summary>
        /// <param name="hvacZoneAreaAssociationCollection"></param>
        /// <param name="ownerModelView"></param>
        public HvacZoneAreaAssociationModelViewCollection(BelridorObservableReadOnlyCollection<HvacZoneAreaAssociation> hvacZoneAreaAssociationCollection, DomainObjectModelViewBase ownerModelView)
            : this(hvacZoneAreaAssociationCollection, ownerModelView, true)
        {
        }

        /// <summary>
        /// Initializes an instance of HvacZoneAreaAssociationModelViewCollection
        /// </summary>
        /// <param name="hvacZoneAreaAssociationCollection"></param>
        /// <param name="ownerModelView"></param>
        /// <param name="loadCollection"></param>
        public HvacZoneAreaAssociationModelViewCollection(BelridorObservableReadOnlyCollection<HvacZoneAreaAssociation> hvacZoneAreaAssociationCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(hvacZoneAreaAssociationCollection, ownerModelView, loadCollection)
        {
        }

		/// <summary>
		/// The logger is fetched from BelridorLogging for this type on every read, not cached in a
		/// field.
		/// </summary>
		private static ILogger<HvacZoneAreaAssociationModelViewCollection> Log => BelridorLogging<HvacZoneAreaAssociationModelViewCollection>.Log;
	}
}
