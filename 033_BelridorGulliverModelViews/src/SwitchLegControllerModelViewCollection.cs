/*
 * Presents an observable list of switch leg controllers and picks a view model subtype for each
 * one by its runtime class. Shade controllers get ShadeSwitchLegControllerModelView, channel
 * controllers get ChannelSwitchLegControllerModelView, and any other non-null controller gets the
 * plain SwitchLegControllerModelView.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class SwitchLegControllerModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<SwitchLegController, SwitchLegControllerModelView>
    {
        public SwitchLegControllerModelViewCollection(BelridorObservableReadOnlyCollection<SwitchLegController> switchLegControllerCollection, DomainObjectModelViewBase ownerModelView)
            : base(switchLegControllerCollection, ownerModelView)
        {
        }

        protected override SwitchLegControllerModelView InstantiateModelView(SwitchLegController domainObject)
        {
            SwitchLegControllerModelView switchLegControllerModelView;
            // The tests run top to bottom, and the first match decides. A class derived from both
            // tested types would take the shade branch.
            if(domainObject is ShadeSwitchLegController)
            {
                switchLegControllerModelView = GetModelView<ShadeSwitchLegControllerModelView>(domainObject);
            }
			else if (domainObject is ChannelSwitchLegController)
			{
				switchLegControllerModelView = GetModelView<ChannelSwitchLegControllerModelView>(domainObject);
			}
			else if (domainObject != null)
            {
                switchLegControllerModelView = GetModelView<SwitchLegControllerModelView>(domainObject);
            }
            else
            {
                // A null controller fails both is tests and reaches this branch, so null input
                // returns null without calling GetModelView.
                return null;
            }

            return switchLegControllerModelView;
        }

		private static ILogger<SwitchLegControllerModelViewCollection> Log => BelridorLogging<SwitchLegControllerModelViewCollection>.Log;
	}
}
