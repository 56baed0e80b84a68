/*
 * Presents an observable list of link nodes as LinkNodeModelView items. The source list and owner
 * go to ModelViewCollectionBase, and each view model comes from LinkNodeModelView.GetModelView in
 * the factory override.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class LinkNodeModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<LinkNode, LinkNodeModelView>
    {
        /// <summary>
        /// initializes a new instance of LinkNodeModelViewCollection
        /// </summary>
        /// <param name="linkNodeCollection"></param>
        /// <param name="ownerModelView"></param>
        public LinkNodeModelViewCollection(BelridorObservableReadOnlyCollection<LinkNode> linkNodeCollection, DomainObjectModelViewBase ownerModelView)
            : base(linkNodeCollection, ownerModelView)
        {
        }
        protected override LinkNodeModelView InstantiateModelView(LinkNode domainObject)
        {
            // The domain object is forwarded as it is, including null. How null is handled is
            // decided by LinkNodeModelView.GetModelView.
            return LinkNodeModelView.GetModelView(domainObject);
        }

		private static ILogger<LinkNodeModelViewCollection> Log => BelridorLogging<LinkNodeModelViewCollection>.Log;
	}
}
