/*
 * Presents a read-only list of NaturalLightOptimizer domain objects as
 * NaturalLightOptimizerModelView items for the model view that owns them. The class adds nothing
 * beyond its type arguments. The constructor forwards the list, which its parameter calls
 * naturalLightOptimizer, and the owner to ModelViewCollectionBase.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
    public class NaturalLightOptimizerModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<NaturalLightOptimizer, NaturalLightOptimizerModelView> 
	{
		/// <summary>
		/// This is the access to the NaturalLightOptimizer modelview collection constructor.
		/// </summary>
		/// <param name="naturalLightOptimizer"></param>
		/// <param name="ownerModelView"></param>
        public NaturalLightOptimizerModelViewCollection(BelridorObservableReadOnlyCollection<NaturalLightOptimizer> naturalLightOptimizer, DomainObjectModelViewBase ownerModelView) 
			: base(naturalLightOptimizer, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging on every access.
        /// </summary>
        private static ILogger<NaturalLightOptimizerModelViewCollection> Log => BelridorLogging<NaturalLightOptimizerModelViewCollection>.Log;
    }
}
