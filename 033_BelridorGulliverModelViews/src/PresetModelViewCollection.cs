/*
 * Presents an observable list of presets as PresetModelView items. The class passes the list and
 * owner to ModelViewCollectionBase, which creates every view model.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class PresetModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<Preset, PresetModelView>
    {
        public PresetModelViewCollection(BelridorObservableReadOnlyCollection<Preset> presetCollection, DomainObjectModelViewBase ownerModelView)
            : base(presetCollection, ownerModelView)
        {
        }

		private static ILogger<PresetModelViewCollection> Log => BelridorLogging<PresetModelViewCollection>.Log;
	}
}
