/*
 * Holds TelnetPortAreaAssociationModelView items for a read-only list of TelnetPortAreaAssociation
 * domain objects and their owning model view. The class has two constructors. The two-argument one
 * chains to the three-argument one with loadCollection set to true, so every path reaches
 * ModelViewCollectionBase through a single call. A caller that wants the other setting must use
 * the three-argument form and pass false. The flag is handed to the base unchanged, and the base
 * decides what it means.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Adds only constructors and a logger. Item creation is inherited, so every association gets a
    /// plain TelnetPortAreaAssociationModelView.
    /// </summary>
    [BelridorLoggingAttribute]
	public class TelnetPortAreaAssociationModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TelnetPortAreaAssociation, TelnetPortAreaAssociationModelView> 
	{
		/// <summary>
		/// This is the access to the TelnetPortAreaAssociation modelview collection constructor.
		/// </summary>
		/// <param name="telnetPortAreaAssociationCollection"></param>
		/// <param name="ownerModelView"></param>
		public TelnetPortAreaAssociationModelViewCollection(BelridorObservableReadOnlyCollection<TelnetPortAreaAssociation> telnetPortAreaAssociationCollection, DomainObjectModelViewBase ownerModelView) 
			: this(telnetPortAreaAssociationCollection, ownerModelView, true)
        {
        }
        
        /// <summary>
		/// This is the access to the TelnetPortAreaAssociation modelview collection constructor.
		/// </summary>
		/// <param name="telnetPortAreaAssociationCollection"></param>
		/// <param name="ownerModelView"></param>
		/// <param name="loadCollection"></param>
		public TelnetPortAreaAssociationModelViewCollection(BelridorObservableReadOnlyCollection<TelnetPortAreaAssociation> telnetPortAreaAssociationCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection) 
			: base(telnetPortAreaAssociationCollection, ownerModelView, loadCollection)
        {
        }
        /// <summary>
        /// Static logger for this class, looked up from BelridorLogging on every access.
        /// </summary>
        private static ILogger<TelnetPortAreaAssociationModelViewCollection> Log => BelridorLogging<TelnetPortAreaAssociationModelViewCollection>.Log;
    }
}
