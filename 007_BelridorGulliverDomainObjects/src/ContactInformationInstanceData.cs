/*
 * Holds a contact record's import snapshot, with plain text fields and a primary-installer flag.
 * The live object is fetched by Id, and the base class supplies both validation and the
 * missing-object message.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ContactInformationInstanceData : InstanceData
    {
        #region Properties

        public string EmailAddress { get; set; }

        public string Address { get; set; }

        public string PhoneNumber { get; set; }

        public string CellNumber { get; set; }

        public string FaxNumber { get; set; }

        public string URL { get; set; }

        public string Notes { get; set; }

        public string ContactName { get; set; }

        public string Company { get; set; }

        public bool IsPrimaryInstaller { get; set; }

        public string CompanyContactName { get; set; }

        public string CompanyContactJobTitle { get; set; }

        public string Description { get; set; }

        public string EmergencyPhoneNumber { get; set; }

        public string EmergencyEmailAddress { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            // If no contact exists with this Id, the result is null, which the base Validate
            // reports as ObjectDoesNotExist.
            return ContactInformation.Fetch(Id);
        }
    }
}
