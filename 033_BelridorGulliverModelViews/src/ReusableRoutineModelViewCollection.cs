/*
 * Wraps a read-only list of ReusableRoutine domain objects as ReusableRoutineModelView items for
 * an owning model view. The constructor forwards the list and the owner to ModelViewCollectionBase
 * and adds nothing else.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class ReusableRoutineModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ReusableRoutine, ReusableRoutineModelView> 
	{
		/// <summary>
		/// This is the access to the ReusableRoutine modelview collection constructor.
		/// </summary>
		/// <param name="reusableRoutineCollection"></param>
		/// <param name="ownerModelView"></param>
		public ReusableRoutineModelViewCollection(BelridorObservableReadOnlyCollection<ReusableRoutine> reusableRoutineCollection, DomainObjectModelViewBase ownerModelView) 
			: base(reusableRoutineCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging each time it is used.
        /// </summary>
        private static ILogger<ReusableRoutineModelViewCollection> Log => BelridorLogging<ReusableRoutineModelViewCollection>.Log;
    }
}
