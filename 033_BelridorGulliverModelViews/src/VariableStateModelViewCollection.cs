/*
 * Holds VariableStateModelView items for the owner's read-only list of VariableState domain
 * objects. The constructor sends both inputs to ModelViewCollectionBase, which supplies all
 * collection behaviour.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class VariableStateModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<VariableState, VariableStateModelView> 
	{
		/// <summary>
		/// This is the access to the VariableState modelview collection constructor.
		/// </summary>
		/// <param name="variableStateCollection"></param>
		/// <param name="ownerModelView"></param>
		public VariableStateModelViewCollection(BelridorObservableReadOnlyCollection<VariableState> variableStateCollection, DomainObjectModelViewBase ownerModelView) 
			: base(variableStateCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging whenever it is read.
        /// </summary>
        private static ILogger<VariableStateModelViewCollection> Log => BelridorLogging<VariableStateModelViewCollection>.Log;
    }
}
