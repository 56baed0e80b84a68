/*
 * Presents an observable list of ShortFormPropertyAddressMap objects as their view models. The
 * constructor parameter holds these maps, despite its name. The list and owner go to
 * ModelViewCollectionBase, which creates every entry.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class ShortFormPropertyAddressMapModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<ShortFormPropertyAddressMap, ShortFormPropertyAddressMapModelView>
    {
        public ShortFormPropertyAddressMapModelViewCollection(BelridorObservableReadOnlyCollection<ShortFormPropertyAddressMap> linkCollection, DomainObjectModelViewBase ownerModelView)
            : base(linkCollection, ownerModelView)
        {
        }

		private static ILogger<ShortFormPropertyAddressMapModelViewCollection> Log => BelridorLogging<ShortFormPropertyAddressMapModelViewCollection>.Log;

	}
}
