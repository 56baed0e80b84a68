/*
 * Builds TimeClockEventModelView items over a read-only list of TimeClockEvent domain objects on
 * behalf of an owning model view. The constructor sends both inputs unchanged to
 * ModelViewCollectionBase, and nothing is overridden.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class TimeClockEventModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TimeClockEvent, TimeClockEventModelView> 
	{
		/// <summary>
		/// This is the access to the TimeClockEvent modelview collection constructor.
		/// </summary>
		/// <param name="timeClockEventCollection"></param>
		/// <param name="ownerModelView"></param>
		public TimeClockEventModelViewCollection(BelridorObservableReadOnlyCollection<TimeClockEvent> timeClockEventCollection, DomainObjectModelViewBase ownerModelView) 
			: base(timeClockEventCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, looked up from BelridorLogging each time it is used.
        /// </summary>
        private static ILogger<TimeClockEventModelViewCollection> Log => BelridorLogging<TimeClockEventModelViewCollection>.Log;
    }
}
