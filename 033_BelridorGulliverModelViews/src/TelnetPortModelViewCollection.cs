/*
 * Gives the owning model view a collection of TelnetPortModelView items built over its read-only
 * list of TelnetPort domain objects. All behaviour comes from ModelViewCollectionBase, which
 * receives the list and the owner unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class TelnetPortModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TelnetPort, TelnetPortModelView> 
	{
		/// <summary>
		/// This is the access to the TelnetPort modelview collection constructor.
		/// </summary>
		/// <param name="telnetPortCollection"></param>
		/// <param name="ownerModelView"></param>
		public TelnetPortModelViewCollection(BelridorObservableReadOnlyCollection<TelnetPort> telnetPortCollection, DomainObjectModelViewBase ownerModelView) 
			: base(telnetPortCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging on each access instead of kept
        /// in a field.
        /// </summary>
        private static ILogger<TelnetPortModelViewCollection> Log => BelridorLogging<TelnetPortModelViewCollection>.Log;
    }
}
