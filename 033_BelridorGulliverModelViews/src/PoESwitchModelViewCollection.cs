/*
 * Presents a read-only list of PoESwitch domain objects as PoESwitchModelView items for an owning
 * model view. The two-argument constructor chains to the three-argument one with loadCollection
 * true. That flag then goes unchanged to ModelViewCollectionBase, which gives it meaning. To get
 * the other setting, call the three-argument constructor with false.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Only the constructors and a logger are added. Item creation is inherited, so every switch
    /// gets a plain PoESwitchModelView.
    /// </summary>
    [BelridorLoggingAttribute]
	public class PoESwitchModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<PoESwitch, PoESwitchModelView> 
	{
		/// <summary>
		/// This is the access to the PoESwitch modelview collection constructor.
		/// </summary>
		/// <param name="poESwitchCollection"></param>
		/// <param name="ownerModelView"></param>
		public PoESwitchModelViewCollection(BelridorObservableReadOnlyCollection<PoESwitch> poESwitchCollection, DomainObjectModelViewBase ownerModelView)
			: this(poESwitchCollection, ownerModelView, true)
        {
        }
        
        /// <summary>
		/// This is the access to the PoESwitch modelview collection constructor.
		/// </summary>
		/// <param name="poESwitchCollection"></param>
		/// <param name="ownerModelView"></param>
		/// <param name="loadCollection"></param>
		public PoESwitchModelViewCollection(BelridorObservableReadOnlyCollection<PoESwitch> poESwitchCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
			: base(poESwitchCollection, ownerModelView, loadCollection)
        {
        }
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging each time it is read.
        /// </summary>
        private static ILogger<PoESwitchModelViewCollection> Log => BelridorLogging<PoESwitchModelViewCollection>.Log;
    }
}
