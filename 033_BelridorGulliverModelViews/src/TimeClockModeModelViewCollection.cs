/*
 * Holds TimeClockModeModelView items for the owner's read-only list of TimeClockMode domain
 * objects. The list and the owning model view go unchanged to ModelViewCollectionBase, which
 * supplies item creation and every other behaviour.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class TimeClockModeModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TimeClockMode, TimeClockModeModelView> 
	{
		/// <summary>
		/// This is the access to the TimeClockMode modelview collection constructor.
		/// </summary>
		/// <param name="timeClockModeCollection"></param>
		/// <param name="ownerModelView"></param>
		public TimeClockModeModelViewCollection(BelridorObservableReadOnlyCollection<TimeClockMode> timeClockModeCollection, DomainObjectModelViewBase ownerModelView) 
			: base(timeClockModeCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging on each read.
        /// </summary>
        private static ILogger<TimeClockModeModelViewCollection> Log => BelridorLogging<TimeClockModeModelViewCollection>.Log;
    }
}
