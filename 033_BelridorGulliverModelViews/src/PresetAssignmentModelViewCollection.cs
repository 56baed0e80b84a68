/*
 * Presents an observable list of preset assignments as PresetAssignmentModelView items. The source
 * list and owning view model are forwarded to ModelViewCollectionBase unchanged, and no factory
 * override is defined.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class PresetAssignmentModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<PresetAssignment, PresetAssignmentModelView>
    {
        public PresetAssignmentModelViewCollection(BelridorObservableReadOnlyCollection<PresetAssignment> presetAssignmentCollection, DomainObjectModelViewBase ownerModelView)
            : base(presetAssignmentCollection, ownerModelView)
        {
        }

		private static ILogger<PresetAssignmentModelViewCollection> Log => BelridorLogging<PresetAssignmentModelViewCollection>.Log;
	}
}
