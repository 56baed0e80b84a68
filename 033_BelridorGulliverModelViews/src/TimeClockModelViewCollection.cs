/*
 * Wraps the owner's read-only list of TimeClock domain objects as TimeClockModelView items. The
 * constructor passes the list and the owning model view directly to ModelViewCollectionBase, which
 * provides all the collection behaviour.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class TimeClockModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TimeClock, TimeClockModelView> 
	{
		/// <summary>
		/// This is the access to the TimeClock modelview collection constructor.
		/// </summary>
		/// <param name="timeClockCollection"></param>
		/// <param name="ownerModelView"></param>
		public TimeClockModelViewCollection(BelridorObservableReadOnlyCollection<TimeClock> timeClockCollection, DomainObjectModelViewBase ownerModelView) 
			: base(timeClockCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, obtained from BelridorLogging each time it is read.
        /// </summary>
        private static ILogger<TimeClockModelViewCollection> Log => BelridorLogging<TimeClockModelViewCollection>.Log;
    }
}
