/*
 * Presents an observable list of links as LinkModelView items. The base collection receives the
 * source list and owner. The InstantiateModelView override builds each entry through
 * LinkModelView.GetModelView.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class LinkModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<Link, LinkModelView>
    {
        /// <summary>
        /// initializes a new instance of LinkModelViewCollection
        /// </summary>
        /// <param name="linkCollection"></param>
        /// <param name="ownerModelView"></param>
        public LinkModelViewCollection(BelridorObservableReadOnlyCollection<Link> linkCollection, DomainObjectModelViewBase ownerModelView)
            : base(linkCollection, ownerModelView)
        {
        }
		protected override LinkModelView InstantiateModelView(Link domainObject)
		{
			// No null check is made here, so a null link reaches LinkModelView.GetModelView
			// unchanged, unlike the fixture assignment collection, which returns null first.
			return LinkModelView.GetModelView(domainObject);
		}

		private static ILogger<LinkModelViewCollection> Log => BelridorLogging<LinkModelViewCollection>.Log;
	}
}
