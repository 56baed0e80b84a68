/*
 * Holds DaliEmergencyTestGroupModelView items for a read-only list of DaliEmergencyTestGroup
 * domain objects and the model view that owns them. The constructor forwards both inputs to
 * ModelViewCollectionBase. Nothing is overridden, so creation of each group's model view is the
 * inherited default.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class DaliEmergencyTestGroupModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<DaliEmergencyTestGroup, DaliEmergencyTestGroupModelView> 
	{
		/// <summary>
		/// This is the access to the DaliEmergencyTestGroup modelview collection constructor.
		/// </summary>
		/// <param name="daliEmergencyTestGroupCollection"></param>
		/// <param name="ownerModelView"></param>
		public DaliEmergencyTestGroupModelViewCollection(BelridorObservableReadOnlyCollection<DaliEmergencyTestGroup> daliEmergencyTestGroupCollection, DomainObjectModelViewBase ownerModelView) 
			: base(daliEmergencyTestGroupCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging on each read.
        /// </summary>
        private static ILogger<DaliEmergencyTestGroupModelViewCollection> Log => BelridorLogging<DaliEmergencyTestGroupModelViewCollection>.Log;
    }
}
