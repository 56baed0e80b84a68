/*
 * Presents an observable list of switch legs and picks a view model subtype for each one.
 * ShadeSwitchLeg objects get ShadeSwitchLegModelView, and other non-null legs get
 * SwitchLegModelView. The two-argument constructor sets loadCollection to true.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class SwitchLegModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<SwitchLeg, SwitchLegModelView>
    {
        /// <summary>
        /// The flag defaults to true here, and the other constructor forwards it unchanged to
        /// ModelViewCollectionBase.
        /// </summary>
        public SwitchLegModelViewCollection(BelridorObservableReadOnlyCollection<SwitchLeg> switchLegCollection, DomainObjectModelViewBase ownerModelView) : this(switchLegCollection, ownerModelView, true) { }
        public SwitchLegModelViewCollection(BelridorObservableReadOnlyCollection<SwitchLeg> switchLegCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(switchLegCollection, ownerModelView, loadCollection)
        {
        }
        protected override SwitchLegModelView InstantiateModelView(SwitchLeg domainObject)
        {
            SwitchLegModelView switchLegModelView;
            // Testing for ShadeSwitchLeg first stops shade legs from falling into the general
            // branch below.
            if (domainObject is ShadeSwitchLeg)
                switchLegModelView = GetModelView<ShadeSwitchLegModelView>(domainObject);
            else if (domainObject != null)
                switchLegModelView = GetModelView<SwitchLegModelView>(domainObject);
            else
                return null;

            return switchLegModelView;
        }

		private static ILogger<SwitchLegModelViewCollection> Log => BelridorLogging<SwitchLegModelViewCollection>.Log;
	}
}
