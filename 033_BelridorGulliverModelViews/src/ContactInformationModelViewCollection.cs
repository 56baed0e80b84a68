/*
 * Binds a read-only observable collection of contact information objects to their model views
 * through the shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class ContactInformationModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ContactInformation, ContactInformationModelView>
    {
        /// <summary>
        /// Hands the source and owner to the base constructor unchanged.
        /// </summary>
        public ContactInformationModelViewCollection(BelridorObservableReadOnlyCollection<ContactInformation> contactInformationCollection, DomainObjectModelViewBase ownerModelView)
            : base(contactInformationCollection, ownerModelView)
        {
        }

        /// <summary>
        /// Returns the type's generic logger on each read, with no local caching.
        /// </summary>
        static ILogger<ContactInformationModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<ContactInformationModelViewCollection>.Log;
            }
        }
    }
}
