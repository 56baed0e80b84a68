/*
 * Builds model views for a read-only list of Sequence domain objects on behalf of an owning model
 * view. The InstantiateModelView override chooses SecurityModeSequenceModelView for security mode
 * sequences and SequenceModelView for any other non-null sequence. A null domain object yields
 * null.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class SequenceModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Sequence, SequenceModelView> 
	{
		/// <summary>
		/// This is the access to the Sequence modelview collection constructor.
		/// </summary>
		/// <param name="sequenceCollection"></param>
		/// <param name="ownerModelView"></param>
		public SequenceModelViewCollection(BelridorObservableReadOnlyCollection<Sequence> sequenceCollection, DomainObjectModelViewBase ownerModelView) 
			: base(sequenceCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Instantiates the model view.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns></returns>
        protected override SequenceModelView InstantiateModelView(Sequence domainObject)
        {
			// Left null when neither branch runs, which happens only for a null domainObject.
			SequenceModelView retval = null;

            // The subtype is tested before the general case. Every SecurityModeSequence is also a
            // Sequence, so reversing the order would never reach this branch.
            if (domainObject is SecurityModeSequence)
            {
                retval = GetModelView<SecurityModeSequenceModelView>(domainObject);
            }
            else if (domainObject != null)
            {
                retval = GetModelView<SequenceModelView>(domainObject);
            }
            // Static logger for this class, looked up from BelridorLogging each time it is used.
            return retval;
        }
        private static ILogger<SequenceModelViewCollection> Log => BelridorLogging<SequenceModelViewCollection>.Log;
    }
}
