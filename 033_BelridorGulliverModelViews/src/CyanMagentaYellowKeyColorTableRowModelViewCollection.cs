/*
 * Exposes the rows of a colour table, a read-only list of CyanMagentaYellowKeyColorTableRow domain
 * objects, as CyanMagentaYellowKeyColorTableRowModelView items for the owning model view. The
 * constructor forwards the list and the owner to ModelViewCollectionBase. Nothing is overridden,
 * so each row gets the plain row model view.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class CyanMagentaYellowKeyColorTableRowModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<CyanMagentaYellowKeyColorTableRow, CyanMagentaYellowKeyColorTableRowModelView> 
	{
		/// <summary>
		/// This is the access to the CyanMagentaYellowKeyColorTableRow modelview collection constructor.
		/// </summary>
		/// <param name="cyanMagentaYellowKeyColorTableRowCollection"></param>
		/// <param name="ownerModelView"></param>
		public CyanMagentaYellowKeyColorTableRowModelViewCollection(BelridorObservableReadOnlyCollection<CyanMagentaYellowKeyColorTableRow> cyanMagentaYellowKeyColorTableRowCollection, DomainObjectModelViewBase ownerModelView) 
			: base(cyanMagentaYellowKeyColorTableRowCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, taken from BelridorLogging on every access.
        /// </summary>
        private static ILogger<CyanMagentaYellowKeyColorTableRowModelViewCollection> Log => BelridorLogging<CyanMagentaYellowKeyColorTableRowModelViewCollection>.Log;
    }
}
