/*
 * Presents the owner's read-only list of ShadeZone domain objects as ShadeZoneModelView items. The
 * constructor hands the list, named zoneCollection, and the owning model view to
 * ModelViewCollectionBase, which does all the work.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class ShadeZoneModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ShadeZone, ShadeZoneModelView> 
	{
		/// <summary>
		/// This is the access to the ShadeZone modelview collection constructor.
		/// </summary>
		/// <param name="zoneCollection"></param>
		/// <param name="ownerModelView"></param>
		public ShadeZoneModelViewCollection(BelridorObservableReadOnlyCollection<ShadeZone> zoneCollection, DomainObjectModelViewBase ownerModelView) 
			: base(zoneCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, obtained from BelridorLogging each time it is accessed.
        /// </summary>
        private static ILogger<ShadeZoneModelViewCollection> Log => BelridorLogging<ShadeZoneModelViewCollection>.Log;
    }
}
