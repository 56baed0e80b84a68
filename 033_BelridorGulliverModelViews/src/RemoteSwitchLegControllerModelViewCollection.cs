/*
 * Presents an observable list of remote switch leg controllers as
 * RemoteSwitchLegControllerModelView items. The source list and owning view model are passed to
 * ModelViewCollectionBase, which builds every entry because this class has no factory override.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class RemoteSwitchLegControllerModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<RemoteSwitchLegController, RemoteSwitchLegControllerModelView>
    {
        public RemoteSwitchLegControllerModelViewCollection(
            BelridorObservableReadOnlyCollection<RemoteSwitchLegController> remoteSwitchLegControllerCollection, 
            DomainObjectModelViewBase ownerModelView)
            : base(remoteSwitchLegControllerCollection, ownerModelView)
        {
        }
		private static ILogger<RemoteSwitchLegControllerModelViewCollection> Log => BelridorLogging<RemoteSwitchLegControllerModelViewCollection>.Log;
	}
}
