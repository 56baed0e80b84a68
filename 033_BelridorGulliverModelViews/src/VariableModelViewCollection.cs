/*
 * Exposes a read-only list of Variable domain objects as VariableModelView items. The
 * constructor's second parameter, processorSystemModelView, is passed to ModelViewCollectionBase
 * as the owning model view, like ownerModelView in the sibling collections.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class VariableModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Variable, VariableModelView> 
	{
		/// <summary>
		/// This is the access to the Variable modelview collection constructor.
		/// </summary>
		/// <param name="variableCollection"></param>
		/// <param name="processorSystemModelView"></param>
		public VariableModelViewCollection(BelridorObservableReadOnlyCollection<Variable> variableCollection, DomainObjectModelViewBase processorSystemModelView) 
			: base(variableCollection, processorSystemModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, obtained from BelridorLogging on each access.
        /// </summary>
        private static ILogger<VariableModelViewCollection> Log => BelridorLogging<VariableModelViewCollection>.Log;
    }
}
