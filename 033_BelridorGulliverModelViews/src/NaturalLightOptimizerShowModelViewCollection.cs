/*
 * Wraps a read-only list of NaturalLightOptimizerShow domain objects as
 * NaturalLightOptimizerShowModelView items for an owning model view. The constructor hands both
 * inputs unchanged to ModelViewCollectionBase. With no override, each show receives the inherited
 * default model view.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class NaturalLightOptimizerShowModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<NaturalLightOptimizerShow, NaturalLightOptimizerShowModelView> 
	{
		/// <summary>
		/// This is the access to the NaturalLightOptimizerShow modelview collection constructor.
		/// </summary>
		/// <param name="naturalLightOptimizerShowCollection"></param>
		/// <param name="ownerModelView"></param>
		public NaturalLightOptimizerShowModelViewCollection(BelridorObservableReadOnlyCollection<NaturalLightOptimizerShow> naturalLightOptimizerShowCollection, DomainObjectModelViewBase ownerModelView) 
			: base(naturalLightOptimizerShowCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, obtained from BelridorLogging on every access.
        /// </summary>
        private static ILogger<NaturalLightOptimizerShowModelViewCollection> Log => BelridorLogging<NaturalLightOptimizerShowModelViewCollection>.Log;
    }
}
