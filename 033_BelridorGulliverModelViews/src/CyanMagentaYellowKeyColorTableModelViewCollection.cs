/*
 * Holds CyanMagentaYellowKeyColorTableModelView items for a read-only list of
 * CyanMagentaYellowKeyColorTable domain objects and their owning model view. The class only fixes
 * the type arguments and forwards both constructor inputs to ModelViewCollectionBase. Item
 * creation and all other behaviour are inherited unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class CyanMagentaYellowKeyColorTableModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<CyanMagentaYellowKeyColorTable, CyanMagentaYellowKeyColorTableModelView> 
	{
		/// <summary>
		/// This is the access to the CyanMagentaYellowKeyColorTable modelview collection constructor.
		/// </summary>
		/// <param name="cyanMagentaYellowKeyColorTableCollection"></param>
		/// <param name="ownerModelView"></param>
		public CyanMagentaYellowKeyColorTableModelViewCollection(BelridorObservableReadOnlyCollection<CyanMagentaYellowKeyColorTable> cyanMagentaYellowKeyColorTableCollection, DomainObjectModelViewBase ownerModelView) 
			: base(cyanMagentaYellowKeyColorTableCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, looked up from BelridorLogging whenever it is used.
        /// </summary>
        private static ILogger<CyanMagentaYellowKeyColorTableModelViewCollection> Log => BelridorLogging<CyanMagentaYellowKeyColorTableModelViewCollection>.Log;
    }
}
