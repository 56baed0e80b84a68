/*
 * Turns a read-only list of SequenceStep domain objects into model views for an owning model view.
 * The InstantiateModelView override picks the model view type from each step's runtime type.
 * Security mode steps get SecurityModeSequenceStepModelView, and all other steps get the base
 * SequenceStepModelView. Everything else is inherited from ModelViewCollectionBase.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class SequenceStepModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<SequenceStep, SequenceStepModelView> 
	{
		/// <summary>
		/// This is the access to the SequenceStep modelview collection constructor.
		/// </summary>
		/// <param name="sequenceStepCollection"></param>
		/// <param name="ownerModelView"></param>
		public SequenceStepModelViewCollection(BelridorObservableReadOnlyCollection<SequenceStep> sequenceStepCollection, DomainObjectModelViewBase ownerModelView) 
			: base(sequenceStepCollection, ownerModelView)
        {
        }
  
        /// <summary>
        /// Instantiates the model view.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns></returns>
        protected override SequenceStepModelView InstantiateModelView(SequenceStep domainObject)
        {
			// Stays null unless a branch below assigns it, so a null domainObject returns null.
			SequenceStepModelView retval = null;

            // The security mode test comes first because, as a SequenceStep subtype, it would
            // otherwise fall into the general branch.
            if (domainObject is SecurityModeSequenceStep)
            {
                retval = GetModelView<SecurityModeSequenceStepModelView>(domainObject);
            }
            else if (domainObject != null)
            {
                // Any non-null step that is not a SecurityModeSequenceStep gets the plain
                // SequenceStepModelView.
                retval = GetModelView<SequenceStepModelView>(domainObject);
            }
            return retval;
        }
        /// <summary>
        /// Static logger for this class, read from BelridorLogging on every access.
        /// </summary>
        private static ILogger<SequenceStepModelViewCollection> Log => BelridorLogging<SequenceStepModelViewCollection>.Log;
    }
}
