/*
 * Exposes a read-only list of TimeClockEventModeAssociation domain objects as
 * TimeClockEventModeAssociationModelView items owned by a given model view. The class only fixes
 * the type arguments. Its single constructor passes the list and the owner to
 * ModelViewCollectionBase, so every association gets the plain model view type.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class TimeClockEventModeAssociationModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TimeClockEventModeAssociation, TimeClockEventModeAssociationModelView> 
	{
		/// <summary>
		/// This is the access to the TimeClockEventModeAssociation modelview collection constructor.
		/// </summary>
		/// <param name="timeClockEventModeAssociationCollection"></param>
		/// <param name="ownerModelView"></param>
		public TimeClockEventModeAssociationModelViewCollection(BelridorObservableReadOnlyCollection<TimeClockEventModeAssociation> timeClockEventModeAssociationCollection, DomainObjectModelViewBase ownerModelView) 
			: base(timeClockEventModeAssociationCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, taken from BelridorLogging each time the property is read.
        /// </summary>
        private static ILogger<TimeClockEventModeAssociationModelViewCollection> Log => BelridorLogging<TimeClockEventModeAssociationModelViewCollection>.Log;
    }
}
