/*
 * Wraps the owner's read-only list of ShadeGroup domain objects as ShadeGroupModelView items. The
 * two-argument constructor delegates to the three-argument one with loadCollection set to true.
 * That constructor forwards the list, the owner and the flag to ModelViewCollectionBase, so the
 * default and explicit paths share one base call.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The class adds no behaviour of its own. Item creation and change handling come from
    /// ModelViewCollectionBase with ShadeGroup and ShadeGroupModelView as its type arguments.
    /// </summary>
    [BelridorLoggingAttribute]
	public class ShadeGroupModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ShadeGroup, ShadeGroupModelView> 
	{
		/// <summary>
		/// This is the access to the ShadeGroup modelview collection constructor.
		/// </summary>
		/// <param name="shadeGroupCollection"></param>
		/// <param name="ownerModelView"></param>
		public ShadeGroupModelViewCollection(BelridorObservableReadOnlyCollection<ShadeGroup> shadeGroupCollection, DomainObjectModelViewBase ownerModelView)
			: this(shadeGroupCollection, ownerModelView, true)
        {
        }
        
        /// <summary>
		/// This is the access to the ShadeGroup modelview collection constructor.
		/// </summary>
		/// <param name="shadeGroupCollection"></param>
		/// <param name="ownerModelView"></param>
		/// <param name="loadCollection"></param>
		public ShadeGroupModelViewCollection(BelridorObservableReadOnlyCollection<ShadeGroup> shadeGroupCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
			: base(shadeGroupCollection, ownerModelView, loadCollection)
        {
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging whenever it is used.
        /// </summary>
        private static ILogger<ShadeGroupModelViewCollection> Log => BelridorLogging<ShadeGroupModelViewCollection>.Log;
    }
}
