/*
 * Presents an observable list of PowerSupplyLinkAssociation objects as their view models. The
 * constructor hands the source list and owning view model to ModelViewCollectionBase, which
 * creates every entry because no factory is overridden.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class PowerSupplyLinkAssociationModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<PowerSupplyLinkAssociation, PowerSupplyLinkAssociationModelView>
    {
        public PowerSupplyLinkAssociationModelViewCollection(BelridorObservableReadOnlyCollection<PowerSupplyLinkAssociation> powerSupplyLinkAssociationCollection, DomainObjectModelViewBase ownerModelView)
            : base(powerSupplyLinkAssociationCollection, ownerModelView)
        {
        }

		/// <summary>
		/// Each use fetches the logger from the shared BelridorLogging holder for this class.
		/// </summary>
		private static ILogger<PowerSupplyLinkAssociationModelViewCollection> Log => BelridorLogging<PowerSupplyLinkAssociationModelViewCollection>.Log;
	}
}
