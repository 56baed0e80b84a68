/*
 * Presents an observable list of backlight components as BacklightComponentModelView items. The
 * constructor parameter holds BacklightComponent domain objects, not view models, despite its
 * name. The list and owner go to ModelViewCollectionBase, which creates each entry.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class BacklightComponentModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<BacklightComponent, BacklightComponentModelView>
    {
        public BacklightComponentModelViewCollection(BelridorObservableReadOnlyCollection<BacklightComponent> backlightComponentModelViewCollection, DomainObjectModelViewBase ownerModelView)
            : base(backlightComponentModelViewCollection, ownerModelView)
        {
        }

		private static ILogger<BacklightComponentModelViewCollection> Log => BelridorLogging<BacklightComponentModelViewCollection>.Log;
	}
}
