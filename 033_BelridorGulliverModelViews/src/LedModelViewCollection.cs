/*
 * Shows an observable read-only list of Led domain objects as LedModelView items for the model
 * view that owns the list. The class only fixes the two type arguments and passes both constructor
 * inputs unchanged to ModelViewCollectionBase.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class LedModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Led, LedModelView> 
	{
		/// <summary>
		/// This is the access to the Led modelview collection constructor.
		/// </summary>
		/// <param name="ledModelViewCollection"></param>
		/// <param name="ownerModelView"></param>
		public LedModelViewCollection(BelridorObservableReadOnlyCollection<Led> ledModelViewCollection, DomainObjectModelViewBase ownerModelView) 
			: base(ledModelViewCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging each time it is accessed.
        /// </summary>
        private static ILogger<LedModelViewCollection> Log => BelridorLogging<LedModelViewCollection>.Log;
    }
}
