/*
 * Exposes a read-only list of SystemUser domain objects as SystemUserModelView items belonging to
 * an owning model view. The constructor hands the list and the owner straight to
 * ModelViewCollectionBase and adds no logic.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class SystemUserModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<SystemUser, SystemUserModelView> 
	{
		/// <summary>
		/// This is the access to the SystemUser modelview collection constructor.
		/// </summary>
		/// <param name="systemUserCollection"></param>
		/// <param name="ownerModelView"></param>
		public SystemUserModelViewCollection(BelridorObservableReadOnlyCollection<SystemUser> systemUserCollection, DomainObjectModelViewBase ownerModelView) 
			: base(systemUserCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging whenever the property is used.
        /// </summary>
        private static ILogger<SystemUserModelViewCollection> Log => BelridorLogging<SystemUserModelViewCollection>.Log;
    }
}
