/*
 * Holds the SwitchLegGroupModelView items for a read-only list of SwitchLegGroup domain objects
 * and the model view that owns them. The constructor passes the list and the owner to
 * ModelViewCollectionBase, which does all the work.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class SwitchLegGroupModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<SwitchLegGroup, SwitchLegGroupModelView> 
	{
		/// <summary>
		/// This is the access to the SwitchLegGroup modelview collection constructor.
		/// </summary>
		/// <param name="switchLegGroupCollection"></param>
		/// <param name="ownerModelView"></param>
		public SwitchLegGroupModelViewCollection(BelridorObservableReadOnlyCollection<SwitchLegGroup> switchLegGroupCollection, DomainObjectModelViewBase ownerModelView) 
			: base(switchLegGroupCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger typed to this class, taken from the shared BelridorLogging source on every
        /// read.
        /// </summary>
        private static ILogger<SwitchLegGroupModelViewCollection> Log => BelridorLogging<SwitchLegGroupModelViewCollection>.Log;
    }
}
