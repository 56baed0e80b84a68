/*
 * Turns a read-only list of ZoneControlUI domain objects into model views for an owning model
 * view. InstantiateModelView overrides the base factory and picks a specialised model view by the
 * runtime type of each domain object. HVAC, slider and DMX channel controls each get their own
 * model view type. Every other control gets the general ZoneControlUIModelView. All other
 * collection behaviour comes from ModelViewCollectionBase.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class ZoneControlUIModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ZoneControlUI, ZoneControlUIModelView> 
	{

		/// <summary>
		/// This is the access to the ZoneControlUI modelview collection constructor.
		/// </summary>
		/// <param name="zoneControlUICollection"></param>
		/// <param name="ownerModelView"></param>
		public ZoneControlUIModelViewCollection(BelridorObservableReadOnlyCollection<ZoneControlUI> zoneControlUICollection, DomainObjectModelViewBase ownerModelView) 
			: base(zoneControlUICollection, ownerModelView)
        {
        }

        /// <summary>
        /// Instantiates model view. 
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override ZoneControlUIModelView InstantiateModelView(ZoneControlUI domainObject)
		{
			// The type tests run in this order and the first match returns. If one of these types
			// ever derives from another, the more derived test must come first.
			if (domainObject is HeatingVentilationAirConditioningZoneControlUI)
				return GetModelView<HVACZoneControlUIModelView>(domainObject);
			if (domainObject is SliderZoneControlUI)
				return GetModelView<SliderZoneControlUIModelView>(domainObject);
			if (domainObject is DMXChannelZoneControlUI)
				return GetModelView<DMXChannelZoneControlUIModelView>(domainObject);
			// A null domainObject fails every is test above, ends here and yields null. Any other
			// ZoneControlUI falls back to the plain ZoneControlUIModelView.
			return (domainObject == null) ? null : GetModelView<ZoneControlUIModelView>(domainObject);
		}
        /// <summary>
        /// Static logger for this class, read from BelridorLogging on every access.
        /// </summary>
        private static ILogger<ZoneControlUIModelViewCollection> Log => BelridorLogging<ZoneControlUIModelViewCollection>.Log;
    }
}
