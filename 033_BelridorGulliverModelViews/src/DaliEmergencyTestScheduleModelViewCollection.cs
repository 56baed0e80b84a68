/*
 * Exposes the owner's read-only list of DaliEmergencyTestSchedule domain objects as
 * DaliEmergencyTestScheduleModelView items. The single constructor passes the list and the owning
 * model view to ModelViewCollectionBase. The class adds no logic, so every schedule gets the plain
 * model view type.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class DaliEmergencyTestScheduleModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<DaliEmergencyTestSchedule, DaliEmergencyTestScheduleModelView> 
	{
		/// <summary>
		/// This is the access to the DaliEmergencyTestSchedule modelview collection constructor.
		/// </summary>
		/// <param name="daliEmergencyTestScheduleCollection"></param>
		/// <param name="ownerModelView"></param>
		public DaliEmergencyTestScheduleModelViewCollection(BelridorObservableReadOnlyCollection<DaliEmergencyTestSchedule> daliEmergencyTestScheduleCollection, DomainObjectModelViewBase ownerModelView) 
			: base(daliEmergencyTestScheduleCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging whenever it is accessed.
        /// </summary>
        private static ILogger<DaliEmergencyTestScheduleModelViewCollection> Log => BelridorLogging<DaliEmergencyTestScheduleModelViewCollection>.Log;
    }
}
