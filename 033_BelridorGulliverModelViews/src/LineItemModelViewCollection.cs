/*
 * Presents the owner's read-only list of LineItem domain objects as LineItemModelView items. The
 * two-argument constructor chains to the three-argument one with loadCollection true. That
 * constructor hands the list, the owner and the flag to ModelViewCollectionBase, whose behaviour
 * for the flag applies here unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// No factory override exists here, so each LineItem is given the inherited default
    /// LineItemModelView.
    /// </summary>
    [BelridorLoggingAttribute]
	public class LineItemModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<LineItem, LineItemModelView> 
	{
		/// <summary>
		/// This is the access to the LineItem modelview collection constructor.
		/// </summary>
		/// <param name="lineItemCollection"></param>
		/// <param name="ownerModelView"></param>
		public LineItemModelViewCollection(BelridorObservableReadOnlyCollection<LineItem> lineItemCollection, DomainObjectModelViewBase ownerModelView) 
			:this(lineItemCollection, ownerModelView, true)
        {
        }
        
        /// <summary>
		/// This is the access to the LineItem modelview collection constructor.
		/// </summary>
		/// <param name="lineItemCollection"></param>
		/// <param name="ownerModelView"></param>
		/// <param name="loadCollection"></param>
		public LineItemModelViewCollection(BelridorObservableReadOnlyCollection<LineItem> lineItemCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection) 
			:base(lineItemCollection, ownerModelView, loadCollection)
        {
        }
        /// <summary>
        /// Static logger for this class, looked up from BelridorLogging on every access.
        /// </summary>
        private static ILogger<LineItemModelViewCollection> Log => BelridorLogging<LineItemModelViewCollection>.Log;
    }
}
