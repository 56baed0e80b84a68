/*
 * Wraps a read-only list of Zone domain objects as ZoneModelView items for an owning model view.
 * The two-argument constructor chains to the three-argument one with loadCollection true. The flag
 * then goes unchanged to ModelViewCollectionBase. Model view creation is not done by the
 * collection itself. The override hands each Zone to the static ZoneModelView.GetModelView, so
 * ZoneModelView decides which model view a zone receives.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class ZoneModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Zone, ZoneModelView> 
	{
		/// <summary>
		/// This is the access to the Zone modelview collection constructor.
		/// </summary>
		/// <param name="zoneCollection"></param>
		/// <param name="ownerModelView"></param>
		public ZoneModelViewCollection(BelridorObservableReadOnlyCollection<Zone> zoneCollection, DomainObjectModelViewBase ownerModelView) 
			: this(zoneCollection, ownerModelView, true)
        {
        }
        
        /// <summary>
		/// This is the access to the Zone modelview collection constructor.
		/// </summary>
		/// <param name="zoneCollection"></param>
		/// <param name="ownerModelView"></param>
		/// <param name="loadCollection"></param>
		public ZoneModelViewCollection(BelridorObservableReadOnlyCollection<Zone> zoneCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection) 
			: base(zoneCollection, ownerModelView, loadCollection)
        {
        }



        /// <summary>
        /// Instantiates model view. 
        /// </summary>
        /// <param name="domainObject"></param>
        /// <returns></returns>
        protected override ZoneModelView InstantiateModelView(Zone domainObject)
		{
            // Calls the static factory on ZoneModelView, not the collection's inherited
            // GetModelView. Whatever type that factory returns, including for null, is what the
            // collection holds.
            return ZoneModelView.GetModelView(domainObject);
		}
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging on each read.
        /// </summary>
        private static ILogger<ZoneModelViewCollection> Log => BelridorLogging<ZoneModelViewCollection>.Log;
    }
}
