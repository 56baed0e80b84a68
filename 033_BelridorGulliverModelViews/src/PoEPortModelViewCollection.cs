/*
 * Holds PoEPortModelView items for a read-only list of PoEPort domain objects and the model view
 * that owns them. Both constructors end in one call to ModelViewCollectionBase. The two-argument
 * form supplies true for loadCollection, and the three-argument form lets the caller choose,
 * passing the value on unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Nothing is overridden, so every PoEPort receives the inherited default model view of type
    /// PoEPortModelView.
    /// </summary>
    [BelridorLoggingAttribute]
	public class PoEPortModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<PoEPort, PoEPortModelView> 
	{
		/// <summary>
		/// This is the access to the PoEPort modelview collection constructor.
		/// </summary>
		/// <param name="poEPortCollection"></param>
		/// <param name="ownerModelView"></param>
		public PoEPortModelViewCollection(BelridorObservableReadOnlyCollection<PoEPort> poEPortCollection, DomainObjectModelViewBase ownerModelView)
			: this(poEPortCollection, ownerModelView, true)
        {
        }
        
        /// <summary>
		/// This is the access to the PoEPort modelview collection constructor.
		/// </summary>
		/// <param name="poEPortCollection"></param>
		/// <param name="ownerModelView"></param>
		/// <param name="loadCollection"></param>
		public PoEPortModelViewCollection(BelridorObservableReadOnlyCollection<PoEPort> poEPortCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
			: base(poEPortCollection, ownerModelView, loadCollection)
        {
        }
        /// <summary>
        /// Static logger for this class, looked up from BelridorLogging on every access.
        /// </summary>
        private static ILogger<PoEPortModelViewCollection> Log => BelridorLogging<PoEPortModelViewCollection>.Log;
    }
}
