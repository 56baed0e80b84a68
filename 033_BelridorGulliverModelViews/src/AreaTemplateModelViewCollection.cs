/*
 * Presents an observable list of area templates as AreaTemplateModelView items. The list and
 * owning view model go straight to ModelViewCollectionBase, and no factory is overridden.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class AreaTemplateModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<AreaTemplate, AreaTemplateModelView>
    {
        public AreaTemplateModelViewCollection(BelridorObservableReadOnlyCollection<AreaTemplate> areaTemplateCollection, DomainObjectModelViewBase ownerModelView)
            : base(areaTemplateCollection, ownerModelView)
        {
        }

		private static ILogger<AreaTemplateModelViewCollection> Log => BelridorLogging<AreaTemplateModelViewCollection>.Log;
	}
}
