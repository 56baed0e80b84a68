/*
 * Presents an observable list of scenes as SceneModelView items. The class forwards the list and
 * owner to ModelViewCollectionBase, which builds every entry.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class SceneModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<Scene, SceneModelView>
    {

        public SceneModelViewCollection(BelridorObservableReadOnlyCollection<Scene> sceneCollection, DomainObjectModelViewBase ownerModelView)
            : base(sceneCollection, ownerModelView)
        {
        }

		private static ILogger<SceneModelViewCollection> Log => BelridorLogging<SceneModelViewCollection>.Log;
	}
}
