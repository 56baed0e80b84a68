/*
 * Presents an observable list of keypad buttons as KeypadButtonModelView items. The list and
 * owning view model are passed straight to ModelViewCollectionBase, and view model creation is
 * left to the base class.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
    public class KeypadButtonModelViewCollection :
        DomainObjectModelViewBase.ModelViewCollectionBase<KeypadButton, KeypadButtonModelView>
    {
        public KeypadButtonModelViewCollection(BelridorObservableReadOnlyCollection<KeypadButton> keypadButtonCollection, DomainObjectModelViewBase ownerModelView)
            : base(keypadButtonCollection, ownerModelView)
        {
        }

		private static ILogger<KeypadButtonModelViewCollection> Log => BelridorLogging<KeypadButtonModelViewCollection>.Log;
	}
}
